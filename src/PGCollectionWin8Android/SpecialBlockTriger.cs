/*
 * Turns Unity's 2D trigger callbacks into calls on three delegates while the game is playing.
 * Subclasses choose what counts by setting isTrigerHead, isTrigerFoot or both. A PlayerHead
 * contact fires on enter only when its parent body is not moving down.
 */
using UnityEngine;

using Utilities;

public class SpecialBlockTriger : MonoBehaviour
{
	protected bool isTrigerHead = false;
	protected bool isTrigerFoot = false;

	public Jallerio.VoidDelegate trigerOnDelegate;
	public Jallerio.VoidDelegate trigerStayDelegate;
	public Jallerio.VoidDelegate trigerOffDelegate;
	
	protected virtual void OnTriggerStay2D(Collider2D col)
	{
		TrigerStay(col);
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D col)
	{
		TrigerOn(col);
	}
	
	protected virtual void OnTriggerExit2D(Collider2D col)
	{	
		TrigerOff(col);
	}
	
	protected virtual void TrigerOn(Collider2D col)
	{
		if (GameManager.IsPlaying()) {
			if (isTrigerHead && col.tag == "PlayerHead") {
				// velocity.y >= 0 means rising or still, so a head contact while falling is
				// ignored; the head's parent needs a Rigidbody2D.
				if (col.transform.parent.GetComponent<Rigidbody2D>().velocity.y >= 0 && trigerOnDelegate != null) {
					trigerOnDelegate();
				}
			}
			// The checks are independent, but a collider has one tag, so at most one call happens
			// per event.
			if (isTrigerFoot && col.tag == "PlayerFoot" && trigerOnDelegate != null) {
				trigerOnDelegate();
			}
		}
	}

	protected virtual void TrigerStay(Collider2D col)
	{
		if (GameManager.IsPlaying()) {
			if (isTrigerHead && col.tag == "PlayerHead" && trigerStayDelegate != null) {
				trigerStayDelegate();
			}
			if (isTrigerFoot && col.tag == "PlayerFoot" && trigerStayDelegate != null) {
				trigerStayDelegate();
			}
		}
	}

	protected virtual void TrigerOff(Collider2D col)
	{
		if (GameManager.IsPlaying()) {
			if (isTrigerHead && col.tag == "PlayerHead" && trigerOffDelegate != null) {
				trigerOffDelegate();
			}
			if (isTrigerFoot && col.tag == "PlayerFoot" && trigerOffDelegate != null) {
				trigerOffDelegate();
			}
		}
	}
}
