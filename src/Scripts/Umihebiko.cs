/*
 * Drives a hopping enemy that fires a projectile animation at the player, replacing the inherited
 * StatusUpdate with its own sleep, landing, jump and attack logic. Near the GoalCaburin object it
 * only attacks. Elsewhere it jumps when the player is close or to its right, and otherwise attacks
 * on a timer. The attack is a chain of callbacks: the charge clip ends in chargeEnd, which plays
 * the attack clip and starts waitAttackAnime. waitAttackAnime shows attackObject, and that ends in
 * attackAnimationEnd, which clears isAttacking. DamageDelegate freezes the enemy for 1.5 s, during
 * which StatusUpdate returns early and Reversal is ignored.
 */
using UnityEngine;
using System.Collections;
using Library_SpriteStudio;


public class Umihebiko : WallkingSmallEnemy
{
    public bool vMove;
    public float jumpForce;
    public float jumpIntervalTime = 2f;
    public SsAnimation jump_anime;
    public SsAnimation jumpCharge_anime;
    public bool isRandomJumpMultiplyForce;
    public float randomJumpMultiplyValue = 4f;
    public float randomJumpMultiplyForceMin = 1f;
    public float randomJumpMultiplyForceMax = 4f;
    public bool isRandomJumpIntarval;
    public float randomJumpIntarvalMin = 1f;
    public float randomJumpIntarvalMax = 4f;
    public bool jumpCharge = true;
    public bool isWalk = false;
    public float attackDistance = 5f;
    public float jumpDistance = 2f;
    public float attackInterval = 2f;
    public bool canAttack = true;
    public Script_SpriteStudio_Root attackObject;
    public Transform spawnPosition;
    /// <summary>
    /// Starts high so the first attack is not held back by attackInterval.
    /// </summary>
    private float lastAttackTime = 100f;
    private bool isAttacking;
    protected bool canJump = true;
    protected bool isJumping;
    public float waitATtackTime = 1;
    protected float randomTimeIntarvalTimer;
    protected float randomTimer;
    private bool isDamaged;
    private Script_SpriteStudio_ManagerDraw drawView;
    public float offset = 135f;
    GameObject goal;

    protected override void Start()
    {
        base.Start();
        goal = GameObject.Find("GoalCaburin");
        // Registers DamageDelegate as the damage hook inherited from the base class.
        damageDelegate = DamageDelegate;
    }

