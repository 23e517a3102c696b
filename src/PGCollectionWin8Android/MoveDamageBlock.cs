/*
 * A block that rushes along direction when the player comes near, stops on ground and slides back.
 * Update handles state changes: Wait measures the player's distance, Movement probes ahead for
 * ground, and Return snaps home when close. FixedUpdate does the moving: direction * 0.25 per step
 * outward and half that speed back. ReturnWait moves nothing, so the block holds still between
 * stopping and returning.
 */
using UnityEngine;

public class MoveDamageBlock : MonoBehaviour
{
	private enum State {
		Wait,
		Movement,
		ReturnWait,
		Return
	}
	
	private State		state           = State.Wait;
	private GameObject	playerObj;
	private Vector3 startPos;
	
	private const float MoveSpeed            = 0.25f;
	private const float MoveStartDistance    = 5.0f;
	
	public Vector2		direction       = new Vector2();
	public GameObject	editorSprite;
	public Script_SpriteStudio_Root ssPartsRoot;
	
	
	private void Start()
	{
		startPos = this.transform.position;
		playerObj = GameObject.FindWithTag("Player");
	}
	
	private void Update()
	{
		if (GameManager.IsPlaying()) {
			switch (state) {
			case State.Movement:
				Vector2 myPos = (Vector2)this.transform.position;

				if (direction.x != 0 && direction.y == 0) {
					myPos.x += direction.x > 0 ? 0.5f : -0.5f;
				}
				else if (direction.y != 0 && direction.x == 0) {
					myPos.y += direction.y > 0 ? 0.5f : -0.5f;
				}
				else {
					myPos.x += direction.x > 0 ? 0.5f : -0.5f;
					myPos.y += direction.y > 0 ? 0.5f : -0.5f;
				}

				// A linecast half a unit ahead on each moving axis against the Ground layer; a hit
				// schedules OnReturn after 0.5 seconds.
				bool isAtari = Physics2D.Linecast((Vector2)this.transform.position,myPos, 1<<LayerMask.NameToLayer("Ground"));
				if(isAtari){
					state = State.ReturnWait;
					Invoke("OnReturn", 0.5f);
				}

				break;

			case State.Return:
				// With a unit direction, the return step is 0.125, so the block comes within 0.5
				// and then snaps exactly to startPos.
				if (Vector2.Distance(startPos, this.transform.position) <= 0.5f) {
					this.transform.position = startPos;
					state=State.Wait;
				}
				break;
			case State.Wait:
				float dis;

				if (direction.x != 0 && direction.y == 0) {
					// For horizontal motion only the vertical gap counts, so a player 3 units
					// above or below starts the block at any x distance.
					dis = Mathf.Abs(playerObj.transform.position.y - this.transform.position.y);
				}
				else if (direction.y != 0 && direction.x == 0) {
					dis = Mathf.Abs(playerObj.transform.position.x - this.transform.position.x);
				}
				else {
					// 現状どちらにも進む可能性がある場合は、距離を短く
					dis = Vector2.Distance(playerObj.transform.position, this.transform.position) / 1.5f;
				}
				
				if (dis <= MoveStartDistance) {
					state = State.Movement;
				}
				break;
			}
		}
	}
	
	void OnReturn() {
		state = State.Return;
	}
	
	private void FixedUpdate()
	{
		if (GameManager.IsPlaying() && Time.timeScale != 0) {
			Vector2 myPos = (Vector2)this.transform.position;

			switch (state) {
			case State.Movement:
				myPos += direction * MoveSpeed;
				break;
			case State.Return:
				myPos += direction * MoveSpeed / 2 * -1;
				break;
			}
			
			this.transform.position = myPos;
		}
	}
}
