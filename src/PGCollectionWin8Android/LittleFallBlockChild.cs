/*
 * A trigger for a falling block that passes only PlayerFoot or PlayerBody contacts to the base
 * handlers. Its enter and exit overrides call the on and off delegates directly while playing, so
 * a body contact counts there too. Stay still goes through the base foot check.
 */
using UnityEngine;

public class LittleFallBlockChild : SpecialBlockTriger
{
    GameObject playerObject;

	void Start () {
		isTrigerFoot = true;
	}
	
	protected override void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "PlayerFoot" || col.tag == "PlayerBody") {
			base.OnTriggerEnter2D(col);
		}
		
	}
	
	protected override void OnTriggerStay2D(Collider2D col)
	{
		if (col.tag == "PlayerFoot" || col.tag == "PlayerBody") {
			base.OnTriggerStay2D(col);
		}
	}
	
	protected override void OnTriggerExit2D(Collider2D col)
	{	
		if (col.tag == "PlayerFoot" || col.tag == "PlayerBody") {
			base.OnTriggerExit2D(col);
		}
	}
	
	protected override void TrigerOn(Collider2D col)
	{
		if (!GameManager.IsPlaying()) 
			return;

		// Called without a null check, so the owning block must have assigned this delegate.
		trigerOnDelegate();
	}
	
	protected override void TrigerOff(Collider2D col)
	{
		if (!GameManager.IsPlaying()) 
			return;

		trigerOffDelegate();
	}
}
