/*
 * A block that stays hidden and reappears in a cycle. While isTrans is set, StatusUpdate keeps the
 * block's parent object inactive and ticks a timer. When the timer fires, the block is shown and
 * plays its animation once. The animation's end callback then hides it and sets isTrans again,
 * which restarts the cycle. In scenes whose name contains Edit, the block is shown at start.
 */
using UnityEngine;
using static CommonLib;

public class TransBlock : GimmickBase 
{
	public		Script_SpriteStudio_Root ssPartsRoot;

	public		float TransTime = 5.0f;
	public		bool isTrans = true;

	Timer transTimer = new Timer();

	protected override void Awake()
	{
		base.Awake();
		transTimer.waitingTime = TransTime;
	}

	protected override void Start()
	{
		base.Start();

		if (Application.loadedLevelName.Contains("Edit"))
		{
			TransTime = 1.0f;

			EnableBlock();
		}
		else
		{
			DisableBlock();
		}
	}

	protected override void StatusUpdate()
	{
		base.StatusUpdate();

		if (isTrans) 
		{
			DisableBlock();

			// isTrans is cleared in ShowBlockAnimation, so the block stays visible until AppearEnd
			// runs.
			if (transTimer.Update ()) 
			{
				ShowBlockAnimation();
			}
		}
	}

	void DisableBlock()
	{
		if (ssPartsRoot.transform.parent.gameObject.activeSelf)
		{
			ssPartsRoot.transform.parent.gameObject.SetActive (false);
		}
	}

	void EnableBlock()
	{
		if (!ssPartsRoot.transform.parent.gameObject.activeSelf)
			ssPartsRoot.transform.parent.gameObject.SetActive (true);
	}

	void ShowBlockAnimation()
	{
		if (ssPartsRoot != null)
		{
			isTrans = false;

			ssPartsRoot.AnimationPlay (ssPartsRoot.IndexGetAnimation ("defo"), 1);
            ssPartsRoot.FunctionPlayEnd = AppearEnd;

			EnableBlock ();
		}
	}

    public bool AppearEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // The callback is cleared first, so later animation ends on this root do not call it
        // again.
        ssPartsRoot.FunctionPlayEnd = null;
        isTrans = true;
        DisableBlock();

        return true;
    }
}
