/*
 * Makes a walking enemy keep facing the player, and wander or back away while it is free. When the
 * player comes within attackingDistance, it plays a charge animation and then launches weaponPref
 * straight up from bomPosition. The attack is chained through animation end callbacks:
 * StatusUpdate clears canAttack and calls AttackCharging, ChargeEnd fires ThrowingAttack, and
 * ThrowingAttackEnd resets canAttack and isAttacking. canAttack also gates movement in
 * MoveHorizonal and the animation choice in _Animation_Idling.
 */
using UnityEngine;

public class Hanabineko : NekoBase {

    public GameObject bomPosition;

    public SsAnimation attack_anime;
    public SsAnimation attack_jump_anime;
    public SsAnimation attack_charge_jump_anime;

    public SsAnimation attack_charge_anime;
    public SsAnimation damage_animae;

    private Walk walkAI;

    private SsAnimation animationName;

	protected override void Start() {

        base.Start();
        canJump = false;

		//地面の設定
		if ( enemyGround ) {
			// Reversal is handed to both ground sensors as their reversalDelegate.
			enemyGround.reversalDelegate	= Reversal;
		}
		if ( enemyRearGround ) {
			enemyRearGround.reversalDelegate	= Reversal;
		}

        walkAI = new Walk();
        walkAI.Inside = true;

	}

	//更新
	protected override bool StatusUpdate() {

		//継承したゲームクラス制御処理を見て正常だった場合
		if ( base.StatusUpdate () == true ) {

			//プレイヤーの距離を取得する
			float distance			= Vector2.Distance (playerObj.transform.position, transform.position);

			// The player is to the left when their x is smaller. The enemy turns to face that
			// side, and Reversal is called only when the current facing disagrees.
			onPlayersRight	= playerObj.transform.position.x < transform.position.x ;

			if ( onPlayersRight ) {
				if ( IsFacingRight == true ) {
					Reversal ();
				}
			} else {
				if ( IsFacingRight == false ) {
					Reversal ();
				}
			}

			//攻撃範囲収め
			if ( distance <  attackingDistance && canAttack == true ) {

				canAttack = false;
                
                AttackCharging();
			} 

			return true;
		} else {
			//コルーチンを止める
			StopAllCoroutines (); 
			return false;
		}
	}


	//移動処理//-------------------------------------------------------------
	protected override void MoveHorizonal () {

        // moveDirection is 0 only while attacking with hMove off, and 1 otherwise; in
        // _Animation_Idling, 1 picks walk or backAway and 0 keeps "wait".
        moveDirection	= ( isAttacking && !hMove ) ? 0 : 1;

		//移動出来るか
		if ( hMove == true && canAttack == true) {
            
            // reverce2 is always the negative of reverce. Example: with the player to the left and
            // the enemy facing left, reverce is 1 and reverce2 is -1.
            int reverce			= onPlayersRight ? ( IsFacingRight ? -1 : 1 ) : ( IsFacingRight ? 1 : -1 );
            int reverce2        = onPlayersRight ? ( IsFacingRight ? 1 : -1 ) : ( IsFacingRight ? -1 : 1 );

            if ( isNearWarning )
            {
                //速度のズレの計算
                GetComponent<Rigidbody2D>().velocity = new Vector2 ( transform.localScale.x * moveSpeed * (- 1) * reverce2, GetComponent<Rigidbody2D> ().velocity.y );

                if ( walkAI != null ) {
                    walkAI.ResetTime ();
                }

            } else {

                // Random walking only changes velocity on the ground; while jumping or falling,
                // the current velocity is kept.
                if(isJumping ==false && isFalling == false)
                {
                    if ( walkAI != null ) {

                        walkAI.RandomWalking ( transform.localScale.x * moveSpeed ,  -1  * reverce , -1 * reverce2, GetComponent<Rigidbody2D> ().velocity.y );

                        GetComponent<Rigidbody2D> ().velocity = walkAI.GetVelocity2D ();
                    }
                }
            }

		} else {
			//速度をそのままにする
			GetComponent<Rigidbody2D> ().velocity = new Vector2 ( 0, GetComponent<Rigidbody2D> ().velocity.y );
		}
	}

    #region アニメーション
    /// <summary>終了処理 </summary>
    public bool ThrowingAttackEnd ( Script_SpriteStudio_Root InstanceRoot, GameObject objectControll ) {

		//出来るようにする
		canAttack				= true;

        // Runs when the one-shot attack animation ends. It re-enables attacking and movement, and
        // the callback is cleared so it does not fire again.
        isAttacking             = false;

        //待機状態に戻す
        ChangeAnime("walk", 1);

        //ファンクションの初期化
        ssPartsRoot.FunctionPlayEnd = null;
        return true;
	}

	private void ThrowingAttack ()	{

        isAttacking     = true;

        if ( isJumping == true ){
            ChangeAnime ( "attack" , 1);
        } else {
            ChangeAnime ( "attack" , 1 );
        }

        //終了処理です
        ssPartsRoot.FunctionPlayEnd = ThrowingAttackEnd;

		//放つ
		GameObject obj = (GameObject)Instantiate (weaponPref, bomPosition.transform.position, Quaternion.identity, transform.parent);
		obj.GetComponent<Rigidbody2D> ().velocity = Vector2.up * attackSpeed ;

        SoundManager.PlaySE("EnemyAttack009");
    }

    /// <summary>アニメーション（立ち）</summary>
    protected override void _Animation_Idling()
    {
        // While a charge or attack is in progress, the idle logic leaves the one-shot animations
        // alone.
        if (canAttack == false) {
            return;
        }

        if (isStarted == false)  {
            ChangeAnime ( "wait" );
        }else if ( !isDead ) {

            string ani = "wait";

            // On the ground the clip depends on moveDirection and whether the enemy faces the
            // player's side. In the air, the "dead" clip plays while falling and "jump" plays
            // otherwise.
            if (enemyGround.OnGround())
            {
                switch (moveDirection)
                {
                    case 1:
                        // Example for moveDirection 1: with the player to the left and the enemy
                        // facing left it plays "walk", and facing right it plays "backAway".
                        ani = onPlayersRight ?
                            (IsFacingRight ? "backAway" : "walk") :
                            (IsFacingRight ? "walk" : "backAway");

                        break;

                    case -1:
                        ani = onPlayersRight ?
                            (IsFacingRight ? "walk" : "backAway") :
                            (IsFacingRight ? "backAway" : "walk");

                        break;
                }
            } else {
                ani = isFalling ? "dead" : "jump";
            }

            ChangeAnime ( ani );

        } else {            
            
            ChangeAnime ( "dead" );
        }
    }

	protected virtual void AttackCharging () {

        if ( isDead == false ) {

            if ( isJumping == true ) {
                ChangeAnime ( "attackCharge" , 1 );
            } else {
                ChangeAnime ( "attackCharge" , 1 );
            }

            // ChargeEnd runs when the charge animation ends and leads straight into the throw.
            ssPartsRoot.FunctionPlayEnd = ChargeEnd;
        }
	}

    public bool ChargeEnd ( Script_SpriteStudio_Root InstanceRoot, GameObject objectControll ) {

        // If the enemy died during the charge, no throw happens and canAttack stays false.
        if ( isDead == false ) {
            ThrowingAttack ();
        }

        return true;
    }
    #endregion
}
