/*
 * A short-lived explosion that lasts one second and cycles its sprites every 0.15 seconds. After
 * half a second it turns its collider off, so only the early part of the blast can hit anything.
 * While the collider is on, a special block it touches has its BreakableBlock opened, and an enemy
 * body with an ExplosionEnemy is made to chain-explode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyExplosion : MonoBehaviour
{
    public Sprite[] sprites;
    public SpriteRenderer spr;

    private float ExplosionAnimationTime = 1.0f;
    private float DamageTime = 0.5f;

    private void Start()
    {
        // Destroying the object after ExplosionAnimationTime also stops both coroutines.
        Destroy(gameObject, ExplosionAnimationTime);

        // Started by name, so the coroutine is looked up from this string.
        StartCoroutine("DamageColliderDisable");
        StartCoroutine(ChangeSprite());
    }

    private IEnumerator ChangeSprite()
    {
        int current = 0;
        while (true)
        {
            spr.sprite = sprites[current];
            // Wraps back to the first sprite; with 4 sprites the indices run 0, 1, 2, 3, 0.
            current = ++current % sprites.Length;
            yield return new WaitForSeconds(0.15f);
        }
    }

    private IEnumerator DamageColliderDisable()
    {
        yield return new WaitForSeconds(DamageTime);

        // A missing Collider2D is allowed; the explosion then keeps no collider to disable.
        Collider2D collider = gameObject.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    #region Trigger
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.IsPlaying())
        {
            OnTrigger(col);
        }
    }

    private void OnTrigger(Collider2D col)
    {
        switch (col.tag)
        {
            case "SpecialBlock":
                BreakableBlock breakable = col.GetComponent<BreakableBlock>();

                if (breakable != null)
                {
                    breakable.Open();
                }
                break;

            case "EnemyBody":
                // GetComponentInParent checks the collider's own object first, then its parents.
                ExplosionEnemy explosion = col.GetComponentInParent<ExplosionEnemy>();

                if (explosion != null)
                {
                    explosion.ChainExplosion();
                }
                break;
        }
    }
    #endregion Trigger
}
