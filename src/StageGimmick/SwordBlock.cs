/*
 * A blade block driven by timers in a cycle. The static timer fires into the alert state. The
 * alert timer fires into the rotate state, which plays a sound and starts the rotate timer. During
 * rotation the object turns rotateNumber degrees over rotateTime, then its angle snaps to an exact
 * step. In the rotate state the wait timer is also ticked, and when it fires the block returns to
 * static.
 */
using UnityEngine;
using static CommonLib;

public class SwordBlock : GimmickBase 
{
	public SsAnimation staticAnimation;
	public SsAnimation alertAnimation;
	public SsAnimation bladeAnimation;

	public GameObject rotationObject;

	public float staticTime = 2.0f;
	public float alertTime = 1.0f;
	public float rotateTime = 0.5f;
	public float waitTime = 1.0f;

	public float rotateNumber = 90;
	public float startNumber = 180;
	public bool isRotateRight = true;

	Status status = Status.Static;

	CommonLib.Timer staticTimer;
	CommonLib.Timer alertTimer;
	CommonLib.Timer rotateTimer;
	CommonLib.Timer waitTimer;

	int rotateDirection;
	float rotateFixDiff;

	protected override void Awake()
	{
		base.Awake();

		isLongAwakeDistance = true;
	}

	protected override void Start()
	{
		base.Start();

		staticTimer = new CommonLib.Timer();
		alertTimer = new CommonLib.Timer();
		rotateTimer = new CommonLib.Timer();
		waitTimer = new CommonLib.Timer();

		// Right maps to a negative z rotation, which Unity shows as clockwise.
		rotateDirection = isRotateRight ? -1 : 1;

		staticTimer.waitingTime = staticTime;
		alertTimer.waitingTime = alertTime;
		rotateTimer.waitingTime = rotateTime;
		waitTimer.waitingTime = waitTime;

		staticTimer.FireDelegate += ChangeAlert;
		alertTimer.FireDelegate += ChangeRotate;
		waitTimer.FireDelegate += ChangeStatic;
		
		rotationObject.transform.eulerAngles = new Vector3 (0, 0, startNumber);

		rotateFixDiff = rotationObject.transform.eulerAngles.z;
	}

	protected override void StatusUpdate()
	{
		base.StatusUpdate();

		switch(status)
		{
		case Status.Static:
			staticTimer.Update();
			break;
		case Status.Alert:
			alertTimer.Update();
			break;
		case Status.Rotate:
			waitTimer.Update();

			if (rotateTimer.Enable && !rotateTimer.Update())
			{
				// This is degrees per second. For example, 90 degrees over 0.5 seconds turns 180
				// degrees per second.
				float degree = rotateNumber / rotateTime;

				rotationObject.transform.Rotate(Vector3.forward * degree * Time.deltaTime * rotateDirection);
			}
			else if (rotateTimer.Enable)
			{
				// Frame-by-frame turning can overshoot or fall short, so the stored angle is
				// advanced by exactly one step and applied. Starting from 180 and turning right by
				// 90 gives 90 before ModifyAngle.
				rotateFixDiff += rotateNumber * rotateDirection;
				
				rotateFixDiff = CommonLib.ModifyAngle(rotateFixDiff);

				rotationObject.transform.eulerAngles = Vector3.forward * rotateFixDiff;

				rotateTimer.Enable = false;
			}
			break;
		}
	}
		
	void ChangeStatic()
	{
		status = Status.Static;

		ChangeAnime(staticAnimation, 0);
	}

	void ChangeAlert()
	{
		status = Status.Alert;
				
		ChangeAnime(alertAnimation, 0);
	}

	void ChangeRotate()
	{
		SoundManager.PlaySE("Gimmick055");

		status = Status.Rotate;

		ChangeAnime(bladeAnimation, 0);

		rotateTimer.Enable = true;
	}

	enum Status
	{
		Static, Alert, Rotate, Wait
	}
}