    protected override bool StatusUpdate()
    {
        // base.StatusUpdate is not called, so the sleep and falling handling of WallkingSmallEnemy
        // is redone here in its own form.
        if (!isPlayedSleeping && IsSleepingCharactor)
        {
            isPlayedSleeping = true;
            SoundManager.PlaySE("EnemySleeping001");
        }

        if (!isDead)
        {
            // Time since the last attack began, compared against attackInterval.
            lastAttackTime += Time.deltaTime;
            DeadCheck();

            if (IsSleepingCharactor && isSleep == true)
            {
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, gameObject.GetComponent<Rigidbody2D>().velocity.y);
                if (!isAwaking)
                {
                    float distanceRate;
                    var findString = CommonLib.InDistance(playerObj.transform.position, gameObject.transform.position, SleepAwakeDistance, out distanceRate);
                    if (findString == true)
                    {
                        SoundManager.PlaySE("EnemyAwake001");
                        isAwaking = true;

                    }

                }

            }
            else
            {
                // While the damage freeze runs, no jump or attack decisions are made.
                if (isDamaged) return true;

                if (enemyGround.OnGround())
                {
                    // On landing after a jump, horizontal motion stops and gravity returns to
                    // saveGravity, since falling set it to 1 when a charge clip is assigned.
                    if (isJumping && isFalling)
                    {
                        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, gameObject.GetComponent<Rigidbody2D>().velocity.y);
                        isJumping = false;
                        if (jumpCharge_anime != null)
                            GetComponent<Rigidbody2D>().gravityScale = saveGravity;
                    }
                    isFalling = false;
                    if (canJump)
                    {
                        float distanceRate;
                        var findString = CommonLib.InDistance(playerObj.transform.position, gameObject.transform.position, jumpDistance, out distanceRate);
                        // Example: jumpDistance 2 makes the goal zone a radius of 6. Inside it the
                        // enemy never jumps and only attacks.
                        bool goalDistanceRate = CommonLib.InDistance(goal.transform.position, gameObject.transform.position, jumpDistance * 3, out distanceRate);
                        if (goalDistanceRate)
                        {
                            if (lastAttackTime >= attackInterval && !isAttacking)
                            {
                                findString = CommonLib.InDistance(playerObj.transform.position, gameObject.transform.position, attackDistance, out distanceRate);
                                if (findString)
                                {
                                    isAttacking = true;
                                    lastAttackTime = 0;
                                    ChangeAnime("charge", 1, false);
                                    // The charge clip's end continues the attack in chargeEnd.
                                    ssPartsRoot.FunctionPlayEnd = chargeEnd;
                                    SoundManager.PlaySE("EnemyAttack013");
                                }
                            }
                        }
                        else
                        {
                            // Jumps whenever the player is to its right, even if far away. When
                            // the player is to the left, it jumps only if the player is within
                            // jumpDistance and no attack is running.
                            if ((!isAttacking && findString) || (transform.position.x < playerObj.transform.position.x))
                            {
                                // canJump stays false until Jumping finishes its wait or
                                // attackAnimationEnd runs.
                                canJump = false;
                                JumpCharging();
                                return true;
                            }
                            else if (lastAttackTime >= attackInterval && !isAttacking)
                            {
                                // If no jump starts, an attack begins once attackInterval has
                                // passed and the player is within attackDistance.
                                findString = CommonLib.InDistance(playerObj.transform.position, gameObject.transform.position, attackDistance, out distanceRate);
                                if (findString)
                                {
                                    isAttacking = true;
                                    lastAttackTime = 0;
                                    SoundManager.PlaySE("EnemyAttack013");
                                    ChangeAnime("charge", 1, false);
                                    ssPartsRoot.FunctionPlayEnd = chargeEnd;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (GetComponent<Rigidbody2D>().velocity.y < 0)
                    {
                        isFalling = true;
                        if (isJumping && jumpCharge_anime != null)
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
        if (isWalk)
        {
            base.MoveHorizonal();
        }
    }

    protected override void MoveVertical()
    {
        if (!vMove)
        {
            // With vMove off, any upward velocity is zeroed whenever this runs.
            if (rigidbody2d.velocity.y > 0)
                rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x, 0);
        }
    }


    protected override void Death()
    {
        base.Death();
        SoundManager.StopSE("EnemyAttack013");
        SoundManager.StopSE("EnemyAttack013_2");
        SoundManager.PlaySE("EnemyAttack013_3");
    }

    /// <summary>
    /// Left empty so idle updates do not override the clips chosen by the jump, attack and damage
    /// code.
    /// </summary>
    protected override void _Animation_Idling()
    {
    }

    protected override void Reversal()
    {
        if (isDamaged) return;
        base.Reversal();
    }

    protected bool _Animation_JumpFinished(GameObject ObjectControl)
    {
        return true;
    }

    protected virtual IEnumerator Jumping()
    {
        isJumping = true;
        var velocityX = GetComponent<Rigidbody2D>().velocity.x;
        // When hMove is set without isWalk, x becomes 2 * moveSpeed. Example: moveSpeed 1.5 gives
        // 3.
        if (!isWalk && hMove)
        {
            // walk設定だけどHmoveが来る可能性も
            velocityX = (-2f * moveSpeed * -1);
        }
        var force = jumpForce;

        if (isRandomJumpMultiplyForce)
        {

            // Float Random.Range can return either end, and Floor makes it whole. Example: min 1
            // and max 4 give 1, 2 or 3, or 4 only on an exact 4.
            var random = Mathf.Floor(Random.Range(randomJumpMultiplyForceMin, randomJumpMultiplyForceMax));
            // Example: jumpForce 10, a roll of 2 and randomJumpMultiplyValue 4 give 18.
            force = force + (random * randomJumpMultiplyValue);
        }

        GetComponent<Rigidbody2D>().velocity = new Vector2(velocityX, force);


        if (isRandomJumpIntarval)
        {
            // On the first jump randomTimeIntarvalTimer is 0, so a new interval is drawn. After
            // that, randomTimer grows by exactly that interval and equals it, so every jump draws
            // a new value between randomJumpIntarvalMin and randomJumpIntarvalMax.
            randomTimer += jumpIntervalTime;
            if (randomTimeIntarvalTimer <= randomTimer)
            {
                jumpIntervalTime = randomTimeIntarvalTimer = Random.Range(randomJumpIntarvalMin, randomJumpIntarvalMax);
                randomTimer = 0.0f;
            }
        }

        yield return new WaitForSeconds(jumpIntervalTime);
        canJump = true;
    }

    protected virtual void JumpCharging()
    {
        if (jumpCharge)
        {
            // With a charge clip, this only stops idle animation updates and sets a single play.
            // The jump itself starts in JumpChargeEnd.
            animationUpdate = null;
            ssPartsRoot.TimesPlay = 1;
        }
        else
        {
            SoundManager.PlaySE("EnemyJump");
            ChangeAnime("moving", 1, false);
            StartCoroutine(Jumping());
        }
    }

    public bool JumpChargeEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        if (!isDead)
        {
            SoundManager.PlaySE("EnemyJump");
            StartCoroutine(Jumping());
        }
        return true;
    }


    public bool attackEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        if (!isDead)
        {
            StartCoroutine(waitAttackAnime());
        }
        return true;
    }

    public bool chargeEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        if (!isDead)
        {
            ChangeAnime("attack", 0, false);
            StartCoroutine(waitAttackAnime());
        }
        return true;
    }

    IEnumerator waitAttackAnime()
    {
        yield return new WaitForSeconds(waitATtackTime);
        if (drawView == null)
        {
            // Found once by name and cached for later attacks.
            drawView = GameObject.Find("BGView").GetComponent<Script_SpriteStudio_ManagerDraw>();
        }
        attackObject.InstanceManagerDraw = drawView;
        attackObject.gameObject.transform.gameObject.SetActive(true);
        attackObject.FunctionPlayEnd = attackAnimationEnd;
        attackObject.transform.position = spawnPosition.position;

        // Aims half a unit below the player's position.
        Vector3 dir = playerObj.transform.position - attackObject.transform.position - new Vector3(0, 0.5f, 0);

        // 57.29578 converts radians to degrees, and offset is added on top. Example: dir (-3, 0)
        // gives 180 + 135 = 315 degrees.
        float angle = Mathf.Atan2(dir.y, dir.x) * 57.29578f + offset;
        // A Slerp with t = 1 returns the target rotation, so this simply sets it.
        attackObject.transform.rotation =
            Quaternion.Slerp(attackObject.transform.rotation,
                Quaternion.AngleAxis(angle, Vector3.forward), 1);

        SoundManager.PlaySE("EnemyAttack013_2");
        attackObject.AnimationPlay(attackObject.IndexGetAnimation("Snack_Short"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
    }

    public bool attackAnimationEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        attackObject.gameObject.transform.gameObject.SetActive(false);
        ChangeAnime("moving", -1, false);
        canJump = true;
        isAttacking = false;
        return true;
    }

    /// <summary>
    /// 攻撃を受けたらそのまま動きが止まって攻撃してくる方向を向いてダメージアニメーションに入る
    /// 
    /// </summary>
    public void DamageDelegate()
    {

        // Horizontal motion stops on every hit, including one during an existing damage freeze.
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);

        if (isDamaged)
        {
            return;
        }
        isDamaged = true;
        ChangeAnime("damage", 1, true);
        ssPartsRoot.FunctionPlayEnd = null;
        // The freeze ends by this timer rather than by the damage clip's end, because the play-end
        // hook is cleared.
        StartCoroutine(damageEnd(1.5f));

    }
    IEnumerator damageEnd(float time)
    {
        yield return new WaitForSeconds(time);
        ssPartsRoot.FunctionPlayEnd = null;
        isDamaged = false;
        // Clearing isAttacking here lets a hit cancel an attack in progress.
        isAttacking = false;
        ChangeAnime("wait", -1, false);
    }
    public bool DamageEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        ssPartsRoot.FunctionPlayEnd = null;
        isDamaged = false;
        ChangeAnime("wait", -1, false);
        return true;
    }

}
