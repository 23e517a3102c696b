/*
 * A web gimmick that holds the player while their body touches it. In breakable mode, StatusUpdate
 * calls DamageContinue every frame and locks the player's x. Each released left, right or jump
 * press then costs one HP and shrinks the sprite. FixedStatusUpdate zeroes the player's velocity
 * and throws fragments after such a release. At zero HP the damage contact ends and the web is
 * destroyed. In non-breakable mode the player is only slowed each physics step and allowed to
 * jump. The trigger callbacks set isCollision and the entry position, and exit clears the
 * press-tracking flags.
 */
using UnityEngine;

public class SpiderWeb : GimmickBase
{
	public	GameObject		spriteChild;
	public	GameObject		spiderFragment;

	public	float			slowDownX = 30;
	public	float			slowDownY = 40;

	public	int				maxHP = 4;
	public	int				breakablePeaceValue = 3;
	public	bool 			isBreakabole = true;

	int			HP;
	float		refuceSize;

	public	bool		rightInFlag;
	public	bool		leftInFlag;
	public	bool		jumpInFlag;
	bool		rightSwitchFlag;
	bool		leftSwitchFlag;
	bool		jumpSwitchFlag;

	public		bool 				isCollision;
	Vector3		playerEnterPosition;

	public		InputController		inputController;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		HP = maxHP;
		// This is the shrink per hit. With a local x scale of 2 and maxHP 4, spriteChild loses 0.5
		// on each axis per hit, so four hits take off 2 in total.
		refuceSize = transform.localScale.x / HP;

		// プレイヤーがシーン内に存在する時のみ取得
		if (playerObject != null) 
		{ 
			inputController = playerControl.inputController;
		}
	}

	protected override void StatusUpdate()
	{
		base.StatusUpdate();

		if (isCollision) 
		{
			if (playerControl.isDied)
				return;

			if (!isBreakabole)
				return;
			
			// The controller may not have existed at Start. It is fetched here, and input is read
			// from the next frame on.
			if (inputController == null) 
			{ 
				inputController = playerControl.inputController;
				return;
			}

			playerControl.DamageContinue();

			// プレイヤーの動きを止める（対象に触れている間）
			if (playerEnterPosition.x == 0)
				playerEnterPosition = playerControl.transform.position;
			playerControl.transform.position = new Vector3 (playerEnterPosition.x, playerControl.transform.position.y, playerControl.transform.position.z);
			
			// 入力判定
			if (inputController.isPressLeft) 
			{
				leftSwitchFlag = true;
				leftInFlag = false;
			} else {
				if (leftSwitchFlag)
					leftInFlag = true;
				else 
					leftInFlag = false;
				leftSwitchFlag = false;
			}

			if(inputController.isPressRight) 
			{
				rightSwitchFlag = true;
				rightInFlag = false;
			} else {
				if (rightSwitchFlag)
					rightInFlag = true;
				else 
					rightInFlag = false;
				rightSwitchFlag = false;
			}

			if(inputController.isPressJump) 
			{
				jumpSwitchFlag = true;
				jumpInFlag = false;
			} else {
				if (jumpSwitchFlag)
					jumpInFlag = true;
				else
					jumpInFlag = false;
				jumpSwitchFlag = false;
			}
			// ここまで

			// HP登録
			if (jumpInFlag || rightInFlag || leftInFlag) 
			{
				
				if (isBreakabole)
				{ 
					HP--;

					// 画像を一回り小さく
					spriteChild.transform.localScale -= new Vector3 (refuceSize, refuceSize, refuceSize);
				}
			}

			if (HP <= 0 && isBreakabole) 
			{
				// ダメージ接触判定終了
				playerControl.DamageContinueGetAway();

				Destroy(this.gameObject);
			}
		}
	}

	void FixedUpdate()
	{
		FixedStatusUpdate ();
	}

	protected override void FixedStatusUpdate()
	{
		if (CheckFixedUpdate()) 
		{
			if (isCollision)
			{
				if (playerControl.isDied)
					return;
				
				Rigidbody2D playerRigid = playerControl.rigid;

				if (!isBreakabole) 
				{
					// Velocity is divided on every physics step. A horizontal speed of 13 falls to
					// 10 in one step.
					playerRigid.velocity = new Vector2 (playerRigid.velocity.x / 1.3f, playerRigid.velocity.y / 1.15f);
					playerControl.CanJumpForce = true;
					return;
				}
				else
					playerRigid.velocity = Vector2.zero;

				// 破片を飛び散らす処理
				if (spiderFragment != null && (jumpInFlag || rightInFlag || leftInFlag)) 
				{
					for (int i = 0; i < breakablePeaceValue; i++) 
					{
						Rigidbody2D drop = (Instantiate (spiderFragment, new Vector3 (transform.position.x, transform.position.y, 0), Quaternion.identity)
												as GameObject).GetComponent<Rigidbody2D> ();

						drop.AddForce (new Vector2 (UnityEngine.Random.Range (-200, 200), UnityEngine.Random.Range (500, 800)));
						drop.AddTorque (UnityEngine.Random.Range(300, 600));
					}
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (GameManager.IsPlaying()) {

			if (col.tag == "PlayerBody") 
			{
				playerEnterPosition = playerControl.transform.position;
				isCollision = true;
			}
		}
	}
	void OnTriggerExit2D(Collider2D col)
	{
		if (GameManager.IsPlaying()) {

			if (col.tag == "PlayerBody") 
			{
				isCollision = false;
				leftSwitchFlag = false;
				rightSwitchFlag = false;
				jumpSwitchFlag = false;
				playerEnterPosition = Vector3.zero;

				// ダメージ接触判定終了
				playerControl.DamageContinueGetAway();
				playerControl.CanJumpForce = false;
			}
		}

	}

	// 即時的に行う処理
	void OnTriggerStay2D(Collider2D col)
	{
		if (GameManager.IsPlaying()) {

			if (col.tag == "PlayerBody") {
				isCollision = true;
			}
		}
	}
}
