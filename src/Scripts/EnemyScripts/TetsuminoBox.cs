/*
 * Trigger on the box that acts only while the game is playing and the box is not yet marked dead.
 * Player body or foot contact damages the linked Tetsumino and bounces the player with
 * Jumping(JumpPattern.Enemy, 5f). A PlayerAttack also damages it and is then destroyed.
 */
using UnityEngine;

/// <summary>
/// 鉄の目の箱
/// </summary>
public class TetsuminoBox : MonoBehaviour
{
    private bool isDead = false;

    /// <summary>
    /// 鉄の目のオブジェクト
    /// </summary>
    public GameObject TetsuminoObject;

    public GameObject playerObj;

    private void Start()
    {
        playerObj = GameObject.FindWithTag("Player");
    }


    void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.IsPlaying() && isDead == false)
        {
            switch (col.tag)
            {
                case "PlayerFoot":
                case "PlayerBody":
                    Damage();
                    if (playerObj != null)
                        playerObj.GetComponent<PlayerControl>().Jumping(JumpPattern.Enemy, 5f);
                    break;
                case "PlayerAttack":
                    Damage();
                    // Destroying the attack object keeps one projectile from hitting twice.
                    Destroy(col.gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// ダメージを与えた時
    /// </summary>
    private void Damage()
    {
        if (TetsuminoObject != null)
        {
            Tetsumino tetsumino = TetsuminoObject.GetComponent<Tetsumino>();

            if (tetsumino != null)
            {
                tetsumino.Damage();
                // Copies the Tetsumino's dead state so the box ignores later hits.
                isDead = tetsumino.IsDead();
            }
        }
    }
}
