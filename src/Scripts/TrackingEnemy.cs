/*
 * Moves an enemy straight toward the player only while the player is within trackingDistance and
 * facing away from it, and for the Ghost type shows this state through opacity. Update decides
 * onTracking each frame and FixedUpdate consumes it. Before the enemy has started, FixedUpdate
 * only calls CheckOutSideScreen instead of moving.
 */
using UnityEngine;
using Library_SpriteStudio;


public class TrackingEnemy : EnemyBase
{

    public Type type;

    PlayerControl playerControl;

    public float trackingDistance = 15;

    /// <summary>
    /// プレイヤーの位置によって見稼動の制御
    /// </summary>
    private bool onTracking;
    private bool onPlayersRight = true;

    protected override void Awake()
    {
        base.Awake();
        // If playerObj is not set by this point, playerControl stays null.
        if (playerObj)
        {
            playerControl = playerObj.GetComponent<PlayerControl>();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (isInitialized)
        {
            var vector = Vector2.Distance(playerObj.transform.position, transform.position);

            onPlayersRight = (playerObj.transform.position.x < transform.position.x) ? true : false;

            if (onPlayersRight)
            {
                if (IsFacingRight) Reversal();
            }
            else
            {
                if (!IsFacingRight) Reversal();
            }


            // Tracks only when the player's back is turned: the player faces right with the enemy
            // on the player's left, or faces left with the enemy on the player's right. Outside
            // the range, tracking stops.
            if (vector <= trackingDistance)
            {
                if (playerControl.IsFacingRight)
                {
                    // プレイヤーの向きがイデアル目線になったら判定切り替え
                    if (onPlayersRight)
                    {
                        onTracking = false;
                    }
                    else
                    {
                        if (!onTracking) onTracking = true;
                    }
                }
                else
                {
                    // プレイヤーが違う向きだったら 向きにによって判定切り替え
                    if (onPlayersRight)
                    {
                        if (!onTracking) onTracking = true;
                    }
                    else
                    {
                        onTracking = false;
                    }
                }
            }
            else
            {
                onTracking = false;
            }

            switch (type)
            {
                case Type.Ghost:
                    var color = GetComponentInChildren<SpriteRenderer>().color;
                    // Replaces the colour that was read: white at 0.9 alpha while tracking, grey
                    // at 0.5 otherwise.
                    color = onTracking ? Color.white : Color.gray;
                    color.a = onTracking ? 0.9f : 0.5f;
                    GetComponentInChildren<SpriteRenderer>().color = color;
                    break;
                case Type.Flying:
                    break;
            }

        }
    }

    protected override void FixedUpdate()
    {
        if (GameManager.IsPlaying())
        {
            if (isStarted)
            {
                if (!isDead && onTracking)
                {
                    // Moves directly toward the player, bypassing rigidbody velocity, by at most
                    // moveSpeed times the step time per call.
                    transform.position = Vector3.MoveTowards(transform.position, playerObj.transform.position, moveSpeed * Time.deltaTime);
                }
            }
            else
            {
                // 待機中 画面外チェックで待機状態を解除
                CheckOutSideScreen(false);
            }
        }
    }
    public override void Damage()
    {
        if (!isDead)
        {
            // Any damage while alive goes straight to OnExplode, with no base damage handling.
            OnExplode();
        }
    }
    public enum Type
    {
        Ghost,
        Flying,
    }
}
