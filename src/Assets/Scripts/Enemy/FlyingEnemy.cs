/*
 * Flying enemy that follows a parametric path around its start position instead of moving by
 * physics. Each StatusUpdate runs the base death check and then calDistance, which advances the
 * phase timeCount and turns the enemy when the last step went against its facing. It then records
 * the position in savePos, and Move writes the new transform position from timeCount, moveSpeed,
 * moveDistance and force. The Type chooses the path shape. In the Reversal type with testType set,
 * an approach within 10 units on x starts an attack whose size comes from the distance to the
 * player.
 */
using UnityEngine;
using Utilities.Nintsuku;

public class FlyingEnemy : EnemyBase
{
    // 上下移動形式
    public enum Type
    {
        Reversal,                       //往復タイプ
        LoopLoop,                       //サインカーブタイプ
        Circle,                         //８エガキーテキナ感じの○タイプ
    }

    #region Public Variables
    public Type type;                   //移動するタイプ
    public float moveDistance;

    public SsAnimation moving_anime;
    /// <summary>
    /// Scales the path on each axis; with both values zero, every Move puts the enemy back at
    /// startPos.
    /// </summary>
    public Vector2 force = Vector2.zero;//力の入り具合(x,y)
    public bool testType;

    public bool isTracking;                  //プレイヤーが指定の位置についた時自分が動くか
    /// <summary>
    /// The Reversal-type path advances only while this is true; testType clears it at each turn.
    /// </summary>
    public bool isAttacking = true;              //指定の位置についたことがあるか(一回だけ)
    #endregion


    #region Private Variables
    /// <summary>
    /// Phase fed to the sine and cosine terms in Move. It drops by Time.deltaTime / 10 per frame,
    /// except in the Reversal type where facing left makes it grow; Circle resets it to 0 near the
    /// start x.
    /// </summary>
    private float timeCount;            //一回の移動の

    /// <summary>
    /// Blocks another Reversal-type turn for 0.5 s until ReversalReset runs.
    /// </summary>
    private bool canReversal = true;    //反転できるかのフラグ


    /// <summary>
    /// Tolerance for Circle's start-x test.
    /// </summary>
    private float TimeCountDiff = 0.001f;        //一定の動作にならないように
    /// <summary>
    /// Position before the last Move; comparing it with the current x shows which way the path
    /// moved.
    /// </summary>
    private Vector2 savePos = Vector2.zero;
    #endregion

    private void ReversalReset()
    {
        canReversal = true;
    }

    protected override void Start()
    {

        base.Start();
        savePos = startPos;
    }

    protected override bool StatusUpdate()
    {
        base.StatusUpdate();
        if (!isDead)
        {
            calDistance();
            // Saved after calDistance and before Move, so next frame's calDistance compares
            // against the position from before this frame's step.
            savePos = transform.position;
            Move();
            return true;
        }
        else
        {
            return false;
        }
    }

