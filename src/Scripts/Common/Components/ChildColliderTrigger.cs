/*
 * While the game is playing, relays this object's trigger enter, stay and exit events to parent.
 * It uses SendMessage with the Redirected* names declared in ChildColliderFireBase.
 */
using UnityEngine;

public class ChildColliderTrigger: MonoBehaviour {
    public GameObject parent;

    void OnTriggerEnter2D(Collider2D collider){
		if (GameManager.IsPlaying ()) {
			// SendMessage with its default options expects a receiver. Unity logs an error if
			// parent has no method of this name.
			parent.SendMessage("RedirectedOnTriggerEnter2D", collider);
		}
    }

    void OnTriggerStay2D(Collider2D collider){
		if (GameManager.IsPlaying ()) {
			parent.SendMessage("RedirectedOnTriggerStay2D", collider);
		}
    }

    void OnTriggerExit2D(Collider2D collider){
		if (GameManager.IsPlaying ()) {
			parent.SendMessage("RedirectedOnTriggerExit2D", collider);
		}
    }
}
