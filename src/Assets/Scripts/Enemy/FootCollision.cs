/*
 * Stomp trigger on a child of an enemy. When the PlayerControl's foot collider enters it during
 * play, the player's FeetStomping runs and the parent enemy object is destroyed.
 */
using UnityEngine;

/// <summary>
/// 踏みつけされた時に敵が反応する
/// </summary>
public class FootCollision : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        try
        {
            if (GameManager.IsPlaying())
            {
                // If no PlayerControl exists, the member access below throws and the catch logs
                // the exception.
                var s = FindObjectOfType<PlayerControl>();
                if (col.gameObject == s.playerBody.footCollider.gameObject)
                {
                    s.FeetStomping();
                    Destroy(transform.parent.gameObject);
                }
            }
        }
        catch (System.Exception er)
        {
            Debug.LogError(er.ToString());
        }

    }
}
