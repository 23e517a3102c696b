/*
 * Makes a walking enemy that faces the player while it can attack. When the player comes within
 * attackingDistance, it plays a charge animation and starts ThrowingAttack, a coroutine that
 * sprays weaponPref projectiles, alternating between upward and horizontal bursts. canAttack is
 * cleared when an attack starts and set again by ChargeEnd at the end of the coroutine;
 * isAttacking blocks movement meanwhile. While canAttack is false, facing changes, idle animation
 * changes and new attacks are all held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities.Jallerio;

/// <summary>
/// かえんねこ
/// ジャンプしない
/// 固定で火炎を放つ
/// 放つ向きを変える
/// </summary>
public class Kaenneko : NekoBase {

	#region 変数

	/// <summary>上行いアニメーション</summary>
	public SsAnimation attack_vertical_anime;
	/// <summary>横向きアニメーション</summary>
	public SsAnimation attack_horizontal_anime;

	/// <summary>上行いアニメーション</summary>
	public SsAnimation attack_charge_vertical_anime;
	/// <summary>横向きアニメーション</summary>
	public SsAnimation attack_charge_horizontal_anime;


	/// <summary>上行いアニメーション</summary>
	public SsAnimation lift_vertical_anime;
	/// <summary>横向きアニメーション</summary>
	public SsAnimation lift_horizontal_anime;

	public SsAnimation damage_animae;

	public GameObject HorizontalBomPosition;
	public GameObject VerticalBomPosition;

    /// <summary>火炎を放つ時間の待機秒数</summary>
    public int fireWaitCount = 2;

    /// <summary>火炎放つ時のframe時間 </summary>
    public float frameWaitTime  = 0.1f;

    /// <summary>火炎放つ幅 </summary>
    [Range(0.0f, 50.0f)]
    public float waveRange = 1.0f;

	[Header("攻撃時間")]
	/// <summary>敵を攻撃が持続する時間</summary>
	public float attackTime = 1.8f;
	#endregion

	#region 内部処理

    private Walk walkAI;
    /// <summary>
    /// Toggled by ChargeEnd after each attack; it starts false, so the first attack is horizontal.
    /// </summary>
    private bool isAttackUp;            //上方向の魔法を放つ
	private SsAnimation animationName;

	#region event

	protected override void Start() {

		//継承開始関数
		base.Start();
		//地面の設定
		if ( enemyGround ) {
			enemyGround.reversalDelegate	= Reversal;
		}
		if ( enemyRearGround ) {
			enemyRearGround.reversalDelegate	= Reversal;
		}

        walkAI = new Walk ();
        walkAI.Inside = true;

	}

	//更新
	protected override bool StatusUpdate() {

		//継承したゲームクラス制御処理を見て正常だった場合
		if ( base.StatusUpdate () == true ) {

			//プレイヤーの距離を取得する
			float distance			= Vector2.Distance (playerObj.transform.position, transform.position);

			onPlayersRight	= playerObj.transform.position.x < transform.position.x ;

			// Facing is corrected only while canAttack is true, so the enemy keeps its direction
			// through a whole attack.
			if ( onPlayersRight  && canAttack == true ) {
				if ( IsFacingRight == true ) {
					Reversal ();
				}
			} else {
				if ( IsFacingRight == false && canAttack == true  ) {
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

		//移動出来るか
		if ( hMove == true && isAttacking == false ) {

			moveDirection	= ( isAttacking && !hMove ) ? 0 : 1;

			// reverce2 is always the negative of reverce. Example: with the player to the left and
			// the enemy facing left, reverce is 1 and reverce2 is -1.
			int reverce			= onPlayersRight ? ( IsFacingRight ? -1 : 1 ) : ( IsFacingRight ? 1 : -1 );
			int reverce2        = onPlayersRight ? ( IsFacingRight ? 1 : -1 ) : ( IsFacingRight ? -1 : 1 );

			if (isNearWarning)
			{
				//速度のズレの計算
				GetComponent<Rigidbody2D> ().velocity = new Vector2 ( transform.localScale.x * moveSpeed * (- 1) * reverce2, GetComponent<Rigidbody2D> ().velocity.y );

				if ( walkAI != null ) {
					walkAI.ResetTime ();
				}

			} else {

				if(isJumping ==false && isFalling == false) {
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

	//火炎攻撃
	private IEnumerator ThrowingAttack () {

		isAttacking			= true;

		int attackCount		= 0;




		float timeCounter   = 0.0f;

        // The delay lets the charge clip, started together with this coroutine, play before the
        // attack clip replaces it.
        yield return new WaitForSeconds ( 0.4f );

        if (isAttackUp == true){
            ChangeAnime ( "attackVertical" );
        }else{
            ChangeAnime ( "attackHorizontal" );
        }

        int seCount = 0;

		// Each pass waits frameWaitTime but adds only one frame's deltaTime to timeCounter.
		// Example: attackTime 1.8 at 60 fps is about 108 passes of 0.1 s each, about 10.8 s.
		while(timeCounter <= attackTime)
		{
			timeCounter	+= Time.deltaTime;


			//攻撃時間演算
			if ( attackCount >= fireWaitCount ) {

				Vector3 fireSpawnPosition = isAttackUp == true ? VerticalBomPosition.transform.position : HorizontalBomPosition.transform.position;

				//放つ
				GameObject weapon = (GameObject)Instantiate (weaponPref, fireSpawnPosition, Quaternion.identity);

				//振れる振る
				float randomValue	= Random.Range ( -waveRange, waveRange );

				if ( isAttackUp ) {
					// Upward shots get a random x and a y of half attackSpeed; horizontal shots
					// get half attackSpeed in the facing direction and a random y.
					weapon.GetComponent<Rigidbody2D> ().velocity = new Vector2 ( randomValue, attackSpeed * 0.5f );
				} else {
					weapon.GetComponent<Rigidbody2D> ().velocity = new Vector2 ( attackSpeed * 0.5f * (IsFacingRight == true ? 1 : -1 ) , randomValue );
				}
			
				attackCount = 0;

                // seCount alternates 0 and 1, so the sound plays on every second shot.
                if(seCount == 1)
                {
                    SoundManager.PlaySE("EnemyAttack010");
                    seCount  = 0;
                }else
                {
                    seCount++;
                }
			}

			attackCount++;

			//次のフレームいくまで待機する
			yield return new WaitForSeconds ( frameWaitTime );
		}

		ChangeAnime ( "walk" );
		isAttacking	= false;

		// Called directly rather than as an animation callback, so both arguments are null.
		ChargeEnd ( null, null );
	}


	public bool ChargeEnd (Script_SpriteStudio_Root InstanceRoot, GameObject objectControll) {
		//ファンクションの初期化
		ssPartsRoot.FunctionPlayEnd = null;
		//次は上を演出する
		isAttackUp				= !isAttackUp;

		//エタリがのために
		canAttack				= true;

		return true;
	}

	/// <summary>エネミー毎のアニメーション処理</summary>
	protected override void _Animation_Idling()
	{

		// While an attack is in progress, the idle logic leaves the charge and attack clips alone.
		if (canAttack == false)
		{
			return;
		}


        //待機処理の分岐
        //未スタートの場合は処理を行わない
        if (isStarted == false)  {
			ChangeAnime ( "wait" );
		}
        //かつ死んでいない場合
        else if ( !isDead ) {

            string ani = "wait";

			if (enemyGround.OnGround())
			{
				switch (moveDirection)
				{
					case 1:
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
			}
			else
			{
				ani = isFalling ? "dead" : "jump";
			}

            ChangeAnime ( ani );

		} else {

            //死んでいるときのアニメを流す
            if ( damage_animae != null ){
                // The dead clip plays only when a damage animation is assigned.
                ChangeAnime ( "dead" );
			}
		}
	}

	/// <summary>攻撃チャージ</summary>
	virtual protected void AttackCharging () {

		//死んでいなかったら
		if ( isDead == false ) {

			// The charge clip and the attack coroutine start together, and the coroutine does not
			// fire until its 0.4 s delay has passed.
			if ( isAttackUp == true ) {
				ChangeAnime ( "attackChargeVertical" , 1 );
			} else {
				ChangeAnime ( "attackChargeHorizontal" , 1 );
			}

            //攻撃を開始する
            StartCoroutine ( ThrowingAttack () );
		}
	}
    #endregion
	#endregion

	#endregion
}
