/*
 * An enemy attack component that exposes an array of body transforms for the inspector.
 */
using UnityEngine;

public class Umihebi : EnemyAttackBase 
{
	public	Transform[]		bodies;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
