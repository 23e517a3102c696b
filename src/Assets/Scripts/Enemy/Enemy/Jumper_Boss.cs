/*
 * Runs a boss that hops toward the player over and over and spawns an attack object each time it
 * lands. StatusUpdate plays the sleeping sound once, and while asleep it holds still until the
 * player comes within SleepAwakeDistance. Once awake, it turns to the player and, on the ground,
 * finishes any landing before starting the next jump through JumpCharging when canJump allows. A
 * jump either waits for a charge animation to end in JumpChargeEnd or starts at once. The Jumping
 * coroutine then sets the velocity, waits jumpIntervalTime and sets canJump again. isJumping,
 * isFalling and canJump are shared between StatusUpdate and that coroutine.
 */
using UnityEngine;
using static CommonLib;
using System.Collections;

public class BossJumping : WallkingSmallEnemy
{

    public bool vMove = false;
    public float jumpForce;
    public SsAnimation jump_anime;
    public SsAnimation jumpCharge_anime;

    public float jumpIntervalTime = 2;
    public float randomJumpMultiplyValue = 4;
    public bool isRandomJumpMultiplyForce = false;
    public float randomJumpMultiplyForceMin = 1;
    public float randomJumpMultiplyForceMax = 4;
    public bool isRandomJumpIntarval = false;
    public float randomJumpIntarvalMin = 1;
    public float randomJumpIntarvalMax = 4;
    public bool jumpCharge = true;

    public GameObject attackObject;
    public Transform spawnPosition;

    protected bool isJumping = false;
    protected float randomTimeIntarvalTimer = 0;
    protected float randomTimer = 0;
    protected bool canJump = true;
    public bool isWalk = false;

