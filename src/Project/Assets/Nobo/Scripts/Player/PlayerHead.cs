/*
 * Handles the head side of the player. Touching a living Enemy or EnemyBoss, a Damage object, an
 * enemy or gimmick attack, or a living ghost body hurts the player, while a NoDamageAttack trigger
 * only pushes the player sideways. Both handlers run on every physics step the contact lasts, and
 * only while GameManager.IsPlaying() is true.
 */
using UnityEngine;

/// <summary>
/// 頭側
/// </summary>
public class PlayerHead : PlayerPartsBase
{

    /// <summary>
    /// コリジョン居続け
    /// </summary>
    /// <param name="col">衝突判定対象</param>
    void OnCollisionStay2D(Collision2D col)
    {
        if (GameManager.IsPlaying())
        {
            switch (col.gameObject.tag)
            {
                case "Enemy":
                case "EnemyBoss":
                    // EnemyBase is read from the colliding object itself, not from its parents, so
                    // an Enemy-tagged object without one throws here.
                    if (!col.gameObject.GetComponent<EnemyBase>().IsDead())
                    {
                        playerControl.TakeDamage();
                    }
                    break;
                case "Damage":
                    playerControl.TakeDamage();
                    break;
            }
        }
        
    }

    /// <summary>
    /// トリガー居続け
    /// </summary>
    /// <param name="col">衝突判定対象</param>
    void OnTriggerStay2D(Collider2D col)
    {
        if (GameManager.IsPlaying())
        {
            switch (col.tag){
                
                // 攻撃オブジェクト
                case "GimmickAttack":
                case "EnemyAttack":
                    var shell = col.gameObject.GetComponent<Shell>();
                    // Unlike the foot, the head cannot stomp a shell. A live shell is told
                    // PlayerDamage and the player still takes damage, and a dead shell or an
                    // attack without a Shell hurts the player too.
                    if ((bool)shell)
                    {
                        if (shell.isDead == false)
                        {
                            shell.PlayerDamage();
                            // プレイヤー側の処理
                            playerControl.TakeDamage();
                        }else{
                            playerControl.TakeDamage();
                        }
                    }
                    else
                    {
                        // 攻撃可能な敵以外の攻撃オブジェクト
                        playerControl.TakeDamage();
                    }
                    break;
                    
                case "GhostBody":
                    // The ghost's EnemyBase is looked up through the parents, since the GhostBody
                    // collider can be a child object.
                    if (col.transform.GetComponentInParent<EnemyBase>().IsDead() == false)
                    {
                        playerControl.TakeDamage();
                    }
                    break;
                    
                case "Damage":
                    playerControl.TakeDamage();
                    break;
                    
                case "NoDamageAttack":
                    NoDamageAttack attack = col.gameObject.GetComponentInParent<NoDamageAttack>();
                    if (attack != null)
                    {
                        Vector2 velo = Vector2.zero;
                        // Velocity is zeroed first, so the push replaces current motion instead of
                        // adding to it. With pressPower 200 and Direction() returning -1, the
                        // force is (-200, 0), applied on every step the overlap lasts.
                        playerControl.GetComponent<Rigidbody2D>().velocity = velo;
                        velo.x = attack.pressPower * attack.Direction();
                        playerControl.GetComponent<Rigidbody2D>().AddForce(velo);
                    }
                    break;
            }
        }
    }
}
