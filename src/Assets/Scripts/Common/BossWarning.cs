/*
 * Pauses gameplay and raises the boss-warning flag on start, then clears both and destroys itself
 * when the sprite animation finishes.
 */
using UnityEngine;

public class BossWarning : MonoBehaviour
{
    public SsSprite ssSprite;

    void Start()
    {
        GameManager.GamePlayWaiting(true);
        GameManager.SetBossWarning(true);
        ssSprite.AnimationFinished = (SsSprite sprite) =>
        {
            Destroy(gameObject);
            GameManager.GamePlayWaiting(false);
            GameManager.SetBossWarning(false);
        };
    }
}
