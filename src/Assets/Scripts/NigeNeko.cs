/*
 * Deletes itself five seconds after it starts. During play it also deletes itself on entering any
 * trigger that is not tagged as a player part.
 */
using UnityEngine;

public class NigeNeko : MonoBehaviour {

  private Vector2 velocity;

  // Use this for initialization
  void Start () {

    velocity = GetComponent<Rigidbody2D>().velocity;
    Destroy(gameObject, 5f);
  }

  void StatusUpdate () {

    if (GetComponent<Rigidbody2D>().velocity.x == 0f)
      Destroy(gameObject);
  }

  void OnTriggerEnter2D(Collider2D col) {

    if (GameManager.IsPlaying()) {
      // Player tags fall through to break, so the player's own parts never destroy it.
      switch (col.tag) {
        case "PlayerBody":
        case "PlayerHead":
        case "PlayerFoot":
        case "PlayerAttack":
        break;
        default:
        Destroy(gameObject);
        break;
      }
    }
  }
}
