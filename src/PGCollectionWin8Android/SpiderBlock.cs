/*
 * A platform that sinks while the player stands on it and rises back afterwards. The trigger's on
 * and off hooks parent the player and set Falling. FixedUpdate moves the block 0.04 down per step
 * while Falling. Otherwise it moves 0.04 up until it is no longer below startPos.y.
 */
using UnityEngine;

public class SpiderBlock : SpecialBlock
{
	protected GameObject playerObj;
	
	
	protected Vector3 startPos;
	
	protected bool Falling = false;
	
	static float DefaultMoveForce = 0.04f;

	public bool verticalVector;
	public bool horizontalVector;
	protected int vec = 1;

	protected override void Start()
	{
		base.Start();
		startPos = transform.position;
		playerObj = GameObject.FindWithTag("Player");
	}
	
	protected override void OnAction()
	{
		if (playerObj != null) {
			playerObj.SetParent(gameObject);
		}
		Falling = true;
	}
	
	protected override void OffAction()
	{
		if (playerObj != null) {
			playerObj.SetParent(null);
		}
		Falling = false;
	}
	
	void FixedUpdate()
	{
		if (GameManager.IsPlaying() && Time.timeScale != 0) {
			
			
			Vector3 pos = transform.position;
			
			if (Falling) {
				pos.y -= DefaultMoveForce;
			}else if(startPos.y > pos.y){
				pos.y += DefaultMoveForce;
			}
			
			transform.position = pos; 
		}
	}
}
