/*
 * A block that opens once when struck and then bounces briefly. The first OnAction or StayAction
 * sets isOpened, swaps in openedSprite if one is set and calls Opening. Opening starts
 * PopAnimation, which moves the block along a sine in y until the timer ends and then restores its
 * start position.
 */
using System.Collections;
using UnityEngine;

public class QuestionBlock : SpecialBlock
{	
	public GameObject itemPrefab;
	public Sprite openedSprite;
	protected bool isOpened = false;
	
	protected const float PopAnimationTime = 0.25f;
	protected const float PopAnimationMoveSize = 0.1f;
	
	protected override void OnAction()
	{
		// 下のブロックが衝突されたら呼ばれる
		if (!isOpened) {
			isOpened = true;
			
			if (openedSprite != null) {
				GetComponent<SpriteRenderer>().sprite = openedSprite;
			}
			
			Opening();
		}
	}
	
	protected override void StayAction()
	{
		if (!isOpened) {
			isOpened = true;
			
			if (openedSprite != null) {
				GetComponent<SpriteRenderer>().sprite = openedSprite;
			}
			
			Opening();
		}
		
	}
	
	protected virtual void Opening()
	{
		// Started by name, so the coroutine name must stay PopAnimation.
		StartCoroutine("PopAnimation");
	}
	
	IEnumerator PopAnimation ()
	{
		CommonLib.Timer timer = new CommonLib.Timer();

		timer.waitingTime = PopAnimationTime;
		
		Vector3 position = transform.position;
		
		float timeLine = 0.0f;
		
		float moveDistance = 1.0f;
		
		float moveForce = 0.2f;
		
		float moveSpeed = 12.0f;
		
		while (!timer.Update()) {
            // The phase advances by deltaTime * 12, so over 0.25 s it reaches about 3 radians: a
            // half sine that lifts the block at most 0.2 (1 * 0.2).
            timeLine += Time.deltaTime * moveSpeed;
			
			float y = position.y + (Mathf.Sin(timeLine) * moveDistance * moveForce);
			
			transform.position = transform.position.to2DVector3(transform.position.x, y);
			
			yield return null;
        }
		
		// Restores the exact start so no leftover sine offset remains.
		transform.position = position;
	}
}
