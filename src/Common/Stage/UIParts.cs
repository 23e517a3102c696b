/*
 * Tells the stage edit logic whether the pointer is over this UI frame. Hovering sets the flag at
 * once, and leaving clears it one frame later through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIParts : MonoBehaviour 
{
	StageEditLogic mStageEditLogic;

	// Use this for initialization
	void Start () 
	{
		mStageEditLogic = GameObject.Find("Logic").GetComponent<StageEditLogic>();
	}

	public void OnHover(bool isOver)
	{
		if(isOver)
		{
			mStageEditLogic.isTouchUIFrame = true;
		}
		else
		{
			StartCoroutine(waitTouchFrame());
		}
	}

	public void OnRelease()
	{
	}

	public void OnPress(bool isPress)
	{
	}

	private IEnumerator waitTouchFrame()
	{
		yield return 0;

		mStageEditLogic.isTouchUIFrame = false;
	}
}
