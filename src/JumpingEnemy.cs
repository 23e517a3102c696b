/*
 * Makes a ground enemy that jumps over and over, either in place or while walking. StatusUpdate
 * handles sleeping and waking, detects landing, and when canJump is set calls JumpCharging.
 * JumpCharging either plays a one-shot charge animation whose end callback JumpChargeEnd starts
 * Jumping, or starts Jumping directly. Jumping sets the launch velocity, waits jumpIntervalTime
 * and then sets canJump again, so once the enemy is on the ground the next jump follows. With
 * jumpCharge on, gravityScale is set to 1 on the way down and restored to saveGravity on landing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 跳躍　敵
/// </summary>
public class JumpingEnemy : WallkingSmallEnemy
{

	#region 変数
	/// <summary>上下移動許可</summary>
	public bool vMove;
	/// <summary>ジャンプした場合の高さ</summary>
	public float jumpForce;

	public SsAnimation jump_anime;
	public SsAnimation jumpCharge_anime;

	/// <summary>ジャンプするインターバル</summary>
	public float jumpIntervalTime = 2.0f;

	public bool isRandomJumpMultiplyForce;
	public float randomJumpMultiplyValue = 4.0f;
	public float randomJumpMultiplyForceMin = 1.0f;
	public float randomJumpMultiplyForceMax = 4.0f;

	public bool isRandomJumpIntarval;
	public float randomJumpIntarvalMin = 1.0f;
	public float randomJumpIntarvalMax = 4.0f;

	public bool isWalk;

	/// <summary>ジャンプ動作中</summary>
	protected bool isJumping;
	/// <summary>ジャンプの間隔ができるか</summary>
	protected bool canJump = true;

	protected float randomTimeIntarvalTimer;
	protected float randomTimer;

	public bool jumpCharge = true;

	#endregion
	#region 内部処理

	// ゲームクラス制御波処理
	//戻り値は状態
	protected override bool StatusUpdate()
	{
		// isPlayedSleeping ensures the sleeping sound plays only once.
		if (!isPlayedSleeping && IsSleepingCharactor)
		{
			isPlayedSleeping = true;
			SoundManager.PlaySE("EnemySleeping001");
		}
		if (!isDead)
		{
			//死亡判定
			DeadCheck();


			//眠って居た場合
			if (IsSleepingCharactor && isSleep)
			{
				// While asleep, horizontal speed is zeroed and only gravity acts.
				GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);

				if (!isAwaking)
				{
					float	distance;
					// Once the player is within SleepAwakeDistance, isAwaking is set;
					// _Animation_Idling then plays "awake" with SleepEnd as its end callback.
					bool	visible	= CommonLib.InDistance	(
																playerObj.transform.position ,
																gameObject.transform.position	,
																SleepAwakeDistance ,
																out distance
															  );

					//可視状態だったら
					if ( visible ) {
						SoundManager.PlaySE("EnemyAwake001");
						isAwaking	= true;
					}
				}

			}
			else
			{
				//接地している場合
				if (enemyGround.OnGround() == true)
				{
					//ジャンプから着地しているときにここに入る
					if (isJumping && isFalling == true)
					{
						isJumping = false;
						if (jumpCharge)
						{
							GetComponent<Rigidbody2D>().gravityScale = saveGravity;
						}
					}

					//落ちての処理が一回で済むように
					isFalling = false;



					// canJump is used up here and set again only at the end of Jumping, so exactly
					// one jump cycle runs at a time.
					if (canJump)
					{
						//まだ跳べない等価が入っていないたらめ
						canJump = false;

						//ジャンプ処理
						JumpCharging();
					}
				}
				else
				{

					//接地していない
					if (GetComponent<Rigidbody2D>().velocity.y < 0.0f)
					{
						//下に速度が行っていたら
						isFalling = true;

						if (isJumping && jumpCharge)
						{
							GetComponent<Rigidbody2D>().gravityScale = 1;
						}
					}
				}
				//プレイヤーの位置取得


				//横移動フラグがあってプレイヤーのほうを向く
				//向きを反転させる機能も持つ！
				if (hMove && !isWalk)
				{
					bool onPlayersRight = playerObj.transform.position.x < transform.position.x;

					if (onPlayersRight)
					{
						if (IsFacingRight == true)
						{
							Reversal();
						}
					}
					else
					{
						if (IsFacingRight == false)
						{
							Reversal();
						}
					}
				}
			}

			return true;
		}


		return false;
	}

	//移動処理//-------------------------------------------------------------
	protected override void MoveHorizonal()
	{
		// isWalk hands movement to the walking base. Otherwise, on the ground and not jumping, the
		// enemy stands still horizontally, and in the air it keeps the x speed set by Jumping.
		if (isWalk)
		{
			base.MoveHorizonal();
		}
		else
		{
			//移動出来るか
			if (hMove == true)
			{
				//地面と接していないときは移動の処理を行が無いようにする
				if (enemyGround.OnGround() && !isJumping)
				{
					//速度のズレの計算
					GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
				}
			}
			else
			{
				//速度をそのままにする
				GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
			}
		}
	}


	//移動処理//-------------------------------------------------------------
	protected override void MoveVertical()
	{
		//速度を入れる
		if (vMove == false)
		{

			//上にとんだ場合強制的に上方向の速度をからにする
			if (GetComponent<Rigidbody2D>().velocity.y > 0.0f)
			{
				GetComponent<Rigidbody2D>().velocity =
					new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0.0f);
			}
		}
	}


	/// <summary>エネミー毎のアニメーション処理</summary>
	protected override void _Animation_Idling()
	{
		//未スタートの場合は処理を行わない
		if (isStarted == false)
		{

		}
		else if (!isDead)
		{

			if (IsSleepingCharactor && isSleep)
			{

				if (isAwaking)
				{
					ssPartsRoot.FunctionPlayEnd = SleepEnd;
					ChangeAnime("awake",1);
				}
				else
				{

					ChangeAnime("sleeping");
				}
			}
			else
			{
				// On the ground only walkers change the clip. In the air "jump" plays, unless a
				// fall clip is assigned and the enemy is already falling.
				if (enemyGround.OnGround())
				{
					//敵地面にいる
					if (isWalk && hMove)
					{
						ChangeAnime("walk");
					}
				}
				else
				{

					//落下アニメーションを参照していて落下中の場合はアニメーションを変えない
					if (!(fall_anime != null && isFalling))
					{
						//ジャンプアニメーションをかける
						ChangeAnime("jump");
					}
				}
			}
		}
	}



	/*
     *Method = 向転換
     *機能:　向き情報の反転
     *引数:　
     *戻り値:　
     */
	protected override void Reversal()
	{
		//ジャンプ中ではない場合
		if (isJumping == false)
		{
			//継承前処理
			base.Reversal();
		}

	}

	//処理すべて演算終了
	protected bool _Animation_JumpFinished(GameObject ObjectControl)
	{

		return true;
	}


	//ジャンプ強制更新処理　姉の方では強制的ば起動しない
	virtual protected IEnumerator Jumping()
	{
		//ジャンプ中にする
		isJumping = true;

		//ジャンプ中はほかの処理はもちろん動かない
		animationUpdate = _Animation_Idling;

		// Keeps the current x speed, except for a non-walking enemy with hMove, which launches at
		// localScale.x * moveSpeed * -1.
		float velocityX = GetComponent<Rigidbody2D>().velocity.x;
		if (!isWalk && hMove)
		{
			velocityX = transform.localScale.x * moveSpeed * (-1);
		}

		//ジャンプす
		float force = jumpForce;
		if (isRandomJumpMultiplyForce)
		{
			// The random draw is floored to a whole multiplier. Example: with jumpForce 5, a draw
			// of 2.7 floors to 2, and 2 * 4 adds 8, giving a launch speed of 13.
			float	mp	= (float)Mathf.Floor ( UnityEngine.Random.Range(randomJumpMultiplyForceMin, randomJumpMultiplyForceMax) );
			force += mp * randomJumpMultiplyValue;
		}
		//追加
		GetComponent<Rigidbody2D>().velocity =	new Vector2( velocityX , force);
		//更新するか
		if (isRandomJumpIntarval)
		{
			// Example: with both counters at 0 and jumpIntervalTime 2, the first jump adds 2, and
			// since 0 <= 2 a new interval such as 3.1 is drawn. The next jump adds 3.1 and 3.1 <=
			// 3.1 holds, so a new interval is drawn on every jump.
			randomTimer += jumpIntervalTime;
			if ( randomTimeIntarvalTimer <= randomTimer )
			{
				jumpIntervalTime = randomTimeIntarvalTimer = UnityEngine.Random.Range(randomJumpIntarvalMin, randomJumpIntarvalMax);
				randomTimer = 0.0f;
			}

		}

				//待機
		yield return new WaitForSeconds(jumpIntervalTime);

		//ジャンプ演算終わったので待機に戻る
		ChangeAnime("idle", -1);

		//まただめになる
		canJump = true;
	}

	//冷物墨作ってジャンプを演算します
	virtual protected void JumpCharging()
	{
		// animationUpdate is nulled so the idle logic cannot override the charge clip; Jumping
		// later sets it back to _Animation_Idling.
		if ( jumpCharge )
		{

			//ジャンプ中はほかの処理はもちろん動かない
			animationUpdate = null;

			//ジャンプ演待機
			ssPartsRoot.TimesPlay = 1;
			ssPartsRoot.FunctionPlayEnd = JumpChargeEnd;

			ChangeAnime("jumpCharge", 1);
		}else
		{
			SoundManager.PlaySE("EnemyJump");
			//ジャンプアニメーション
			ChangeAnime("jump", 1);

			//ジャンプ
			StartCoroutine(Jumping());
		}
	}

	//終了処理の方に変宗敵処理を書く
	public bool JumpChargeEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
	{

		//ジャンプコンマで待機させるｇ
		if (isDead == false)
		{

            SoundManager.PlaySE("EnemyJump");
            // An object named "15" plays "wait" instead of the one-shot "jump" clip.
            if ( this.gameObject.name != "15")
			{
				//ジャンプアニメーション
				ChangeAnime("jump",1);
			}else
			{
				//ジャンプアニメーション
				ChangeAnime("wait");
			}
			//ジャンプ
			StartCoroutine(Jumping());
		}

		return true;
	}
	#endregion
}
