/*
 * Tracks whether any camera currently renders this object, using Unity's visibility callbacks.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
	public bool isRendered  = false;
	void OnBecameVisible()
	{
		isRendered = true;
	}

	void OnBecameInvisible()
	{
		isRendered = false;
	}
}
