/*
 * An electric stick whose child circles this object's position at rotateSpeed degrees per second.
 * The direction is re-read each update, so changes to isRotateRightDirection take effect at once.
 * While the player is within nearDistance, a coroutine repeats an ambient electric sound every
 * three seconds. A player body entering the trigger takes damage and triggers a sound.
 */
using UnityEngine;
using System.Collections;

public class ZzztStick : GimmickBase 
{
	public	GameObject rotateObject;

	public		float rotateSpeed = 10.0f;
	public		bool isRotateRightDirection = true;

	int			direction;
	bool		isNear;
	bool		nowPlayingSound = false;
	bool		isEditMode;
	float		nearDistance = 5.0f;

	protected override void Awake()
	{
		base.Awake();

		// 遠くからでも有効
		isLongAwakeDistance = true;
	}

	protected override void Start()
	{
		base.Start();

		isEditMode = Application.loadedLevelName.Contains("Editor");

		direction = isRotateRightDirection ? -1 : 1;
	}

	protected override void StatusUpdate()
	{
		base.StatusUpdate();

		direction = isRotateRightDirection ? -1 : 1;

		rotateObject.transform.RotateAround(transform.position, Vector3.forward, Time.deltaTime * rotateSpeed * direction);

		if (!isNear)
		{
			if (Vector2.Distance(playerObject.transform.position, transform.position) <= nearDistance)
			{
				isNear = true;

				// nowPlayingSound stays true during each wait. Re-entering range during a wait
				// therefore does not start a second loop; the running loop continues instead.
				if (!nowPlayingSound)
				{
					StartCoroutine(ElectricitySE());
				}
			}
		}
		else
		{
			if (Vector2.Distance(playerObject.transform.position, transform.position) > nearDistance)
			{
				isNear = false;
			}
		}
	}

	private IEnumerator ElectricitySE()
	{
		// isNear is checked only after each three-second wait. After the player leaves range, the
		// coroutine ends when the current wait is over.
		while (isNear)
		{
			nowPlayingSound = true;

			SoundManager.PlaySE("se_electric_amb");

			yield return new WaitForSeconds(3.0f);

			nowPlayingSound = false;
		}

		nowPlayingSound = false;
	}

	protected override void RedirectedOnTriggerEnter2D(Collider2D collider)
	{
		if (!GameManager.IsPlaying())
			return;

		base.RedirectedOnTriggerEnter2D(collider);

		if (collider.tag == "PlayerBody" && !playerControl.isDied)
		{
			playerControl.TakeDamage ();

			SoundManager.PlaySE ("se_electric");
		}
	}

	protected override void RedirectedOnTriggerStay2D(Collider2D collider)
	{
		if (!GameManager.IsPlaying())
			return;
		
		base.RedirectedOnTriggerStay2D(collider);
	}

	protected override void RedirectedOnTriggerExit2D(Collider2D collider)
	{
		if (!GameManager.IsPlaying())
			return;
		
		base.RedirectedOnTriggerExit2D(collider);
	}
}
