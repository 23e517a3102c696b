/*
 * A trigger that reports only contacts from the player's foot.
 */
using UnityEngine;

public class QuestionBlockChildFoot : SpecialBlockTriger
{
	void Start () {
		isTrigerFoot = true;
	}
}