    private void calDistance()
    {
        switch (type)
        {
            #region Reversal
            case Type.Reversal:
                //タイプ１ 近づくと飛んでくる

                //現在位置とプレイヤーの位置の差

                if (testType)
                {
                    //差が10以下の場合
                    isTracking = Mathf.Abs(transform.position.x - playerObj.transform.position.x) < 10;

                    //プレイヤーの位置に近づいて飛んでいる時「飛んでいるフラグ」が立った時
                    if (isTracking && !isAttacking)
                    {
                        isAttacking = true;//飛んでるフラグを有効に

                        savePos = transform.position;
                        //プレイヤーとの距離速度を保存する処理
                        force.x = Mathf.Abs(transform.position.x - playerObj.transform.position.x);
                        force.y = Mathf.Abs(transform.position.y - playerObj.transform.position.y);
                    }
                }

                //飛んでいる最中の時
                if (isAttacking)
                {
                    //時間を短くしていくもので円運動の様に高低差が出来ないようにしてる
                    timeCount -= Time.deltaTime / 10f * (IsFacingRight ? 1 : -1);

                    //向きとプレイヤーのベクトルを見て戻る時
                    if (canReversal)
                    {


                        if (IsFacingRight)
                        {
                            // Facing right but having moved left since the last frame means the
                            // path has turned, so the facing follows it.
                            if (savePos.x > transform.position.x)
                            {

                                Reversal();
                                canReversal = false;
                                Invoke("ReversalReset", 0.5f);
                                if(testType)
                                {
                                    isAttacking = false;
                                }
                            }
                        }
                        else
                        {
                            if (savePos.x < transform.position.x)
                            {
                                Reversal();
                                canReversal = false;
                                Invoke("ReversalReset", 0.5f);
                                if (testType)
                                {
                                    isAttacking = false;
                                }
                            }
                        }

                    }
                }
                break;
            #endregion
            #region Type2 Loop Type
            #endregion
            #region Type3　Circle
            case Type.LoopLoop:
                timeCount -= Time.deltaTime / 10f;


                //向きとプレイヤーのベクトルを見て戻る
                if (IsFacingRight)
                {
                    if (savePos.x > transform.position.x)
                    {
                        Reversal();
                    }
                }
                else
                {
                    if (savePos.x < transform.position.x)
                    {
                        Reversal();
                    }
                }
                break;

            case Type.Circle:
                // Any x at or to the right of startPos.x - 0.001 resets the phase to 0, so the
                // loop restarts at the start point.
                if (startPos.x - TimeCountDiff <= transform.position.x)
                {
                    timeCount = 0.0f;
                }

                //向きとプレイヤーのベクトルを見て戻る
                if (IsFacingRight)
                {
                    if (savePos.x > transform.position.x)
                    {
                        Reversal();
                    }
                }
                else
                {
                    if (savePos.x < transform.position.x)
                    {
                        Reversal();
                    }
                }
                timeCount -= Time.deltaTime / 10f;

                


                break;
            #endregion
            default:
                break;
        }
    }

    //空を飛ぶ
    private void Move()
    {
        if (!isDead)
        {
            Vector3 pos = Vector3.zero;
            switch (type)
            {
                case Type.Circle:
                    // At timeCount 0, cos(-π) is -1, so pos.x is 0 and the enemy sits at startPos;
                    // the x offset ranges from 0 to 2·moveDistance·force.x and is subtracted from
                    // startPos.
                    pos.x = Mathf.Cos(timeCount * moveSpeed * Mathf.PI - Mathf.PI) * moveDistance * force.x;
                    pos.x += moveDistance*force.x;

                    pos.y = Mathf.Sin(timeCount * moveSpeed * Mathf.PI) * moveDistance*force.y;
                    transform.position = startPos - pos;
                    break;
                case Type.Reversal:
                    // At timeCount 0, sin(-π/2) makes pos.x 0. With moveSpeed 2 and timeCount -0.5
                    // the sine is sin(-3π/2) = 1, so with moveDistance 1 and force.x 3 the enemy
                    // is 6 units left of startPos while pos.y is 0.
                    pos.x = Mathf.Sin(timeCount * moveSpeed * Mathf.PI - Mathf.PI/2) * moveDistance*force.x;
                    pos.x += moveDistance*force.x;

                    pos.y = Mathf.Sin(timeCount * moveSpeed * Mathf.PI) * moveDistance*force.y;

                    transform.position = startPos -pos;
                    break;
                case Type.LoopLoop:
                    // Both axes use the same sine, so the enemy slides back and forth on a line
                    // through startPos with slope force.y / force.x.
                    pos.x = Mathf.Sin(timeCount *moveSpeed* Mathf.PI) * moveDistance*force.x;

                    pos.y = Mathf.Sin(timeCount * moveSpeed * Mathf.PI) * moveDistance*force.y;

                    transform.position = startPos + pos;


                    break;
            }


        }
        else
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 3);
        }

    }



}
