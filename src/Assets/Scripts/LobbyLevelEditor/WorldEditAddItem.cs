/*
 * Forwards an add-button click to SelectAddDelegate when one is assigned.
 */
using Utilities.Jallerio;
using UnityEngine;

public class WorldEditAddItem : MonoBehaviour {

	public VoidDelegate SelectAddDelegate;

	public void OnClickAdd()
	{
		if (SelectAddDelegate != null) {
			SelectAddDelegate ();
		}
	}

}
