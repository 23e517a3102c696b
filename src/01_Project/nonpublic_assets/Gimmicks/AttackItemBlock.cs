/*
 * Opening the block plays the base opening and an item-open effect, then launches one object from
 * one unit above the block. For a Shuriken or Dummy tag whose drop coin is already taken it spawns
 * the part cached under "14" and marks isEnemy. The first time the matching play item state is
 * set, it spawns a coin box and records that coin as taken. In every other case it spawns
 * itemPrefab.
 */
using UnityEngine;

public class AttackItemBlock : QuestionBlock
{
    public bool isEnemy = false;
    public ItemTag itemTag;

    private Vector2 jumpSpringVelocity = new Vector2 (0f, 6f);
    private Vector2 jumpEnemySpringVelocity = new Vector2 (0f, 10f);

    protected override void Opening ()
    {
        // Box の上のStarエフェクト
        base.Opening();

        var effect = GameManager.Effect.ItemOpen;
        Instantiate (effect, transform.position, Quaternion.identity);

        Vector3 effectPos = new Vector3 (transform.position.x, transform.position.y + 1f, transform.position.z);
        GameObject Item;

        // ワニ、忍者が出現するかどうか
        if ((itemTag == ItemTag.Shuriken && GameManager.IsAlreadyGotDropCoinAtShuriken)
            || (itemTag == ItemTag.Dummy && GameManager.IsAlreadyGotDropCoinAtDummy)) {
            // isEnemy is never cleared here, so once set it also selects the faster launch on any
            // later opening.
            isEnemy = true;
            Item = Instantiate (PartsManager.FindPartsFromCache ("14").prefab, effectPos, Quaternion.Euler (Vector3.zero));
        } else if (itemTag == ItemTag.Shuriken || itemTag == ItemTag.Dummy) {
            if (itemTag == ItemTag.Shuriken && GameManager.PlayItemState1 != PlayItem.State.UnSet) {
                Item = Instantiate (SingletonMonoBehaviour<GameManager>.Instance.CoinBoxPrefab, effectPos, Quaternion.Euler (Vector3.zero));
                // Setting this flag makes the next Shuriken-tag opening take the first branch and
                // spawn the "14" part instead of another coin box.
                GameManager.IsAlreadyGotDropCoinAtShuriken = true;
            } else if (itemTag == ItemTag.Dummy && GameManager.PlayItemState3 != PlayItem.State.UnSet) {
                Item = Instantiate (SingletonMonoBehaviour<GameManager>.Instance.CoinBoxPrefab, effectPos, Quaternion.Euler (Vector3.zero));
                GameManager.IsAlreadyGotDropCoinAtDummy = true;
            } else {
                Item = Instantiate (itemPrefab, effectPos, Quaternion.Euler (Vector3.zero));
            }
        } else {
            Item = Instantiate (itemPrefab, effectPos, Quaternion.Euler (Vector3.zero));
        }

        // Every spawned prefab needs a Rigidbody2D; enemies are launched at 10 units per second
        // upward and everything else at 6.
        if (isEnemy) {
            Item.GetComponent<Rigidbody2D> ().velocity = jumpEnemySpringVelocity;
        } else {
            Item.GetComponent<Rigidbody2D> ().velocity = jumpSpringVelocity;
        }
    }

}
