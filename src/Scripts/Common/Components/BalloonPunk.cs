/*
 * Pops the linked BalloonTub when a "PlayerAttack" collider enters during play, then destroys this
 * object.
 */
using UnityEngine;

public class BalloonPunk : MonoBehaviour {
	public BalloonTub balloon;
	void OnTriggerEnter2D(Collider2D col){
		if (GameManager.IsPlaying ()) {
			switch (col.tag) {
			case "PlayerAttack":
				balloon.FirePunk ();
				Destroy (gameObject);
				break;
			default:
				break;
			}
		}
	}
}
