/*
 * Short-lived enemy flame that removes itself 1.5 seconds after Start; a shuriken that breaks it
 * is destroyed too, with an explosion sound.
 */
using UnityEngine;

public class Flame : EnemyAttackBase {
    bool isChecked;

    protected override void Start() {
        base.Start();
        Destroy(gameObject, 1.5f);
    }
    void Update() {
        if (!isChecked) {
            isChecked = true;
            if (GetComponent<Rigidbody2D>().velocity.x < 0) {
                // A 180-degree yaw mirrors the flame to face leftward travel; this is checked
                // once, on the first Update.
                transform.Rotate(Vector3.up, 180);
            }
        }
    }
    protected override void Broken(GameObject collisionObject) {
        base.Broken(collisionObject);
        if (collisionObject.GetComponent<Shuriken>() != null) {
            Destroy(collisionObject);
            SoundManager.PlaySE("se_bakuhatsu", 1f, 0f, false);
        }
    }
}
