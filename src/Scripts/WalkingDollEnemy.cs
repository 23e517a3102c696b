/*
 * Extends the walking enemy with an optional dash. When canDash is set, the player's left-of-enemy
 * flag differs from IsFacingRight, and the player is level within half a unit, it plays a charge
 * clip once and moves at three times its speed. That lasts until the flag matches IsFacingRight
 * again. DashEnd restores idle animation updates after the charge clip finishes.
 */
using UnityEngine;
using Library_SpriteStudio;

public class WalkingDollEnemy : WallkingSmallEnemy
{

    public SsAnimation dash_anime;
    public SsAnimation dashCharge_anime;
    public bool canDash;
    bool isCharge;
    bool isDash;
    public GameObject Weapon;

    protected override void Start()
    {
        base.Start();
        if (enemyGround)
        {
            enemyGround.reversalDelegate = Reversal;
        }
    }
    protected override bool StatusUpdate()
    {
        if (base.StatusUpdate())
        {

            if (canDash)
            {
                var playerTransform = playerObj.transform;
                var position = transform.position;
                var playerIsPosition = playerTransform.position.x < position.x;
                if (playerIsPosition != IsFacingRight)
                {
                    // The player must be within 0.5 units above or below.
                    if (playerTransform.position.y - 0.5f < position.y && position.y < playerTransform.position.y + 0.5f)
                    {
                        if (isCharge == false)
                        {
                            isCharge = true;
                            // Stops the idle animation driver so the charge clip plays out. isDash
                            // is set at once, so speed already triples during the charge.
                            animationUpdate = null;
                            ChangeAnime("dashCharge", 1, false);
                            isDash = true;
                            ssPartsRoot.FunctionPlayEnd = DashEnd;
                        }
                    }

                }
                else
                {
                    // Once the player is on the other side, dash and charge reset, so a later
                    // return triggers a new charge.
                    isDash = isCharge = false;
                }

            }
            return true;
        }
        if (Weapon != null && isDead)
        {
            // Hides the weapon object when StatusUpdate fails and the enemy is dead.
            Weapon.SetActive(false);
        }

        return false;
    }

    protected override void MoveHorizonal()
    {
        if (hMove)
        {
            // Uses raw localScale.x, so its size scales speed. Example: scale 1 and moveSpeed 2
            // while dashing give -6.
            rigidbody2d.velocity = new Vector2(transform.localScale.x * moveSpeed * (isDash ? 3 : 1) * -1, rigidbody2d.velocity.y);
        }
        else
        {
            rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
        }
    }

    protected override void _Animation_Idling()
    {
        if (isStarted == false)
        {
            ChangeAnime("idle", 0, false);
        }
        else if (!isDead)
        {
            // While falling with fall_anime set, the clip named "dead" is played; otherwise "dash"
            // or "walk" follows isDash.
            ChangeAnime((fall_anime != null && isFalling) ? "dead" : (isDash ? "dash" : "walk"), 0, false);
        }
    }

    public bool DashEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        animationUpdate = _Animation_Idling;
        ssPartsRoot.FunctionPlayEnd = null;
        return true;
    }
}
