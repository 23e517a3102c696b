/*
 * A base for blocks driven by a separate trigger object. Start hands OnAction, StayAction and
 * OffAction to the trigger's delegates, and subclasses override these empty hooks.
 */
using UnityEngine;

public class SpecialBlock : GimmickBase
{
	public SpecialBlockTriger triger;
	
	protected override void Awake()
	{
		base.Awake();
		
		canWorkFixedUpdateWhenOutSideScreen = true;
	}
	
	protected override void Start()
	{
		base.Start();
		
		if (triger != null) {
			triger.trigerOnDelegate = OnAction;
			triger.trigerStayDelegate = StayAction;
			triger.trigerOffDelegate = OffAction;
		}
	}
	
	protected virtual void OnAction()
	{

	}
	
	protected virtual void StayAction()
	{

	}
	
	protected virtual void OffAction()
	{

	}
}
