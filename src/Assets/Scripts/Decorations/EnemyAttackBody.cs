/*
 * A collision sensor that hands the touched object to BrokenDelegate during play, which
 * EnemyAttackBase sets to its Broken method.
 */
using UnityEngine;

public class EnemyAttackBody : MonoBehaviour
{
    // 接触相手のオブジェクトを参照渡し
    public Utilities.Nintsuku.GameObjectDelegate BrokenDelegate;

    /// <summary>
    /// When set, walls and special blocks do not report a hit.
    /// </summary>
    public bool isBlockThrough;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.IsPlaying())
        {
            switch (col.tag)
            {
                case "Wall":
                case "SpecialBlock":
                    if (!isBlockThrough && BrokenDelegate != null)
                    {
                        BrokenDelegate(col.gameObject);
                    }
                    break;

                // Player bodies and attacks report a hit whatever isBlockThrough is.
                case "PlayerBody":
                case "PlayerAttack":
                    if (BrokenDelegate != null)
                    {
                        BrokenDelegate(col.gameObject);
                    }
                    break;
            }
        }
    }
}
