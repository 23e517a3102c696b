/*
 * A GimmickBase subclass whose constructor and overrides only call the base behaviour.
 */
using UnityEngine;

public class ConveyorBlock : GimmickBase {
	public ConveyorBlock () : base()
	{
	}
	protected override void Awake () {
		base.Awake ();
	}
	protected override void Start () {
		base.Start ();
	}
	protected override void StatusUpdate () {
		base.StatusUpdate ();
	}
}
