/*
 * Handles the foot trigger of the player. Entering an enemy body or stamp collider damages a
 * living enemy when that enemy allows stamp damage, and tells PlayerControl the player stomped.
 * Entering an enemy attack either stomps a live Shell or hurts the player. While the foot stays
 * inside damage zones, the player is hurt on every physics step. Both handlers act only while
 * GameManager.IsPlaying() is true, and they log any exception instead of letting it leave the
 * physics callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 足側
/// </summary>
public class PlayerFoot : PlayerPartsBase
{
    /// <summary>
    /// トリガー開始
    /// </summary>
    /// <param name="col">衝突判定対象</param>
    void OnTriggerEnter2D(Collider2D col)
    {
        try
        {
            if (GameManager.IsPlaying())
            {
                switch (col.tag)
                {
                    //敵の足を踏みつけた場合
                    case "StampCollider":
                    //攻撃が可能な敵の攻撃を踏みつけた場合
                    case "GhostBody":
                    case "EnemyBody":
                        // The enemy root is searched from the collider up through its parents, so
                        // the collider may sit on any child of the enemy.
                        EnemyBase enemyBase = col.transform.GetComponentInParent<EnemyBase>();

                        if (enemyBase == null) {
                            enemyBase = col.transform.GetComponentInParent<EnemyBase>();
                        }

                        // A dead enemy is ignored entirely, so landing on it neither damages it
                        // nor counts as a stomp. If no EnemyBase was found, this line throws and
                        // the catch below logs it.
                        if (!enemyBase.IsDead() )
                        {
                            EnemyBody body = col.transform.gameObject.GetComponent<EnemyBody>();
                            // An EnemyBody with a DamageDelegate takes damage through that
                            // delegate instead of EnemyBase.Damage. Both routes are gated by
                            // canDamagingStamp, but FeetStomping below runs either way, so the
                            // player still gets the stomp response from a living enemy that
                            // stamping cannot hurt.
                            if (body != null && body.DamageDelegate != null)
                            {
                                // インターフェースで設定したデリゲートに値がある場合
                                // ダメージ処理ができるときのみ実行
                                if (enemyBase.canDamagingStamp)
                                {
                                    body.DamageDelegate();
                                }
                            }
                            else
                            {
                                if (enemyBase.canDamagingStamp)
                                {
                                    enemyBase.Damage();
                                }
                            }

                            // プレイヤー側の処理
                            playerControl.FeetStomping();
                        }
                        break;

                    // 攻撃オブジェクト
                    case "EnemyAttack":
                        var s = col.gameObject.GetComponent<Shell>();
                        // An attack object with a Shell can be stomped: a live shell takes the hit
                        // and the player stomps, while a dead shell does nothing. Only attack
                        // objects without a Shell hurt the player through the foot.
                        if ((bool)s)
                        {
                            if (s.isDead == false)
                            {
                                s.PlayerDamage();

                                // プレイヤー側の処理
                                playerControl.FeetStomping();
                            }
                        }
                        else
                        {
                            // 攻撃可能な敵以外の攻撃オブジェクト
                            playerControl.TakeDamage();
                        }
                        break;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// トリガー居続け
    /// </summary>
    /// <param name="col">衝突判定対象</param>
    void OnTriggerStay2D(Collider2D col)
    {
        try
        {
            if (GameManager.IsPlaying())
            {
                switch (col.tag)
                {
                    // This runs on every physics step the overlap lasts, so TakeDamage is called
                    // again and again while the foot stays on a damage tile.
                    case "Damage":
                    case "DamageFloor":
                        playerControl.TakeDamage();
                        break;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
}
