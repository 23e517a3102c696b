/*
 * Drives a stationary archer that bobs vertically around its start position, keeps facing the
 * player, and fires an arrow when the player comes within AttackDistance. StatusUpdate starts an
 * attack by playing the "attack" clip with attackEnd as its end callback. attackEnd sets
 * canReleaseArrow, and the next FixedUpdate spawns and launches one arrow and clears the flag.
 * isAttacking stays true from the start of the clip until attackEnd, which blocks new attacks in
 * between.
 */
using UnityEngine;
using Library_SpriteStudio;


public class Tobiyumibushi : EnemyBase
{

    public float arrowRotation = -20;   //矢の角度
    public float arrowUpForce = 30;      //矢の上方向の力
    public float arrowSpeed = 100;       //矢の水平方向の力
    public float arrowTorque = 5;//矢の回転する力
    public float longPosition = 20f;// プレイヤーとの距離がこれ以上で発射速度矢をが変化する
    public float addArrowLongSpeed = 200f; // 長距離発射時の加算速度
    public float PingPongForce = 1;
    public float PingPongDuration = 1;
    public float PingPongOffset = 1;
    public int PingPongDirection = 1;

    public float AttackDistance = 6f; // 攻撃距離
    public SsAnimation chargeAnimation;
    public SsAnimation attackAnimation;
    public GameObject weaponObject;
    public GameObject arrowSpawnPosition;
    private Vector3 movePos;
    private bool isAttacking;
    private bool canReleaseArrow;//アニメーションが途中で矢を飛ばすフラグ
    private bool isLongTarget;
    private PlayerControl playerControl;
    private const float ReversalRotation = 180f; // 反転時の発射角度加算
    private bool onPlayersRight = true;

    protected override void Start()
    {
        base.Start();
        isRebuildAnimationObject = true;

        var obj = GameObject.FindWithTag("Player");

        if (obj != null)
        {
            // Set only when an object tagged Player exists. StatusUpdate reads its position every
            // tick.
            playerControl = obj.GetComponent<PlayerControl>();
        }

    }

    protected override bool StatusUpdate()
    {
        var statusUpdate = base.StatusUpdate();
        if (statusUpdate == false)
        {
            StopAllCoroutines();
            return false;
        }

        // 左右判定と反転制御　正面を向いているかいないかに変更
        onPlayersRight = (playerObj.transform.position.x < transform.position.x) ? true : false;

        // onPlayersRight is true when the player is to the left, and the archer is turned so
        // IsFacingRight matches the side the player is on.
        if (onPlayersRight)
        {
            if (IsFacingRight) Reversal();
        }
        else
        {
            if (!IsFacingRight) Reversal();
        }

        // Only y is written here. The enemy stays at startPos x and z, and its y is offset by the
        // value from CommonLib.PingPong, replacing any vertical physics motion.
        movePos.y = CommonLib.PingPong(PingPongForce, PingPongDuration, PingPongOffset, PingPongDirection);
        transform.position = startPos + movePos;

        // The same distance also sets isLongTarget: beyond longPosition, addArrowLongSpeed is
        // added to the arrow's horizontal force at launch.
        var distance = Vector2.Distance(playerControl.transform.position, transform.position);

        // ロングターゲット判定
        isLongTarget = longPosition < Mathf.Abs(distance) ? true : false;

        // This local holds "player in range". It is distinct from the field this.isAttacking,
        // which marks an attack already underway.
        var isAttacking = AttackDistance > Mathf.Abs(distance) ? true : false;
        if (!this.isAttacking && isAttacking)
        {
            AttackCharging();
            return true;
        }

        return true;
    }

    protected override void MoveHorizonal()
    {
    }

    protected override void _Animation_Idling()
    {
        if (isStarted == false)
        {
            ChangeAnime("wait", 0, false);
        }
        else if (isDead)
        {
            ChangeAnime("dead", 0, false);
        }
    }

    /// <summary>
    /// チャージ完了時矢の発射
    /// </summary>
    protected virtual void AttackCharging()
    {
        isAttacking = true;

        Attack();
    }
    public bool chargeEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // Cleared first so this callback runs only once. Attack then installs attackEnd for the
        // next clip.
        ssPartsRoot.FunctionPlayEnd = null;
        if (!isDead)
        {
            Attack();
        }

        return true;
    }

    void Attack()
    {
        ssPartsRoot.FunctionPlayEnd = attackEnd;
        ChangeAnime("attack", 1, false);
    }

    public bool attackEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // Cleared so the play-end hook does not fire again for the wait clip.
        ssPartsRoot.FunctionPlayEnd = null;
        isAttacking = false;
        canReleaseArrow = true;
        ChangeAnime("wait", -1);
        return true;
    }

    void FixedUpdate()
    {
        // キャラが死んでいない時にシートにある矢を放つ
        if (canReleaseArrow && !isDead)
        {
            canReleaseArrow = false;
            SoundManager.PlaySE("EnemyAttack001");

            GameObject weapon = Instantiate(weaponObject, arrowSpawnPosition.transform.position, Quaternion.identity, transform.parent);

            // The arrow goes left (-1) when the player is to the left and right (+1) otherwise.
            // Example with arrowRotation -20: toward the left the tilt is -20 degrees with
            // positive torque, and toward the right it is 180 + 20 = 200 degrees with negated
            // torque, mirroring the same arc.
            var reverse = onPlayersRight ? -1 : 1;

            // ここで回転してから射出する
            var rotation = onPlayersRight ? arrowRotation : ReversalRotation + Mathf.Abs(arrowRotation);

            // AddForceTorqueの回転方向が敵の向いている方向で変わるので
            var reverseTorque = onPlayersRight ? 1 : -1;

            // ターゲットに矢を向けるのに都合が良い左方向で矢を動かす
            weapon.transform.Rotate(0, 0, rotation);

            // 矢の上への加速
            weapon.GetComponent<Rigidbody2D>().AddForce(Vector2.up * arrowUpForce);

            // Example: arrowSpeed 100 and addArrowLongSpeed 200 give 300 for a long target and 100
            // otherwise, then the value is signed by reverse.
            var reverseSpeed = arrowSpeed;
            // ロングターゲット発射
            reverseSpeed = isLongTarget ? reverseSpeed + addArrowLongSpeed : reverseSpeed;
            weapon.GetComponent<Rigidbody2D>().AddForce(Vector2.right * reverseSpeed * reverse);

            // 矢の回転
            weapon.GetComponent<Rigidbody2D>().AddTorque(arrowTorque * reverseTorque);
        }

    }

    protected override void Death()
    {
        base.Death();
        // Sets the body non-kinematic so physics moves it after death.
        rigidbody2d.isKinematic = false;
    }
}
