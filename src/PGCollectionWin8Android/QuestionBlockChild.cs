/*
 * A trigger that reports only the player's head, rising or still, on enter.
 */
using UnityEngine;

public class QuestionBlockChild : SpecialBlockTriger
{
	void Start () {
		isTrigerHead = true;
	}
}
