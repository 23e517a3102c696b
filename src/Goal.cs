/*
 * When the player's body enters, the goal bar goes, the stage goal is signalled, and the goal
 * block goes 1.2 seconds later.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
    public GameObject goalBar;
    public GameObject goalBlock;

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.CompareTag("PlayerBody")) {
            Destroy(goalBar);
            Invoke("RemoveBlock", 1.2f);
            GameManager.StageGoal();
        }
    }

    void RemoveBlock() {
        Destroy(goalBlock);
    }
}
