/*
 * A trigger zone that pushes overlapping objects sideways on every physics stay while the game is
 * playing. Player tags get AddForce scaled by PlayerAddForceRatio. Enemy tags are pushed only when
 * a living EnemyBase is found on the collider or its parent. Items get the plain force.
 * CheckCollision finds the Rigidbody2D and gives the force its direction.
 */
using UnityEngine;

public class ConveyorBlockChild : MonoBehaviour
{

    /// <summary>
    /// trueなら右に移動する
    /// </summary>
    public bool isRightDirection;
    public float AddForce;
    /// <summary>
    /// プレイヤーに加わる力に対しての倍率
    /// </summary>
    [Range(1f, 100f)]
    public float PlayerAddForceRatio = 1f;

    void OnTriggerStay2D (Collider2D col)
    {
        if (GameManager.IsPlaying ()) {
            switch (col.tag) {
            case "Player":
            case "PlayerBody":
            case "PlayerFoot":
                // With AddForce 10 and PlayerAddForceRatio 3, the player is pushed with 30 while
                // enemies and items get 10.
                CheckCollision (col, AddForce * PlayerAddForceRatio);
                break;
            case "Enemy":
            case "EnemyBody":
            case "EnemyFoot":
                EnemyBase obj = col.gameObject.GetComponent<EnemyBase> ();
                if (obj == null) {
                    obj = col.gameObject.GetComponentInParent<EnemyBase> ();
                }
                if (obj != null && !obj.IsDead ()) {
                    CheckCollision (col, AddForce);
                }
                break;
            case "Item":
                CheckCollision (col, AddForce);
                break;
            }
        }
    }
    private void CheckCollision(Collider2D col, float addForce)
    {
        Rigidbody2D playerRigidBody = null;
        // A collider without its own Rigidbody2D falls back to its parent's, so child colliders
        // move the whole body.
        if (col.GetComponent<Rigidbody2D>() == null)
        {
            if (col.transform.parent.GetComponent<Rigidbody2D>() != null)
            {
                playerRigidBody = col.transform.parent.GetComponent<Rigidbody2D>();
            }
        }
        else
        {
            playerRigidBody = col.GetComponent<Rigidbody2D>();
        }

        if (playerRigidBody != null) {
            // The force is positive to the right and negated for left; AddForce 10 facing left
            // gives (-10, 0).
            float playerzAddForce = addForce * (isRightDirection ? 1 : -1);
            playerRigidBody.AddForce(new Vector2(playerzAddForce, 0));
        }
    }
}