    protected override bool StatusUpdate()
    {
        // isPlayedSleeping makes the sleeping sound play only once.
        if (!isPlayedSleeping && IsSleepingCharactor)
        {
            isPlayedSleeping = true;
            SoundManager.PlaySE("EnemySleeping001", 1.0f, 0.0f, false);
        }

        if (!isDead)
        {
            DeadCheck();

            if (IsSleepingCharactor && isSleep)
            {
                // A sleeping boss keeps its vertical velocity but cannot move sideways.
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, gameObject.GetComponent<Rigidbody2D>().velocity.y);
                // プレイヤーが一定の距離に来ていたら起床 
                if (!isAwaking)
                {
                    float distance;
                    bool isAwake = CommonLib.InDistance(
                        playerObj.transform.position,
                        gameObject.transform.position,
                        SleepAwakeDistance,
                        out distance);
                    if (isAwake)
                    {
                        SoundManager.PlaySE("EnemyAwake001", 1.0f, 0.0f, false);
                        isAwaking = true;
                    }
                }
            }
            else
            {
                TurnToThePlayer();

                if (enemyGround.OnGround())
                {
                    // A landing counts only when a jump is under way and downward motion has been
                    // seen, so standing on the ground spawns no attack.
                    if (isJumping && isFalling)
                    {
                        if(attackObject != null)
                        {
                            GameObject attack = Instantiate(attackObject, spawnPosition.position, Quaternion.identity, transform.parent);
                            // The attack's x scale takes the sign of the boss's scale, so it faces
                            // the same way.
                            float sign = transform.localScale.x > 0 ? 1 : -1;
                            attack.transform.localScale = new Vector3(sign, 1.0f, 1.0f);
                            SoundManager.PlaySE("EnemyAttack014_2", 1.0f, 0.0f, false);
                        }

                        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, gameObject.GetComponent<Rigidbody2D>().velocity.y);                        
                        isJumping = false;
                        // Gravity goes back to saveGravity only when a charge animation exists,
                        // undoing the scale of 1 set during the fall.
                        if (jumpCharge_anime != null)
                        {
                            GetComponent<Rigidbody2D>().gravityScale = saveGravity;
                        }
                    }

                    isFalling = false;


                    // canJump is cleared here and set again only when Jumping finishes its wait,
                    // so at most one jump starts per interval.
                    if (canJump)
                    {
                        canJump = false;
                        JumpCharging();
                    }
                }
                else if(GetComponent<Rigidbody2D>().velocity.y<0)
                {
                    // Any downward velocity while off the ground marks the boss as falling, which
                    // is what lets the next grounded update count a landing.
                    isFalling = true;

                    if(isJumping && jumpCharge_anime != null)
                    {
                        // With a charge animation, the fall uses a gravity scale of 1 until the
                        // landing restores saveGravity.
                        GetComponent<Rigidbody2D>().gravityScale = 1;
                    }
                }
            }
            return true;
        }

        return false;
    }

    protected override void MoveHorizonal()
    {
        // Sideways walking happens only when isWalk is set.
        if (isWalk)
        {
            base.MoveHorizonal();
        }
    }

    protected override void MoveVertical()
    {
        // Unless vMove is set, any upward velocity is cut to zero when this runs.
        if (!vMove)
        {
            if (GetComponent<Rigidbody2D>().velocity.y > 0)
            {
                GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0);
            }
        }
    }

    protected override void _Animation_Idling()
    {
    }

    protected override void Death()
    {
        base.Death();
        SoundManager.PlaySE("EnemyAttack014_3", 1.0f, 0.0f, false);
    }

    protected override void Reversal()
    {
        // Turning around is ignored while a jump is under way.
        if (!isJumping)
        {
            base.Reversal();
        }
    }

    protected bool _Animation_JumpFinished(GameObject ObjectControl)
    {
        return true;
    }

    protected virtual IEnumerator Jumping()
    {
        //Ｓぺ追加
        SoundManager.PlaySE("EnemyAttack014", 1.0f, 0.0f, false);
        isJumping = true;
        float velocityX = GetComponent<Rigidbody2D>().velocity.x;

        // 歩かない場合、プレイヤーの近くに降りるように調整する
        if (!isWalk && hMove)
        {
            // Speed grows with the distance to the player, against the sign of the boss's x scale;
            // distance 10 and moveSpeed 2 give 10 / 5 * 2 = 4, so velocityX = -4 when localScale.x
            // > 0.
            float dir = transform.localScale.x > 0 ? 1 : -1;
            float distance = Mathf.Abs(playerObj.transform.position.x - transform.position.x);
            velocityX = dir * (distance / 5 * moveSpeed) * -1;
        }

        float force = jumpForce;
        if (isRandomJumpMultiplyForce)
        {
            // Floors a float draw; with min 1 and max 4 the multiplier is a whole number, and with
            // jumpForce 10, randomJumpMultiplyValue 4 and multiplier 2 the force is 18.
            float jumpForceMultiply = Mathf.Floor(Random.Range(randomJumpMultiplyForceMin, randomJumpMultiplyForceMax));
            force += jumpForceMultiply * randomJumpMultiplyValue;
        }
        GetComponent<Rigidbody2D>().velocity = new Vector2(velocityX, force);

        if (isRandomJumpIntarval)
        {
            // randomTimeIntarvalTimer starts at 0, so the first jump draws a new interval; that
            // interval becomes both the wait and the threshold, so each later jump reaches it and
            // draws again (for example 3, then randomTimer 3 >= 3).
            randomTimer += jumpIntervalTime;
            if (randomTimeIntarvalTimer <= randomTimer)
            {
                jumpIntervalTime = randomTimeIntarvalTimer = Random.Range(randomJumpIntarvalMin, randomJumpIntarvalMax);
                randomTimer = 0;
            }
        }

        // canJump comes back only after the wait, and the next grounded update then starts the
        // next jump.
        yield return new WaitForSeconds(jumpIntervalTime);
        ChangeAnime("wait");
        canJump = true;
    }

    // ジャンプ待機開始
    protected virtual void JumpCharging()
    {
        if(jumpCharge)
        {
            // Plays the current animation once and hooks JumpChargeEnd to its end; the jump waits
            // for that callback.
            animationUpdate = null;
            ssPartsRoot.TimesPlay = 1;
            ssPartsRoot.FunctionPlayEnd = JumpChargeEnd;
        }
        else
        {
            //Ｓぺ追加
            SoundManager.PlaySE("EnemyJump", 1.0f, 0.0f, false);
            ChangeAnime("jump", 1, false);
            StartCoroutine(Jumping());
        }
    }

    // ジャンプ待機終了
    public bool JumpChargeEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // If the boss died during the charge, no jump starts and canJump stays false.
        if (!isDead)
        {
            //Ｓぺ追加
            SoundManager.PlaySE("EnemyJump", 1.0f, 0.0f, false);
            ChangeAnime("jump", 1, false);
            StartCoroutine(Jumping());
        }
        return true;
    }

    // ジャンプ終了
    public bool attackEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // Clears the end callback, then returns to the wait animation and allows jumping only
        // while alive.
        ssPartsRoot.FunctionPlayEnd = null;

        if (!isDead)
        {
            ChangeAnime("wait");
            canJump = true;
        }

        return true;
    }
}
