/*
 * Base class for small walking enemies. It walks in the direction given by the sign of its x
 * scale, tracks falling through an EnemyGround probe, and can start asleep. A sleeping enemy
 * stands still, skips FixedUpdate, and sets isAwaking once the player is within
 * SleepAwakeDistance. isSleep is then cleared by _Animation_Idling on its next run or by SleepEnd,
 * and either one re-enables ReversalAfterHitEnemy on the EnemyBody.
 */
using UnityEngine;
using Library_SpriteStudio;

public class WallkingSmallEnemy : EnemyBase
{

    public EnemyGround enemyGround;
    public SsAnimation walk_anime;
    public SsAnimation fall_anime;
    /// <summary>
    /// Set only while airborne and moving down. It keeps its previous value while rising.
    /// </summary>
    protected bool isFalling;

    // 画面ではじめからスリープ状態で眠っているキャラクターはこのフラグを有効にする
    [Header("Sleepキャラクターの場合")]
    public bool IsSleepingCharactor;

    public SsAnimation SleepAnimation;
    public SsAnimation AwakeAnimation;
    public EnemyBody enemyBody;

    // 目覚めた際のサウンドを鳴らすのでチェック
    public bool isPlayedSleeping = false;

    protected bool isSleep = true;
    protected bool isAwaking;
    public float SleepAwakeDistance = 9f;

    protected override void Start()
    {
        base.Start();
        enemyBody = gameObject.GetComponentInChildren<EnemyBody>();

        // Sleepers do not turn around after hitting enemies until they wake.
        if (IsSleepingCharactor && enemyBody != null)
        {
            enemyBody.ReversalAfterHitEnemy = false;
        }
    }

    protected override void FixedUpdate()
    {
        if (IsSleepingCharactor && isSleep == true)
        {
            // Skips all base physics-step work while asleep.
            return;
        }

        base.FixedUpdate();
    }



    protected override bool StatusUpdate()
    {
        if (base.StatusUpdate())
        {

            if (!isPlayedSleeping && IsSleepingCharactor)
            {
                isPlayedSleeping = true;
                // Played once per enemy, because isPlayedSleeping latches.
                SoundManager.PlaySE("EnemySleeping001", 1, 0, true);
            }

            if (IsSleepingCharactor && isSleep == true)
            {
                // 眠っている間は常に移動しない
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, gameObject.GetComponent<Rigidbody2D>().velocity.y);

                // 眠っている時は起きる処理
                if (!isAwaking)
                {
                    float distanceRate;
                    var findString = CommonLib.InDistance(playerObj.transform.position, gameObject.transform.position, SleepAwakeDistance, out distanceRate);
                    if (findString == true)
                    {
                        // 反応距離に入ったので起きる判定とする
                        if (IsSleepingCharactor)
                        {
                            SoundManager.StopSE("EnemySleeping001");
                            SoundManager.PlaySE("EnemyAwake001");

                        }
                        // Only marks the wake-up. isSleep is cleared later in _Animation_Idling or
                        // SleepEnd.
                        isAwaking = true;
                    }

                }

            }
            else
            {
                // Without a ground probe the enemy is never treated as falling.
                if (enemyGround == null)
                {
                    isFalling = false;
                    return true;
                }

                if (enemyGround.OnGround())
                {
                    isFalling = false;
                }
                else
                {
                    if (GetComponent<Rigidbody2D>().velocity.y < 0)
                    {
                        isFalling = true;
                    }
                }

            }

            return true;
        }
        return false;
    }

    protected override void MoveHorizonal()
    {
        if (hMove)
        {
            var localScale = transform.localScale.x > 0 ? 1 : -1;
            // Example: any positive scale moves left at moveSpeed and a negative one moves right.
            // The size of the scale does not change the speed.
            rigidbody2d.velocity = new Vector2(localScale * moveSpeed * -1, rigidbody2d.velocity.y);
        }
        else
        {
            rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
        }
    }

    protected override void _Animation_Idling()
    {
        if (isStarted && !isDead)
        {
            if (fall_anime != null && isFalling)
            {
                // Leaves the current clip alone while falling, so idle updates do not replace it.
                return;
            }

            if (IsSleepingCharactor && isSleep == true)
            {
                if (isAwaking == true)
                {
                    // The wake-up completes here, on the first idle update after isAwaking is set.
                    isSleep = false;
                    enemyBody.ReversalAfterHitEnemy = true;

                    ChangeAnime("walk", 0, false);
                }
                else
                {
                    ChangeAnime("sleep", 0, false);
                }

            }
            else
            {
                ChangeAnime("walk", 0, false);
            }
        }
    }

    public bool SleepEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        ssPartsRoot.FunctionPlayEnd = null;
        isSleep = false;
        enemyBody.ReversalAfterHitEnemy = true;

        return true;
    }


}
