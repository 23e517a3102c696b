/*
 * A spring block that bounces the player sideways. On contact, AddForce makes the player jump with
 * a pattern chosen by which side the player is on. It then squeezes the block's x scale frame by
 * frame while isHit is set. Once the squeeze ends, StatusUpdate grows the block back to full width
 * and restores its stored start scale and position. Start must run first so those start values
 * exist.
 */
using System.Collections;
using UnityEngine;

public class JumpBlockX : GimmickBase
{
	/// <summary>
	/// 1 while squeezing or at rest, 2 once a squeeze has bottomed out; AddForce reads it each
	/// frame to pick the phase.
	/// </summary>
	public int jumpStatus = 1;
	private Vector3 initScale;
	private Vector3 initPosition;
	public bool isHit = false;

	/// <summary>
	/// Change per frame in x scale and x position, used both to squeeze the block and to restore
	/// it.
	/// </summary>
	public float springPower = 0.03f;
	public float AddPower = 5.0f;

	public Script_SpriteStudio_Root ssPartsRoot;
	
	public float offset = -0.7f;
	
	protected override void Start()
	{
		base.Start();
		initScale = transform.localScale;
		initPosition = transform.localPosition;
	}
	
	protected override void StatusUpdate()
	{	
		base.StatusUpdate();
		Vector3 theScale = transform.localScale;
		Vector3 position = transform.localPosition;
		
		// Regrows only while no hit is in progress; reaching 1 reapplies the start values, so the
		// block ends exactly at its start scale and place.
		if (theScale.x < 1.0f && !isHit) {
			theScale.x += springPower;
			position.x += springPower;
			jumpStatus = 1;

			if (theScale.x >= 1.0f) {
				theScale    = initScale;
				position    = initPosition;
			}
		}
		
		
		transform.localPosition = position;
		transform.localScale  = theScale;
	}

	void OnTriggerExit2D (Collider2D col) {
		if ( GameManager.IsPlaying() ) {
			if (col.tag.Contains("Player")) {
				if (!col.tag.Contains("foot")) {
				}
			}
		}
	}

	IEnumerator AddForce ()
	{
		// The player counts as on the right when its x is greater than the block's; power takes
		// that side's sign, so the position shift mirrors for a player on the left.
		bool isRight = (this.transform.position.x < playerControl.transform.position.x);

		float power = springPower * (isRight ? -1.0f : 1.0f);

		// Set before the loop so StatusUpdate stops regrowing and OnTriggerStay2D does not start a
		// second coroutine.
		isHit = true;

		if (isRight) {
			playerControl.Jumping(JumpPattern.JumpBlockXRight, AddPower);
		} else {
			playerControl.Jumping(JumpPattern.JumpBlockX, AddPower);
		}

		while (isHit) {
			Vector3 theScale = transform.localScale;
			Vector3 position = transform.localPosition;
			// Grows the block while jumpStatus is 2 and isHit is still set; past 0.9 it snaps to
			// the start scale and position.
			if (jumpStatus == 2) {
				theScale.x += springPower;
				position.x -= power;
				if (theScale.x > 0.9f) {
					if (isHit) {
						jumpStatus = 1;
					}
					theScale = initScale;
					position = initPosition;
				}
			} else if (jumpStatus == 1 && isHit) {			
				// From scale 1 with springPower 0.03, fourteen frames give 0.58, below 0.6;
				// clearing isHit then ends the loop after this frame and leaves regrowth to
				// StatusUpdate.
				theScale.x -= springPower;
				position.x += power;
				if (theScale.x < 0.6f) {
					isHit = false;
					jumpStatus = 2;
					// 再生
					SoundManager.PlaySE("Gimmick049");
				}
			}
			transform.localPosition = position;
			transform.localScale   = theScale; 
			yield return 0;
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (!GameManager.IsPlaying() || IsOutSideScreen)
			return;
			
		if (col.gameObject.tag.Contains("Player")){
			// Returns when foot y minus offset is above the block's y; with offset -0.7 only a
			// foot more than 0.7 below the block's y starts the spring.
			if (playerControl.playerFoot.transform.position.y - offset > transform.position.y) {
				return;
			}
			StartCoroutine(AddForce());
		}
	}
	
	void OnTriggerStay2D(Collider2D col)	
	{
		if (!GameManager.IsPlaying() || IsOutSideScreen)
			return;

		// The !isHit check allows one squeeze at a time while the player stays inside the trigger.
		if (col.tag.Contains("Player") && !isHit) {
			StartCoroutine(AddForce());
		}

	}
}
