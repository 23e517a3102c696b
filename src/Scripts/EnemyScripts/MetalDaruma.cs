/*
 * Walking enemy driven by a status machine. Walk moves in the localScale direction and may
 * randomly jump. Jump adds upward force, and a coroutine switches to Landing after 0.3 s. Landing
 * goes to Doya once grounded, or back to Walk when landingTimer fires. Doya and Gaman each play a
 * single animation whose end callback moves on: Gaman to Doya, and Doya to Walk. status is shared
 * by StatusUpdate, the coroutine, the callbacks and the ground reversal delegate.
 */
using System.Collections;
using UnityEngine;

public class MetalDaruma : EnemyBase
{

    #region 状態関連

    public Status status;

    /// <summary>
    /// 状態
    /// </summary>
    public enum Status
    {
        Walk = 0,
        Jumping = 1,
        Landing = 2,
        Gaman = 3,
        Doya = 4,
    }

    /// <summary>
    /// 状態を切り替える時間
    /// </summary>
    private CommonLib.Timer landingTimer = new CommonLib.Timer();

    #endregion

    /// <summary>
    /// 地面に付いているかどうかを調べるオブジェクト
    /// </summary>
    public EnemyGround enemyGround;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Set in Awake so it is already false before any Start runs.
        canDamagingShuriken = false;
    }
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Start()
    {

        base.Start();
        
        EnemyBody body = GetComponentInChildren<EnemyBody>();
        // Turning back at ground edges happens only in Walk, so jumps and poses are never flipped
        // midway.
        enemyGround.reversalDelegate = () =>
        {
            if(status == Status.Walk)
                Reversal();
        };

        //状態を切り替える時間を入れる
        //これぐらいないと回避しすらしなくなる
        landingTimer.waitingTime = 1;
    }

    /// <summary>
    /// 手裏剣を投げる
    /// </summary>
    private void FireShuriken()
    {
        // Entering Gaman stops horizontal motion; StatusUpdate then plays the gaman animation.
        status = Status.Gaman;
        rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
    }

    protected override bool StatusUpdate()
    {
        if (!(base.StatusUpdate()))
            return false;


        switch (status)
        {
            case Status.Walk:
                // Walk requests the walk animation on each update. The jump check passes
                // JumpProbability / Application.targetFrameRate to CommonLib.RandomBool, e.g. 0.1
                // / 60 ≈ 0.0017.
                ChangeAnime("walk");
                //移動
                GetComponent<Rigidbody2D>().velocity = new Vector2(transform.localScale.x * moveSpeed * -1, GetComponent<Rigidbody2D>().velocity.y);

                //一定確率でジャンプ
                if (enemyGround.onGround && CommonLib.RandomBool(JumpProbability / Application.targetFrameRate))
                {
                    // Horizontal velocity is zeroed so the jump goes straight up.
                    rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
                    SoundManager.PlaySE("EnemyJump");
                    Jump();
                    ChangeAnime("jump");
                }
                break;

            case Status.Landing:
                // If the enemy is grounded and the timer fires on the same update, the timer check
                // runs second and Walk wins.
                if(enemyGround.onGround)
                {
                    status = Status.Doya;
                }
                if (landingTimer.Update())
                {
                    status = Status.Walk;
                }
                break;

            case Status.Gaman:
                // The timer is reset on every Gaman and Doya update, so a later Landing counts
                // from zero.
                landingTimer.TimerReset();
    
                // Reassigned on each update until GamanEnd clears it and the status moves on.
                this.ssPartsRoot.FunctionPlayEnd = GamanEnd;
                ChangeAnime("gaman", 1);
                rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
                break;

            case Status.Doya:
                landingTimer.TimerReset();
                this.ssPartsRoot.FunctionPlayEnd = DoyaEnd;
                ChangeAnime("doya", 1);
                rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
                break;

        }

        return true;
    }
    /// <summary>
    /// ジャンプさせる
    /// </summary>
    private void Jump()
    {
        status = Status.Jumping;
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * JumpPower);

        // The 0.3 s delay keeps Landing from seeing onGround still true at takeoff and switching
        // to Doya at once.
        StartCoroutine(JumpLazy());
    }

    /// <summary>
    /// ジャンプする
    /// </summary>
    private IEnumerator JumpLazy()
    {
        yield return new WaitForSeconds(0.3f);
        status = Status.Landing;
    }

    protected override void _Animation_Idling()
    {
        if (!isStarted)
        { 
            ChangeAnime("wait");
            return;
        }
        else if (isDead)
        {
        }
    }

    public bool GamanEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // Clears the callback first so it fires once; a dead enemy stays in Gaman.
        this.ssPartsRoot.FunctionPlayEnd = null;

        if (!isDead)
        {
            status = Status.Doya;
            isGaman = false;
        }

        return true;
    }

    public bool DoyaEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // Same pattern as GamanEnd, but it returns to Walk.
        this.ssPartsRoot.FunctionPlayEnd = null;

        if (!isDead)
        {
            status = Status.Walk;
            isDoya = false;
        }

        return true;
    }

    private bool isDoya = false;
    private bool isGaman = false;

    #region jump関係

    /// <summary>
    /// ジャンプ力
    /// </summary>
    public float JumpPower = 550;

    /// <summary>
    /// ジャンプする確率
    /// </summary>
    [Range(0.01f, 1f)]
    public float JumpProbability = 0.1f;

    #endregion
}
