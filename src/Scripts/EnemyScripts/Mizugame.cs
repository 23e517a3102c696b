/*
 * Jumping enemy that never moves sideways: FixedUpdate zeroes the x velocity and MoveHorizonal
 * does nothing. StatusUpdate watches the base isJumping flag. When a jump starts it sets
 * isAttacking; when the jump has ended with the flag set, it clears the flag and fires one water
 * projectile upward, so each jump yields one shot. UpdateJumpAnimation picks the first or second
 * animation set from the current HP.
 */
using UnityEngine;

/// <summary>
/// 水がめ
/// </summary>
public class Mizugame : JumpingEnemy
{
    public SsAnimation chargeFirstAnimation;
    public SsAnimation chargeSecondAnimation;
    public SsAnimation damageFirstAnimation;
    public SsAnimation damageSecondAnimation;
    public SsAnimation jumpFirstAnimation;
    public SsAnimation jumpSecondAnimation;
    public SsAnimation standFirstAnimation;
    public SsAnimation standSecondAnimation;
    public GameObject weaponObject;
    /// <summary>
    /// Offset added to the enemy's position to place spawned water.
    /// </summary>
    public Vector3 spawnPosition;

    #region jump関係
    /// <summary>
    /// 攻撃フラグ
    /// </summary>
    private bool isAttacking;
    /// <summary>
    /// 座標計算用
    /// </summary>
    private Vector2 calVec;
    /// <summary>
    /// 攻撃強弱判定用
    /// </summary>
    private int checkJumpStatusHP = -1;
    #endregion

    protected override void Start()
    {
        base.Start();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // 水平方向の速度を0にする
        calVec = Vector2.zero;
        calVec.y = GetComponent<Rigidbody2D>().velocity.y;
        transform.GetComponent<Rigidbody2D>().velocity = calVec;
    }

    /// <summary>
    /// ステータスごとの処理
    /// </summary>
    /// <returns></returns>
    protected override bool StatusUpdate()
    {
        bool status = base.StatusUpdate();

        // コルーチンの停止を起こすため真っ先に実行しているのではジャンプ男の処理への返り値が必要
        if (!status)
        {
            // Stops coroutines whenever the base update reports false.
            StopAllCoroutines();
            return false;
        }
        // ジャンプ中？
        if (!isAttacking && isJumping)
        {
            AttackCharging();
            return true;
        }
        // ジャンプ男の攻撃
        else if (isAttacking && !isJumping)
        {
            // Cleared before firing so the next update does not fire again.
            isAttacking = false;
            WaterAttack();
            return true;
        }
        return true;
    }

    /// <summary>
    /// 水平移動を禁止
    /// </summary>
    protected override void MoveHorizonal()
    {
    }

    /// <summary>
    /// 攻撃し始める瞬間
    /// </summary>
    private void JumpingAttack()
    {
        isAttacking = true;
    }

    /// <summary>
    /// Virtual so subclasses can change what happens at jump start.
    /// </summary>
    protected virtual void AttackCharging()
    {
        JumpingAttack();
    }

    /// <summary>
    /// ジャンプアニメ
    /// </summary>
    private void UpdateJumpAnimation()
    {
        if (isDead == false)
        {
            // checkJumpStatusHP starts at -1, so the first call picks a set; after that the sets
            // change only when HP changes.
            if (HP != this.checkJumpStatusHP)
            {
                // e.g. HP 3 uses the first set, while HP 1 or less uses the second.
                if (HP <= 1)
                {
                    this.jumpCharge_anime = this.chargeSecondAnimation;
                    this.jump_anime = this.jumpSecondAnimation;
                    this.wait_anime = this.standSecondAnimation;
                }
                else
                {
                    this.jumpCharge_anime = this.chargeFirstAnimation;
                    this.jump_anime = this.jumpFirstAnimation;
                    this.wait_anime = this.standFirstAnimation;
                }
                this.checkJumpStatusHP = HP;
            }
        }
        else
        {
        }
    }

    // 水を噴射
    private void WaterAttack()
    {
        GameObject weapon;
        Vector3 calcSpawnPosition = transform.position + spawnPosition;
        weapon = Instantiate (weaponObject, calcSpawnPosition, Quaternion.identity);
        // Vector2.up is one unit per second straight up.
        weapon.GetComponent<Rigidbody2D>().velocity = Vector2.up;

        SoundManager.PlaySE("EnemyAttack012", 0f);
    }

}
