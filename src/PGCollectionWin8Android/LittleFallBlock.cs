/*
 * A block that sinks while the player stands on it. Its trigger child routes contacts to OnAction,
 * StayAction and OffAction. OnAction arms a countdown and parents the player to the block.
 * StatusUpdate counts frames while armed and starts falling once the count passes
 * DefaultFallTimeLimit. FixedStatusUpdate moves the block only in steps where StayAction has
 * flagged the player since the last move. Leaving resets all of this, and the block is destroyed
 * below y -25. If the player's parent is another Wall object that CommonLib.GetDirectionVector
 * places at zero x offset from this block, the block breaks instead.
 */
using System;
using UnityEngine;

public class LittleFallBlock : SpecialBlock
{
	int fallTimeLimit = 0;
	public GameObject BreakableBlockChild;
	public GameObject BreakableBlockChildSmall;
	public int FragmentNumbers = 2;

	const float DefaultFallForce = 0.07f;
	public int DefaultFallTimeLimit = 10;

	public SsAnimation FallAnimetion;
	public SsAnimation StandAnimation;
	bool isFalling;
	bool canFall;

	bool isBroken = false;

	int vec = 1;

	protected override void Start()
	{
		base.Start();
		// A vec of -1 makes the fall step negative in y, so the block moves down.
		vec = -1;
	}
	
	protected override void OnAction()
	{
		base.OnAction();
		canFall = true;
		if (playerObject != null) {
			if (playerObject.transform.parent != null )
			{
				if (playerObject.transform.parent.tag == "Wall" && playerObject.transform.parent != gameObject.transform)
				{
					if (CommonLib.GetDirectionVector(playerObject.transform.parent.transform.position,gameObject.transform.position).x == 0)
					{
						Broken();
					}
				}
			}
			// Broken has already destroyed this block, so the player is parented only when the
			// block survived.
			if (!isBroken) {
				playerObject.SetParent(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Set by StayAction and cleared after each fixed step that moves the block, so it moves only
	/// while the trigger keeps reporting the player.
	/// </summary>
	bool onPlayer;
	protected override void StayAction()
	{
		onPlayer = true;
	}
	
	protected override void OffAction()
	{
		if (playerObject != null) {
			playerObject.SetParent(null);
		}
		canFall = false;
		isFalling = false;
		fallTimeLimit = 0;
		ChangeAnime(StandAnimation, 0);
		onPlayer = false;
	}
	
	protected override void StatusUpdate()
	{
		base.StatusUpdate();
		if (!isFalling) {
			if (canFall) {
				fallTimeLimit++;
				ChangeAnime(FallAnimetion, 0);
			} else {
				ChangeAnime(StandAnimation, 0);
			}
			// With DefaultFallTimeLimit 10, falling starts on the eleventh StatusUpdate with
			// canFall set.
			if (fallTimeLimit > DefaultFallTimeLimit && !isFalling) {
				isFalling = true;
			}
		}
	}
	
	void FixedUpdate()
	{
		FixedStatusUpdate();
	}
	
	protected override void FixedStatusUpdate()
	{
		if (isFalling && CheckFixedUpdate() && onPlayer) {
			Vector3 pos = transform.position;
			// 0.07 downward per fixed step, since vec is -1.
			pos.y += DefaultFallForce * vec;
			transform.position = pos;
			// The player is unparented first so it is not destroyed along with the block.
			if (pos.y < -25f) {
				if (playerObject.transform.parent != null) {
					playerObject.transform.parent = null;
				}
				Destroy(gameObject);
			}
			onPlayer = false;
		}
	}
	
	protected override bool ChangeAnime(SsAnimation anime, int timesPlay)
	{
		ssSprite.ChangeAnimation(anime);
		ssSprite.Play();
		
		return true;
	}


	/// <summary>
	/// Spawns FragmentNumbers pairs of large and small fragments at the block's x and y with z 0.
	/// Each is pushed up with random force (x from -200, y from 700) and given random spin. It then
	/// frees the player, plays the break sound and destroys the block.
	/// </summary>
	void Broken() {
		isBroken = true;
		for (int i=0; i<FragmentNumbers; ++i) {
			Rigidbody2D obj = ((GameObject) Instantiate(BreakableBlockChild, new Vector3(this.transform.position.x, this.transform.position.y, 0.0f), Quaternion.identity)).GetComponent<Rigidbody2D>();
			obj.AddForce(new Vector2(UnityEngine.Random.Range(-200, 200),UnityEngine.Random.Range(700, 1100)));
			obj.AddTorque(UnityEngine.Random.Range(700, 1100));
			
			Rigidbody2D obj2 = ((GameObject) Instantiate(BreakableBlockChildSmall, new Vector3(this.transform.position.x, this.transform.position.y, 0.0f), Quaternion.identity)).GetComponent<Rigidbody2D>();
			obj2.AddForce(new Vector2(UnityEngine.Random.Range(-200, 200),UnityEngine.Random.Range(700, 1100)));
			obj2.AddTorque(UnityEngine.Random.Range(700, 1100));
		}

		if (playerObject.transform.parent != null) {
			playerObject.transform.parent = null;
		}

		SoundManager.PlaySE("se_break");
		Destroy(gameObject);
	}
}
