/*
 * Drives an enemy that keeps facing the player, throws a weapon prefab in bursts while the player
 * is within attackingDistance, and backs away once the player is closer than nearWarningDistance.
 * StatusUpdate runs each tick to choose the direction and start the throw coroutine. MoveHorizonal
 * turns that choice into rigidbody velocity and hands ordinary movement to a Walk helper.
 * ThrowingAttack owns canAttack and attackIntervalCount, so only one throw sequence runs at a
 * time. _Animation_Idling reads isAttacking to pick the armed clips during the wind-up.
 */
using UnityEngine;
using System.Collections;
using Library_SpriteStudio;

public class ThrowingAttackEnemy : NekoBase
{
    public SsAnimation AttackWalkAnimation;
    public SsAnimation AttackJumpAnimation;

    //攻撃位置
    [Header("攻撃位置")]
    public Vector3 attackSpawnPosition = Vector3.zero;

    private Walk walkAI;
    // 投擲連続カウント
    private int attackIntervalCount;

    /// <summary>
    /// Sign used for retreating. With the player to the left and the enemy facing right it gives 1,
    /// and PreDirection always returns the opposite sign for the same state.
    /// </summary>
    int BackDirection()
    {
        if (onPlayersRight) return IsFacingRight ? 1 : -1;
        else return IsFacingRight ? -1 : 1;
    }
    int PreDirection()
    {
        if (onPlayersRight) return IsFacingRight ? -1 : 1;
        return  IsFacingRight ? 1 : -1;

    }
    protected override void Start()
    {
        base.Start();

        if (enemyGround)
        {
            enemyGround.reversalDelegate = Reversal;
        }
        if (enemyRearGround)
        {
            enemyRearGround.reversalDelegate = Reversal;
        }

        // MoveHorizonal checks this for null, so any movement tick before Start skips the random
        // walk.
        walkAI = new Walk();
        walkAI.Inside = true;
    }

    protected override bool StatusUpdate()
    {
        if (!base.StatusUpdate())
        {
            // This also cancels a throw in progress, including its wait before canAttack is set
            // back to true.
            StopAllCoroutines();
            return false;
        }

        float Lng = Vector2.Distance(playerObj.transform.position, transform.position);

        // 左右判定と反転制御　正面を向いているかいないかに変更
        onPlayersRight = (playerObj.transform.position.x < transform.position.x) ? true : false;
        // onPlayersRight is true when the player is to the left. The enemy is then turned so
        // IsFacingRight is false, and it is turned to true when the player is to the right.
        if (onPlayersRight)
        {
            if (IsFacingRight) Reversal();
        }
        else
        {
            if (!IsFacingRight) Reversal();
        }

        if (Lng < attackingDistance)
        {
            if (canAttack)
            {
                // Cleared before the coroutine starts so later ticks in range do not start a
                // second throw. Only ThrowingAttack sets it true again.
                canAttack = false;
                StartCoroutine(ThrowingAttack());
            }
            isNearWarning = (Lng < nearWarningDistance) ? true : false;
            if (isNearWarning)
            {
                // 逆に下がる
                moveDirection = BackDirection();
            }
            else
            {
                // 元も動きに戻る
                moveDirection = PreDirection();
            }
        }
        else
        {
            // 元の動きに戻る
            moveDirection = PreDirection();
        }

        return true;
    }

    protected override void MoveHorizonal()
    {
        if (hMove)
        {
            if (isNearWarning)
            {
                // 近づいてきたら後退する
                rigidbody2d.velocity = new Vector2(transform.localScale.x * moveSpeed * -1 * BackDirection(), rigidbody2d.velocity.y);
                // Resets the walker's timer while retreating, so random walking starts fresh once
                // the player moves off.
                walkAI?.ResetTime();
            }
            else if (!isJumping && !isFalling && walkAI != null)
            {
                // Passes a signed speed and both candidate directions. The velocity used is
                // whatever Walk computes from them.
                walkAI.RandomWalking(transform.localScale.x * moveSpeed, -1 * PreDirection(), -1 * BackDirection(), rigidbody2d.velocity.y);
                rigidbody2d.velocity = walkAI.GetVelocity2D();
            }
        }
        else
        {
            rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
        }

    }

    IEnumerator ThrowingAttack()
    {
        isAttacking = true;
        //3.ソードを構えて投擲準備
        yield return new WaitForSeconds(0.2f);

        Vector3 weaponPos = attackSpawnPosition;
        // Mirrors the spawn offset on x so the same inspector value works for both facings.
        weaponPos.x *= IsFacingRight ? -1 : 1;

        var weapon = (GameObject)Instantiate(weaponPref, weaponPos, Quaternion.identity, transform.parent);

        // Parenting to the enemy first makes localPosition apply the offset in the enemy's own
        // space, scale included. Reparenting back then keeps that world position.
        weapon.transform.SetParent(transform);
        weapon.transform.localPosition = weaponPos;
        weapon.transform.SetParent(transform.parent);

        weapon.GetComponent<Rigidbody2D>().velocity = Vector2.right * attackSpeed * (IsFacingRight ? 1 : -1);

        SoundManager.PlaySE("EnemyAttack007");

        // isAttacking covers only the 0.2 s wind-up and the spawn, not the waits that follow.
        isAttacking = false;
        yield return new WaitForSeconds(0.7f);

        //投擲のインターバル
        attackIntervalCount++;
        // Example: with attackConsecutive 3, throws one and two are each followed by
        // attackInterval. The third is followed by attackWaitInterval, and then the count starts
        // again from zero.
        if (attackIntervalCount >= attackConsecutive)
        {
            //投げる回数が指定した投擲回数になると長めのインターバルに入る
            yield return new WaitForSeconds(attackWaitInterval);
            attackIntervalCount = 0;
        }
        else
        {
            //指定した投擲回数未満ならインターバルは短め
            yield return new WaitForSeconds(attackInterval);
        }

        //インターバルが終了したら攻撃可能になる
        canAttack = true;
    }


    protected override void _Animation_Idling()
    {
        if (!isDead)
        {
            if (enemyGround.OnGround())
            {
                if (isAttacking)
                {
                    ChangeAnime("attackWalk", 1, false);
                }
                else
                {
                    ChangeAnime("walk", 0, false);
                }
            }
            else
            {
                if (isAttacking)
                {
                    ChangeAnime("attackJump", 1, false);
                }
                else
                {
                    ChangeAnime("jump", 0, false);
                }
            }
        }
        else
        {
            ChangeAnime("dead", 1, false);
        }

    }
}
