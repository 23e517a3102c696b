/*
 * Runs a ground enemy that walks back and forth and stops now and then to blow a rising bubble.
 * StatusUpdate acts only when the base update returns true. In Walk state it moves the body, flips
 * direction each time walkTimer fires, and switches to Bubble when bubbleTimer fires. In Bubble
 * state it halts and starts a chain of animation-end callbacks: the charge animation ends in
 * BubbleStart, which starts the MakeBubble coroutine and the attack animation, and that animation
 * ends in BubbleEnd, which returns to Walk. isBubbling keeps the chain from restarting, and
 * Reversal, hooked to enemyGround, turns the enemy around.
 */
using UnityEngine;
using System.Collections;
using static CommonLib;
using Utilities.Jallerio;

public class Awagani : EnemyBase
{
    public enum AwaganiState {
        Walk,
        Bubble,
    }
    /// <summary>
    /// Height added to the enemy's position to place a new bubble in MakeBubble.
    /// </summary>
    private const float MakedBubbleUpPosition = 1.2f; // 水泡の上昇位置
    public AwaganiState state;

    /* エディタ使用パラメータ */
    [SerializeField] private SsAnimation attackAnimation;
    [SerializeField] private SsAnimation bubbleAnimation;
    [SerializeField] private SsAnimation chargeAnimation;
    [SerializeField] private SsAnimation standAnimation;
    [SerializeField] private SsAnimation walkAnimation;
    [SerializeField] private float walkSpeed;                      // 歩く速度
    [SerializeField] private float nextBubbleTime;                 // 次にバブルを飛ばす時間
    [SerializeField] private float walkReverseTime;                // 何秒置きに反転するか
    [SerializeField] private Vector3 addBubbleScale;
    /// <summary>
    /// Not set in the editor: Start derives it from AddBubbleScale, and MakeBubble adds it to the
    /// bubble's position on every growth step.
    /// </summary>
    private Vector3 addBubblePosition;
    [SerializeField] private GameObject bubbleObject;
    [SerializeField] private float bubbleUpSpeed;
    [SerializeField] private float bubbleDestroyTime;
    [SerializeField] private float makeBubbleTime;
    [SerializeField] private EnemyGround enemyGround;
    [SerializeField] private GameObject groundObject;
    /* ここまで */

    private bool isBubbling;

    private Timer walkTimer = new Timer();
    private Timer bubbleTimer = new Timer();

    public AwaganiState State { get { return state; } set { state = value; } }
    public SsAnimation AttackAnimation { get { return attackAnimation; } set { attackAnimation = value; } }
    public SsAnimation BubbleAnimation { get { return bubbleAnimation; } set { bubbleAnimation = value; } }
    public SsAnimation ChargeAnimation { get { return chargeAnimation; } set { chargeAnimation = value; } }
    public SsAnimation StandAnimation { get { return standAnimation; } set { standAnimation = value; } }
    public SsAnimation WalkAnimation { get { return walkAnimation; } set { walkAnimation = value; } }
    public float WalkSpeed { get { return walkSpeed; } set { walkSpeed = value; } }
    public float NextBubbleTime { get { return nextBubbleTime; } set { nextBubbleTime = value; } }
    public float WalkReverseTime { get { return walkReverseTime; } set { walkReverseTime = value; } }
    public Vector3 AddBubbleScale { get { return addBubbleScale; } set { addBubbleScale = value; } }
    public Vector3 AddBubblePosition { get { return addBubblePosition; } set { addBubblePosition = value; } }
    public GameObject BubbleObject { get { return bubbleObject; } set { bubbleObject = value; } }
    public float BubbleUpSpeed { get { return bubbleUpSpeed; } set { bubbleUpSpeed = value; } }
    public float BubbleDestroyTime { get { return bubbleDestroyTime; } set { bubbleDestroyTime = value; } }
    public float MakeBUbbleTime { get { return makeBubbleTime; } set { makeBubbleTime = value; } }
    public EnemyGround EnemyGround { get { return enemyGround; } private set { enemyGround = value; } }
    public GameObject GroundObject { get { return groundObject; } set { groundObject = value; } }
    /// <summary>
    /// Facing right reads as 1 and left as -1; setting any value other than 1 faces left, so
    /// multiplying by -1 toggles the facing.
    /// </summary>
    public int WalkDirection { get { return IsFacingRight ? 1 : -1; } set { IsFacingRight = value == 1 ? true : false; } }

