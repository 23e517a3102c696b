/*
 * A platform that oscillates along one axis around its start position and carries the player. Each
 * StatusUpdate sets one axis of movePos from CommonLib.PingPong2, using a sign chosen by type. It
 * then places the block at startPos plus movePos. The trigger hooks parent the player to the block
 * on enter and stay, and release it on exit.
 */
using System;
using UnityEngine;

public class MoveBlock : SpecialBlock
{
	public enum Type
	{
		BottomToTop,
		TopToBottom,
		RightToLeft,
		LeftToRight
	}
	
	protected static readonly float offset = 2; 
	
	int DefaultMovePos {
		get { return 2;}
	}
	
	protected Vector3 startPos;
	protected Vector3 movePos;
	protected float deltaTime;
	
	public float DefaultMoveForce = 4f;
	public Type type;
	protected int vec = 1;
	
	public float duration = 3f;
	
	protected override void Awake()
	{
		base.Awake();
		// Lets StatusUpdate keep running while the block is off screen.
		canWorkStatusUpdateWhenOutSideScreen = true;
	}
	
	protected override void Start()
	{
		base.Start();
		// Captured after base.Start; every position is computed from it, so moving the block
		// elsewhere at runtime is overwritten.
		startPos = transform.position;
	}
	
	protected override void OnAction()
	{
		if (playerObject != null) {
			playerObject.SetParent(gameObject);
		}
	}
	
	protected override void StayAction()
	{
		if (playerObject != null) {
			playerObject.SetParent(gameObject);
		}
	}
	
	protected override void OffAction()
	{
		if (playerObject != null) {
			playerObject.SetParent(null);
		}
	}
	
	protected override void StatusUpdate()
	{
		base.StatusUpdate();

		switch (type) {
		case Type.BottomToTop:
			movePos.y = CommonLib.PingPong2(DefaultMoveForce, duration, offset, 1);
			break;
		case Type.TopToBottom:
			movePos.y = CommonLib.PingPong2(DefaultMoveForce, duration, offset, -1);
			break;
		case Type.LeftToRight:
			movePos.x = CommonLib.PingPong2(DefaultMoveForce, duration, offset, 1);
			break;
		case Type.RightToLeft:
			movePos.x = CommonLib.PingPong2(DefaultMoveForce, duration, offset, -1);
			break;
		}

		transform.position = startPos + movePos;
	}

}
