/*
 * Homing enemy driven by a small state machine. It waits until the player is no more than
 * findDistance to its left, then dashes to the player's recorded position. On arrival it picks a
 * point the same x distance beyond, on the side where the player now is, at its start height, and
 * dashes there. On reaching that point it records the player again and repeats. Update switches
 * modes, FixedUpdate moves the enemy with MoveTowards, and a locally gated Reversal turns the
 * sprite toward each new target.
 */
using UnityEngine;
using Utilities.Nintsuku;

/// <summary>
/// プレイヤを探知し高速でホーミングしてくる予測不能型の敵
/// </summary>

public class GlideEnemy : EnemyBase
{
    public enum Mode
    {
        Wait,
        FirstAttack,
        ReturnAttack,
        Died
    }


    private Mode mode;                               //飛翔モード

    public float findDistance = 5f;                 //検知できるプレイヤーとの距離


    public SsAnimation moving_anime;                //飛翔時アニメ
    public SsAnimation turn_anime;                  //向き変更時アニメ

    public float WaitingReversalTime = 1.0f;       //反転するまでの間隔
    public float homingSpeed = 8f;                   //ホーミング速度


    private Vector3 playerPosition;                 // 目標位置
    private Vector3 returnPosition;                 // 目標位置
    private bool canReversal = true;                // 反転可能か
    /// <summary>
    /// Enemy minus player at capture time; only the magnitude of its x is used, as the overshoot
    /// for the return point.
    /// </summary>
    private Vector2 playerDistance;
    private PlayerControl playerControl;             //プレイヤーの位置情報の取得

    private void ReversalReset()
    {
        canReversal = true;
    }
    protected override void Start()
    {
        base.Start();
        mode = Mode.Wait;
        GameObject obj = GameObject.FindWithTag("Player");
        if (obj != null)
        {
            playerControl = obj.GetComponent<PlayerControl>();
        }

    }
    protected override void Update()
    {
        base.Update();
        // Mode changes depend only on isStarted, so they also run when not playing; movement in
        // FixedUpdate does require IsPlaying.
        if (isStarted)
        {
            #region Mode
            switch (mode)
            {
                case Mode.Wait:
                    //プレイヤーが向う方向側から来ていた時に処理開始
                    if (playerControl.transform.position.x > transform.position.x - findDistance)
                    {
                        //プレイヤーの位置情報を取得
                        playerPosition = playerControl.transform.position;
                        mode = Mode.FirstAttack;
                        //playerのいる向いている方向と取得
                        playerDistance = transform.position - playerPosition;
                    }
                    break;
                // Arrival uses Vector3 ==, which Unity treats as equal within a tiny tolerance;
                // MoveTowards lands exactly on its target, so the test is reached.
                case Mode.FirstAttack:
                    //位置情報を取得した位置に到達したらその情報を生かして反対側に振り戻す
                    if (playerPosition == transform.position)
                    {
                        //playerのいる向いている方向を取得する
                        int moveDir = (playerControl.transform.position.x > transform.position.x) ? 1 : -1;

                        //player側の方で止まった位置で飛翔対象を取得し逆方向に折り返す
                        returnPosition.x = playerPosition.x + Mathf.Abs(playerDistance.x) * moveDir;

                        // Example: detected at x 10 with the player at 6, the overshoot is 4.
                        // Arriving at 6 with the player now at 8 gives a return x of 10; with the
                        // player at 4 it gives 2.
                        returnPosition.y = startPos.y;

                        mode = Mode.ReturnAttack;

                        if (ReversalCheck(transform.position.x, returnPosition.x))
                        {
                            Reversal();
                        }
                    }
                    break;

                case Mode.ReturnAttack:
                    if (returnPosition == transform.position)
                    {
                        mode = Mode.FirstAttack;

                        playerPosition = playerControl.transform.position;
                        playerDistance = transform.position - playerPosition;
                        if (ReversalCheck(transform.position.x, playerPosition.x))
                        {
                            Reversal();
                        }
                    }
                    break;
                default:
                    break;
            }
            #endregion
        }
    }
    /// <summary>
    /// True when the next x lies behind the current facing.
    /// </summary>
    private bool ReversalCheck(float nowPosition, float nextPosition)
    {
        if (IsFacingRight)
        {
            if (nowPosition > nextPosition)
            {
                return true;
            }
        }
        else
        {
            if (nowPosition < nextPosition)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides the base Reversal and allows one turn per WaitingReversalTime seconds; the EnemyBody
    /// delegate set in EnemyBase.Start binds the base method and bypasses this gate.
    /// </summary>
    private void Reversal()
    {
        if (canReversal)
        {
            base.Reversal();
            canReversal = false;
            Invoke("ReversalReset", WaitingReversalTime);
        }
    }
    /// <summary>
    /// Replaces the base FixedUpdate entirely: there is no gravity reset, no off-screen freeze and
    /// no MoveHorizonal, and velocity is zeroed when not playing.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (GameManager.IsPlaying())
        {
            //開始していれば
            if (isStarted)
            {
                //生きているかどうか
                if (!isDead)
                {
                    #region Type
                    switch (mode)
                    {
                        case Mode.FirstAttack:
                            firstAttackMotion();
                            break;
                        case Mode.ReturnAttack:
                            returnAttackMotion();
                            break;
                        default:
                            break;
                    }
                    #endregion
                }
                else
                {
                    //死亡したら移動しない
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
                }
            }
        }
        else
        {
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }

    private void firstAttackMotion()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 s step and
        // homingSpeed 8 each step moves at most 0.16 units.
        transform.position = Vector3.MoveTowards(transform.position, playerPosition, Time.deltaTime * homingSpeed);
    }

    private void returnAttackMotion()
    {
        transform.position = Vector3.MoveTowards(transform.position, returnPosition, Time.deltaTime * homingSpeed);
    }
}
