/*
 * While the game is playing, forwards trigger stay and exit events to the assigned ProperaTub, or
 * to the BalloonTub when no ProperaTub is set.
 */
using UnityEngine;

public class BalloonCollider : MonoBehaviour {
	public BalloonTub balloonTub;
	public ProperaTub properaTub;

	void OnTriggerStay2D(Collider2D col){
		if (GameManager.IsPlaying ()) {
			// ProperaTub wins when both are set, so balloonTub must be assigned whenever
			// properaTub is empty.
			if (properaTub != null) {
				properaTub.FireStay2D (col);
			} else {
				balloonTub.FireStay2D (col);
			}
		}
	}

	void OnTriggerExit2D(Collider2D col){
		if (GameManager.IsPlaying ()) {
			if (properaTub != null) {
				properaTub.FireExit2D (col);
			} else {
				balloonTub.FireExit2D (col);
			}
		}
	}
}