    protected override void Start()
    {
        base.Start();

        // The timer intervals are copied only here, so this class passes later changes to
        // WalkReverseTime or NextBubbleTime on to neither timer.
        walkTimer.waitingTime = WalkReverseTime;
        bubbleTimer.waitingTime = NextBubbleTime;

        WalkDirection = -1;
        State = AwaganiState.Walk;

        // Raises the bubble by a fifth of its per-step vertical growth; for example,
        // AddBubbleScale.y = 0.05 lifts it 0.01 per step.
        AddBubblePosition = new Vector3(0.0f, AddBubbleScale.y / 5.0f, 0.0f); // 係数は定義

        // リバースの設定
        if (enemyGround)
        {
            // Only when enemyGround is assigned does it get Reversal as its callback.
            enemyGround.reversalDelegate = Reversal;
        }
    }

    protected override bool StatusUpdate()
    {
        var isCalling = base.StatusUpdate();

        if (isCalling)
        {
            switch (State)
            {
                case AwaganiState.Walk:
                    ChangeAnime("walk");
                    // Both timers are updated only in the Walk case, so neither counts down while
                    // the enemy is bubbling.
                    if (walkTimer.Update())
                    {
                        WalkDirection *= -1;
                    }

                    if (bubbleTimer.Update())
                    {
                        State = AwaganiState.Bubble;
                    }

                    // Only the horizontal velocity is replaced; keeping the current y velocity
                    // lets gravity keep acting.
                    GetComponent<Rigidbody2D>().velocity = new Vector2(WalkSpeed * WalkDirection, GetComponent<Rigidbody2D>().velocity.y);
                    break;
                case AwaganiState.Bubble:
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    // isBubbling is set in Bubble() and cleared in BubbleEnd, so the charge starts
                    // once per Bubble state even though this case runs on every update.
                    if (!isBubbling)
                    {
                        Bubble();
                    }
                    break;
            }
        }

        return isCalling;
    }

    private void Bubble()
    {
        isBubbling = true;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // The end callback is set before the charge animation starts, so BubbleStart runs when
        // that single play ends.
        ssPartsRoot.FunctionPlayEnd = BubbleStart;
        ChangeAnime("charge", 1, false);
    }

    protected override void Reversal()
    {
        if (!isDead)
        {
            WalkDirection *= -1;
            // Mirrors GroundObject's local x offset to the other side of the enemy along with the
            // new direction.
            var pos = GroundObject.transform.localPosition;
            pos.x *= -1;
            GroundObject.transform.localPosition = pos;
            // Resetting the walk timer makes the next automatic turn count from this reversal.
            walkTimer.TimerReset();
        }
    }

    // 泡を作る処理
    IEnumerator MakeBubble()
    {
        //Ｓぺ追加
        SoundManager.PlaySE("EnemyAttack006", 1.0f, 0.0f, false);
        Timer bubbleScalingTimer = new Timer();
        bubbleScalingTimer.waitingTime = MakeBUbbleTime;
        Vector3 pos = gameObject.transform.position;
        pos += new Vector3(0, MakedBubbleUpPosition, 0);
        GameObject bubble = Object.Instantiate(BubbleObject, pos, Quaternion.identity, GameObject.Find("LevelView").transform);
        bool isScaling = true;
        // Grows the bubble about every 0.01 s until the growth timer fires or the enemy dies.
        while (isScaling && !isDead)
        {
            yield return new WaitForSeconds(0.01f);
            if (bubble!=null)
            {
                bubble.gameObject.transform.localScale += AddBubbleScale;
                bubble.gameObject.transform.position += AddBubblePosition;
                // Once MakeBUbbleTime has elapsed, Bubble.Float takes over with the rise speed and
                // lifetime, and growth stops.
                if (bubbleScalingTimer.Update())
                {
                    Bubble bubbleBase = bubble.GetComponent<Bubble>();
                    bubbleBase.Float(new Vector3(0, BubbleUpSpeed, 0), BubbleDestroyTime);
                    isScaling = false;
                }
                
            }
            else
            {
                isScaling = true;
            }
           
            
        }
        // A bubble still growing when the enemy died is removed, while one already floating is
        // left alone.
        if (isDead && bubble!=null)
        {
            Object.Destroy(bubble);
        }
    }

    // バブル攻撃開始（チャージアニメーション終了時点で設定される）
    public bool BubbleStart(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // If the enemy died during the charge, the callback is cleared and no attack follows.
        if (!isDead)
        {
            StartCoroutine(MakeBubble());
            // BubbleEnd is hooked before the attack animation starts, so its single play returns
            // the enemy to walking.
            ssPartsRoot.FunctionPlayEnd = BubbleEnd;
            ChangeAnime("attack", 1, false);
        }
        else
        {
            ssPartsRoot.FunctionPlayEnd = null;
        }
        return true;
    }

    // バブル攻撃終了（攻撃アニメーションの終了時設定される）
    public bool BubbleEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        ssPartsRoot.FunctionPlayEnd = null;
        // Clearing isBubbling lets the next Bubble state start a new charge.
        isBubbling = false;
        State = AwaganiState.Walk;
        return true;
    }
}
