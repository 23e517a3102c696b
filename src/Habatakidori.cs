/*
 * Makes a hovering enemy sway around its start position until a collider tagged PlayerHead stays
 * in its trigger. It then plays a charge animation, fires wind projectiles the way it faces for a
 * timed period, and goes back to swaying after a short cool-down. StatusUpdate runs a three-state
 * machine (Move, Attack, ChangeWing) each frame. Animation end callbacks set on
 * ssPartsRoot.FunctionPlayEnd move it forward: AttackChargeEnd starts the attack timer and the
 * ReleaseWind coroutine, and ChangeWingEnd returns to Move and starts Research. canSearch is
 * cleared in ChangeWing and set again by Research after ResearchTime seconds, so OnTriggerStay2D
 * cannot start a new attack straight away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// はばたきどり
/// 襲ってくると
/// 襲ってこない時は
/// </summary>
public class Habatakidori : EnemyBase {

	#region 変数

	/// <summary>
	/// Current phase: OnTriggerStay2D moves it from Move to Attack, StatusUpdate moves it from
	/// Attack to ChangeWing when attackTimer expires, and ChangeWingEnd sets it back to Move.
	/// </summary>
	public HabatakidoriState	state;
	public enum HabatakidoriState	{
		Move,
		Attack,
		ChangeWing,
	}

	[SerializeField] private SsAnimation	attackAnimation;
	[SerializeField] private SsAnimation	chargeOugiAnimation;
	[SerializeField] private SsAnimation	chargeWingAnimation;
	[SerializeField] private SsAnimation	standAnimation;

	/// <summary>
	/// moveDistance and moveForce are multiplied together in StatusUpdate, so they scale both the
	/// frequency of the horizontal sway and the height of the vertical sway.
	/// </summary>
	[SerializeField] private float			moveDistance;
	[SerializeField] private float			moveForce;
	[SerializeField] private float			attackTime;
	/// <summary>
	/// Set by AttackChargeEnd once the charge animation ends; while it is true, ReleaseWind keeps
	/// spawning projectiles and StatusUpdate polls attackTimer instead of restarting the charge.
	/// </summary>
	public bool								isAttack;
	/// <summary>
	/// Phase of the sway; it grows by Time.deltaTime * moveSpeed on each Move frame and is never
	/// reset, so after an attack the sway continues from where it stopped.
	/// </summary>
	private float							timeLine;

	[SerializeField] private GameObject		waterSpawnPosition;
	[SerializeField] private GameObject		weaponObject;
	[SerializeField] private float			windSpeed;
	/// <summary>
	/// True when the player's x is less than this enemy's x; CheckFacingRight recomputes it on
	/// every active update.
	/// </summary>
	private bool							onPlayersRight;

	public float							ResearchTime		= 1.0f;
	private bool							canSearch			= true;


	/// <summary> 攻撃待機時間 </summary>
	[SerializeField] private float attackWaitTime;

	/// <summary> 風の押力 </summary>
	[SerializeField] private float windPressPower;
	#endregion

	#region アクセサー
	public HabatakidoriState State
	{
		get { return state; }
		set { state = value; }
	}

	public SsAnimation AttackAnimation
	{
		get { return attackAnimation; }
		set { attackAnimation = value; }
	}

	public SsAnimation ChargeOugiAnimation
	{
		get { return chargeOugiAnimation; }
		set { chargeOugiAnimation = value; }
	}

	public SsAnimation ChargeWingAnimation
	{
		get { return chargeWingAnimation; }
		set { chargeWingAnimation = value; }
	}

	public SsAnimation StandAnimation
	{
		get { return standAnimation; }
		set { standAnimation = value; }
	}

	public float MoveDistance
	{
		get { return moveDistance; }
		set { moveDistance = value; }
	}

	public float MoveForce
	{
		get { return moveForce; }
		set { moveForce = value; }
	}

	public float AttackTime
	{
		get { return attackTime; }
		set { attackTime = value; }
	}

	public bool IsAttack
	{
		get { return isAttack; }
		set { isAttack = value; }
	}

	public float TimeLine
	{
		get { return timeLine; }
		set { timeLine = value; }
	}

	public GameObject WaterSpawnPosition
	{
		get { return waterSpawnPosition; }
		set { waterSpawnPosition = value; }
	}

	public GameObject WeaponObject
	{
		get { return weaponObject; }
		set { weaponObject = value; }
	}

	public float WindSpeed
	{
		get { return windSpeed; }
		set { windSpeed = value; }
	}

	public bool OnPlayersRight
	{
		get { return onPlayersRight; }
		set { onPlayersRight = value; }
	}

	public float AttackWaitTime
	{
		get { return attackWaitTime; }
		set { attackWaitTime = value; }
	}

	public float WindPressPower
	{
		get { return windPressPower; }
		set { windPressPower = value; }
	}

	#endregion

	#region 内部変数

    //プレイヤーの情報
    private PlayerControl playerControl;
	private CommonLib.Timer attackTimer;


	//開始関数
	protected override void Start() {
		//継承開始関数
		base.Start();

        //プレイヤーのコントロール
		GameObject objPlayer = GameObject.FindWithTag ("Player");

		if ( objPlayer != null ) {
			//取得
			playerControl	= objPlayer.GetComponent<PlayerControl> ();
		}
        
		//自身の初期位置を保存
        startPos	= this.transform.position;

        //攻撃タイマー
        attackTimer		= new CommonLib.Timer ();
		// The timer length is copied once here as a float, so changing AttackTime after Start has
		// no effect on it.
		attackTimer.waitingTime	= AttackTime;

        ChangeAnime("moving");
	}

	// ゲームクラス制御波処理
	//戻り値は状態
	protected override bool	StatusUpdate() {
		// The state machine runs only when the base update reports true, and that result is
		// returned unchanged.
		bool isUpdate	= base.StatusUpdate ();
		if ( isUpdate == true ) {
			// Facing is fixed before the state logic, so ReleaseWind always fires toward the
			// player's side.
			CheckFacingRight ();
			switch ( State ) {
				case HabatakidoriState.Move:
					//巡回中
					ChangeAnime("moving");

					//移動処理

					//次に演算を行う量
					Vector3 nextMoveForce	= Vector3.zero;
					//Timelineを計算する
					TimeLine	+= Time.deltaTime * moveSpeed;
					//サイン波から横揺れを取得
					nextMoveForce.x	= Mathf.Sin ( TimeLine * moveDistance * MoveForce ) * 1.0f ;
					//コサイン波から縦揺れを取得
					nextMoveForce.y	= Mathf.Sin ( TimeLine ) * 1.0f * moveDistance * MoveForce;

					// Position is set from startPos each frame, not moved relatively, so the sway
					// cannot drift. Example: with moveDistance 1, MoveForce 2 and TimeLine 0.5, x
					// = sin(0.5 * 1 * 2) ≈ 0.84 and y = sin(0.5) * 2 ≈ 0.96; x always stays within
					// ±1 while y spans ±moveDistance * MoveForce.
					this.transform.position	= startPos + nextMoveForce;
					
					break;

				case HabatakidoriState.Attack:

					// Until the charge animation ends, this branch registers AttackChargeEnd and
					// requests the one-shot charge animation on every frame.
					if ( IsAttack == false  ) {
						//アニメーション完了で遷移の処理
						ssPartsRoot.FunctionPlayEnd = AttackChargeEnd;
						
						ChangeAnime ( "chargeOugi" , 1 );
					} else {

						// attackTimer was reset in AttackChargeEnd. When it expires, clearing
						// IsAttack also ends the ReleaseWind loop on its next pass.
						if ( attackTimer.Update () == true ) {
							//攻撃が終了
							State = HabatakidoriState.ChangeWing;
							IsAttack = false;
						} else {
							//波アニメーション開始
							ChangeAnime ( "chargeOugi" );
						}
					}
					break;
				case HabatakidoriState.ChangeWing:

					// Blocks OnTriggerStay2D, so PlayerHead contact cannot restart the attack
					// during the wing change or the Research delay that follows.
					canSearch = false;

					// Assigned again on every ChangeWing frame; ChangeWingEnd clears it when the
					// one-shot animation ends.
					ssPartsRoot.FunctionPlayEnd = ChangeWingEnd;
					ChangeAnime ( "moving" , 1);
					break;

				default:
					break;
			}
		}

		return isUpdate;
	}
		
	//解凍アニメーションの終了処理
	private bool AttackChargeEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
	{
		//データをしょきか
		ssPartsRoot.FunctionPlayEnd	= null;

		// The callback is cleared first so it does not fire again on later animation ends; the
		// timer reset then starts the attack period counted in StatusUpdate.
		IsAttack		= true;
		attackTimer.TimerReset ();

        StartCoroutine ( ReleaseWind () );
		return true;
	}
		
	private bool ChangeWingEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
	{
		//ファンクション初期化
		ssPartsRoot.FunctionPlayEnd	= null;
        
		State = HabatakidoriState.Move;

        // The state is already Move, but searching stays off until Research sets canSearch after
        // ResearchTime seconds.
        StartCoroutine ( Research () );

		return true;
	}

	private void OnTriggerStay2D( Collider2D col )
	{
		// Only runs while the game is playing and searching is allowed. Only Move changes to
		// Attack, so PlayerHead contact during Attack or ChangeWing is ignored.
		if ( GameManager.IsPlaying()	 && canSearch == true ) {
			switch (col.tag) {

			case "PlayerHead":
				//攻撃
				switch ( State )	{
					//移動中だったら
					case HabatakidoriState.Move:
						State	= HabatakidoriState.Attack;
						break;
				}
				break;
			}
		}
	}


	private void CheckFacingRight () {

		// If the player is to the left, the enemy must not face right; otherwise it must face
		// right. Reversal is called only when the current facing disagrees.
		OnPlayersRight		= 	playerObj.transform.position.x < transform.position.x ;

		if ( OnPlayersRight ) {
			if ( IsFacingRight == true ) {
				Reversal ();
			}
		} else {
			if ( IsFacingRight == false ) {
				Reversal ();
			}
		}
	}


	IEnumerator Research () {

		/// 待機
		yield return new WaitForSeconds ( ResearchTime );

		canSearch	= true;

		yield return null;
	}

	/// <summary>ウィングで風を放つ</summary>
	IEnumerator ReleaseWind () {
		
		float		countDeltaTime	= 0.0f;
		int			seCount			= 0;

		// Runs once per frame until the enemy dies or StatusUpdate clears IsAttack when
		// attackTimer expires.
		while ( isDead	== false && IsAttack == true) {

			//ウィングで風を放つ
			if ( AttackWaitTime <= countDeltaTime ) {

				countDeltaTime		= 0.0f;

				//風オブジェクトを生成
				Vector3	spawnPosition	= WaterSpawnPosition.transform.position;

				GameObject weapon	= Instantiate ( weaponObject, spawnPosition, Quaternion.identity );
				// Horizontal speed is half of WindSpeed, with the sign set by facing; the vertical
				// speed is 0.
				weapon.GetComponent<Rigidbody2D> ().velocity	= new Vector2( WindSpeed * 0.5f *  ( IsFacingRight == true ? 1 : -1 ) , 0 );

				// seCount cycles 0, 1, 2, so the sound plays on every third spawn: the first two
				// spawns increment it and the third plays the sound and resets it.
				if(seCount == 2)
				{
					SoundManager.PlaySE("EnemyAttack001");
					seCount  = 0;
				}
				else
				{
					seCount++;
				}
			}

			countDeltaTime	+= Time.deltaTime;

			yield return null;
		}
	}

	#endregion
}
