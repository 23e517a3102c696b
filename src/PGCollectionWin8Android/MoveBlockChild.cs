/*
 * A trigger for a moving block that reports only the player's foot.
 */
using UnityEngine;

public class MoveBlockChild : SpecialBlockTriger
{
	void Start () {
		isTrigerFoot = true;
	}
}
