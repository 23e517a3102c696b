/*
 * Drives a 2D side-scrolling player character: it reads keyboard, gamepad or on-screen input,
 * moves a Rigidbody2D, and handles jumps, wall kicks, dashing, damage, death and the stage-clear
 * walk. Update runs StateUpdate, which polls input, refreshes the ground and front sensors and
 * tracks dash timing, and then runs the animation delegate. FixedUpdate turns the resulting
 * direction, dash and jump flags into velocities and forces, and caps them. ChangeState plays a
 * timed costume-change sequence and then calls UpdateStatus, which swaps the SpriteStudio
 * animation root and the physics values for the new form. init must run after Awake, before play,
 * because it finds StageLogic, sets HP and wires the input callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Utilities.Nintsuku;

public class PlayerControl : MonoBehaviour
{
	/// <summary>
	/// Runs once per Update for animation. Awake sets it to _Animation_, _Animation_Dead clears it,
	/// and _Animation_AttackFinished restores it.
	/// </summary>
	private VoidDelegate animationUpdate;

	/// <summary>
	/// コントロールの状態.
	/// </summary>
	public enum PlayerState
	{
		/// <summary>
		/// Each form has its own animation root (normal, dash, attack, jump), which UpdateStatus
		/// selects along with its movement and jump values.
		/// </summary>
		NORMAL,
		DASH,
		ATTACK,
		JUMP
	}

	/// <summary>
	/// 初期状態.
	/// </summary>
	public PlayerState state = PlayerState.NORMAL;

	/// <summary>
	/// The type.
	/// </summary>
	public PlayerType type = PlayerType.Nindo;

  /// <summary>
  /// The DEFAU l t_ MA x_ SPEED.
  /// </summary>
	public float DefaultMaxSpeed = 6.0f;

  /// <summary>
  /// The DEFAU l t_ MA x_ MOV e_ SPEED.
  /// </summary>
	public float DefaultMaxMoveSpeed = 10.0f;

  /// <summary>
  /// The DEFAU l t_ TO p_ SPEE d_ INTERVAL.
  /// </summary>
	public float DefaultTopSpeedInterval = 1f;

  /// <summary>
  /// The DEFAU l t_ JUM p_ FORCE.
  /// </summary>
	public float DefaultJumpForce = 600;

  /// <summary>
  /// The H i g h j u m p f o r c e.
  /// </summary>
	private float HighJumpForce = 970;

  /// <summary>
  /// The DEFAUL t_ HP.
  /// </summary>
  const int DefaultHP = 2;

  /// <summary>
  /// The DEFAULT invincible INTERVAL.
  /// </summary>
  const float DefaultInvincibleInterval = 1.5f;
  /// <summary>
  /// プレイアイテムによる無敵時間
  /// </summary>
  const float PlayItemInvincibleInterval = 10.0f;

  /// <summary>
  /// The current jump force.
  /// </summary>
  public float CurrentJumpForce;

  /// <summary>
  /// The fall speed limiter.
  /// </summary>
  const float FallSpeedLimiter = -15.0f;

  /// <summary>
  /// Loaded from Resources in Awake.
  /// </summary>
  private GameObject lifeUpEffect;

  /// <summary>
  /// Prefab loaded in Awake and spawned at the player's position when the dummy item absorbs a hit
  /// in TakeDamage.
  /// </summary>
  private GameObject Dummy;

	/// <summary>
	/// The input controller.
	/// </summary>
	public InputController inputController;

  /// <summary>
  /// Set in init to DefaultHP plus GameManager.ExtraHP; TakeDamage lowers it by one per unblocked
  /// hit and calls Death at zero.
  /// </summary>
  public int HP;

	//ＳｐｒｉｔｅＳｔｕｄｉｏるーと
	public Script_SpriteStudio_Root ssPartsRoot;//ポーズの基底。キャラ毎に割り当てられる。
	public Script_SpriteStudio_Root normal;
	public Script_SpriteStudio_Root jump;
	public Script_SpriteStudio_Root attack;
	public Script_SpriteStudio_Root dash;
	public Script_SpriteStudio_Root change;
	public GameObject ChangeFront;
	//ＳｐｒｉｔｅＳｔｕｄｉｏアイコン
	public SsSprite ssSprite;

	public GameObject NigeNeko;

	public GameObject nekoSpawnPosition;

	public float nekoVelocityRight = 300f;

	public float nekoAddForceUp = 100f;

	/// <summary>
	/// The playe r_ body.
	/// </summary>
	public PlayerBody playerBody;

	/// <summary>
	/// The playe r_ head.
	/// </summary>
	public GameObject playerHead;

	/// <summary>
	/// The playe r_ foot.
	/// </summary>
	public GameObject playerFoot;

	/// <summary>
	/// The playe r_ ground.
	/// </summary>
	public PlayerGround playerGround;

  /// <summary>
  /// The shuriken delegate.
  /// </summary>
  public BoolDelegate ShurikenDelegate;

	/// <summary>
	/// The playe r_ attack.
	/// </summary>
	public PlayerAttack playerAttack;

	/// <summary>
	/// The is press attack.
	/// </summary>
	private bool isPressAttack = false;

	/// <summary>
	/// The is attac k_ acquired.
	/// </summary>
	private bool isAttackItemAcquired = false;

	/// <summary>
	/// The playe r_ front.
	/// </summary>
	public PlayerFront playerFront;

	//壁ジャンプの挙動ステータス
	private WallJumpState wallJumpState = WallJumpState.Nothing;

	//ダッシュエフェクト
	public GameObject dashEffectPref;
	public ParticleSystem slipOffEfectPref;
	//変動したゲームオブジェクトを保持するタイプのエフェクト
	private ParticleSystem effectContainer;
	/// <summary>
	/// Guards DashEffect so that only one dash particle object exists at a time; it is set when the
	/// effect spawns and cleared when it is torn down.
	/// </summary>
	private bool onDashEffect = false;
	private bool onSlipOffEffect = false;
	//キャラの向きが右ならtrue, 左ならfalse
	private bool isFacingRight = true;
	/// <summary>
	/// Flipped only by HorizontalReversal, together with the sign of localScale.x, so the flag and
	/// the sprite's facing stay in step.
	/// </summary>
	public bool IsFacingRight { get { return isFacingRight; } }

	//強制除去ステータス
	private bool isForcedRemoval = false;

	//無敵ステータス
  private bool isInvincible = false;
  /// <summary>
  /// True while an OnInvincibleState coroutine runs or after SetForciblyInvincible; while it is
  /// set, TakeDamage does nothing.
  /// </summary>
  public bool IsInvincible { get { return isInvincible; } set { isInvincible = value; } }

  //ジャンプ押下ステータス
  public bool isPressJump = false;

	//ジャンプ中のステータス
	private bool isJumping = false;
  //落下中のステータス
	private bool isFalling = false;
	//長押しサポート用ジャンプ加算カウント
	private int jumpUPCount = 0;
	//アニメーション固定フラグ
	private bool isAnimationLocked = false;
	//ジャンプした時の坂ステータス
	public SlopeState slopeJumpState = SlopeState.Unslope;
	//HardModeでダッシュを維持する時間
	private float runningInterval = 0.0f;
	//ダッシュモーションのステータス
	private bool isDashing = false;
	//ダッシュを止めるまでの時間
	private float decayValue = 0.0f;
	//死亡ステータス
	public bool isDied = false;
	//時間で死亡するかどうか
	public bool isUseTimeCount = false;
  //ダメージ中
  private bool isDamageContinue = false;
  //リアルタイムで着替えをしたか
  private bool isCostumeChanged = false;
	//キャラの移動向き
	private HorizontalState direction = HorizontalState.Neutral;
	//ジャンプボタンが離された事を検出する
	private bool isJumpButtonRelease = true;

	//セレクトシーンのモード true = お着替えモード
	public bool IsSelectMode = false;
	//ゲームパッドを使用しているか
	private bool UseGamePad = false;

  //お着替えするモーション
  private SsAnimation normalStand;
  private SsAnimation nekoStand;


  /// <summary>
  /// Fetched in Awake; every movement, gravity and force change in this class goes through it.
  /// </summary>
  public Rigidbody2D rigid;

  [Header("お着替えタイム")]
	public float ChangingTime = 2.5f;

	[Header("お着替え無敵時間")]
	public float ChangedInvisibleTime = 3f;

  /// <summary>
  /// Position captured when a costume change starts; Update pins the player there until isChanging
  /// clears.
  /// </summary>
  private Vector3 changingPosition;


	/// <summary>
	/// Found in init; TakeDamage uses its status header to show HP, so init must have run before
	/// any damage.
	/// </summary>
	private StageLogic stageLogic;

  /// <summary>
  /// Handle to the invincibility coroutine started by TakeDamage, kept so SetForciblyInvincible can
  /// stop it.
  /// </summary>
  private Coroutine invincibleCoroutine;

  /// <summary>
  /// お着替え中か
  /// </summary>
  public bool isChanging = false;

  //プレイヤーの入力を受け付けるか
  public bool CheckPlayerInput = true;

	//キーボード入力ステータス
	private bool isInputKeyboad = false;
	//ダッシュ開始時にスピードを出す。
	private bool isRunningStart = false;
	//クリア時のフラグポール制御フラグ
	private bool isClearFlag = false;
  /// <summary>
  /// ブレーキ時の値減衰
  /// </summary>
  private bool onBraking = false;
  /// <summary>
  /// 最大とび回数まで上がれるか
  /// </summary>
  public bool CanJumpForce = false;

  /// <summary>
  /// 連続ジャンプ
  /// </summary>
  private bool continueJump = false;
  //足ジャンプのステータス
  private bool isFootStamping = false;

  //ダッシュエフェクトの位置補正値
  public Vector3 dashEffectPosition;

  /// <summary>
  /// With Force set and the same state, only UpdateStatus reruns (TakeDamage uses this to reset the
  /// current form). A different state plays the full change sequence first.
  /// </summary>
  public void ChangeState(PlayerState nextState, bool Force = false)
	{
		// Asking for the current state without Force does nothing, so repeated requests cannot
		// restart the sequence.
		if (nextState == state && !Force)
		{
			return;
		}

		if (nextState != state)
		{
			#region お着替え移行前処理
			//すべてのコールチンを強制停止・エフェクト破棄
			StopAllCoroutines();
			// StopAllCoroutines has just killed any braking, wall-jump or invincibility coroutine,
			// so the flags those coroutines would have cleared are reset here by hand.
			onBraking = false;
			isForcedRemoval = false;
			wallJumpState = WallJumpState.Nothing;
			if (effectContainer != null)
			{
				Destroy(effectContainer);
			}

      //お着替え用SE
      SoundManager.PlaySE("PlayerChange");
      SoundManager.PlaySE("Gimmick041");

			//ダメージ中ステータスをリセット
      isInvincible = false;

			//お着替えのモーションが実行されるまでのカバー（保険）
			ssPartsRoot.enabled = true;
			// The change animation sits two levels up under its own container, which is shown for
			// the sequence and hidden again in the callback.
			change.gameObject.transform.parent.parent.gameObject.SetActive(true);

			//お着替え用アニメーションコントローラーをセット・IsIgnorePauseでエディタ上でもアニメを再生できる
			change.isIgnorePause = true;
			ssPartsRoot.isIgnorePause = true;
			// The change animation and the current root ignore pause, so they keep playing even
			// when the game is paused.
			change.AnimationPlay(0, 1, -1, 0);

			//入力を止めて、お着替えモーション中に出る盾を表示
			CheckPlayerInput = false;

			// The shield effect is placed one unit further along z than the change animation.
			var effectpos = change.transform.position;
			effectpos.z += 1;

			var effect = Instantiate(ChangeFront, effectpos, Quaternion.identity) as GameObject;
			effect.transform.localScale = change.gameObject.transform.lossyScale;
			effect.transform.SetParent(change.transform.parent);

			isChanging = true;

			var gravity = rigid.gravityScale;
			// Gravity is zeroed and velocity cleared so the player hangs in place during the
			// change; UpdateStatus later sets gravityScale for the new form.
			rigid.gravityScale = 0;
			rigid.velocity = Vector2.zero;

			changingPosition = transform.position;

			// Colliders are turned off so nothing can hit the player mid-change; the callback
			// turns them back on.
			foreach (var col in GetComponentsInChildren<Collider2D>())
			{
				col.enabled = false;
			}

      GameManager.Instance.isChangingPlayer = true;

#region キツネさんへ
			//お着替えタイムほど待機して、
			CoroutineCommon.CallWaitForSecondsIgnoreTimescale(ChangingTime, () =>
			{
				//UpdateStatus実行(この時点でキャラの切り替えが行われる)
				UpdateStatus(nextState);

				//スローモーションで演出してたので戻してあげる
				Time.timeScale = GameMaster.Instance.GameTimeScale;

				//着替えモーション中に表示していた盾を消す。
				Destroy(effect);

				isChanging = false;
        GameManager.Instance.isChangingPlayer = false;

        //お着替え実行後に、当たり判定を元に戻して無敵にする。
        foreach (var col in GetComponentsInChildren<Collider2D>())
        {
          col.enabled = true;
        }

        CheckPlayerInput = true;

        change.gameObject.transform.parent.parent.gameObject.SetActive(false);
        // After the change the player gets ChangedInvisibleTime seconds of blinking invincibility.
        StartCoroutine(OnInvincibleState(ChangedInvisibleTime));
			});
#endregion
      #endregion
		}
		else
		{
			UpdateStatus(nextState);
		}
	}

	/// <summary>
	/// Always drops the attack item first and resets jump force, gravity (3) and move speed (8).
	/// Each state then overrides some of these before the animation root is swapped and state is
	/// stored.
	/// </summary>
	public void UpdateStatus(PlayerState nextState)
	{
    AttackItemLost();

    CurrentJumpForce = DefaultJumpForce;
    rigid.gravityScale = 3f;

		//移動スピードの初期化
		DefaultMaxMoveSpeed = 8;

		//遷移先ステートによって再生するアニメーションと、パラメータを調整する
		switch (nextState)
		{
			case PlayerState.NORMAL:
				ssPartsRoot = normal;
				break;

			case PlayerState.JUMP:
				// The jump form uses the higher jump force (970 vs 600) and half the normal
				// gravity, which gives it a higher, floatier jump.
				CurrentJumpForce = HighJumpForce;
				rigid.gravityScale = 1.5f;
				ssPartsRoot = jump;
				break;

			case PlayerState.ATTACK:
				// Only the attack form keeps a weapon, because AttackItemLost ran above.
				AttackItemGet(PlayerWeapon.Shuriken);
				ssPartsRoot = attack;
				break;

			case PlayerState.DASH:
				DefaultMaxMoveSpeed = 12;
				ssPartsRoot = dash;
				break;
		}

		ChangeAnimationRoot();

		state = nextState;
	}

	/// <summary>
	/// Hides the parent objects of all four form roots, then shows only the one for ssPartsRoot.
	/// The change root is not part of this set.
	/// </summary>
	private void ChangeAnimationRoot()
	{
		normal.gameObject.transform.parent.gameObject.SetActive(false);
		jump.gameObject.transform.parent.gameObject.SetActive(false);
		attack.gameObject.transform.parent.gameObject.SetActive(false);
		dash.gameObject.transform.parent.gameObject.SetActive(false);

    ssPartsRoot.gameObject.transform.parent.gameObject.SetActive(true);
	}

	void Awake()
	{
		animationUpdate = _Animation_;

    // Both prefabs are loaded once here and reused for the lifetime of the component.
    lifeUpEffect = Resources.Load<GameObject>("Effects/1up");

    Dummy = Resources.Load<GameObject>("PlayItem/Dummy");

    CurrentJumpForce = DefaultJumpForce;
    rigid = GetComponent<Rigidbody2D> ();
	}

  /// <summary>
  /// Must be called before play starts; it locates StageLogic and the InputController and seeds HP
  /// and invincibility. Nothing here runs automatically.
  /// </summary>
  public void init()
  {
    stageLogic = FindObjectOfType<StageLogic>();

    HP = DefaultHP + GameManager.Instance.ExtraHP;

    stageLogic.statusHeader.SetLife(HP);

    // Registers an empty callback for the one-life-up event.
    GameManager.SetOneLifeUpDelegate(
      () =>
      {

      }
  );

    // パッド以外の操作系統初期化
    inputController = FindObjectOfType<InputController>();

    if ( inputController != null ) {
      // The attack button starts disabled; AttackItemGet turns it on and AttackItemLost turns it
      // off.
      inputController.attackButtonEnable = false;

      inputController.SetInputHorizontalDelegate(InputHorizontal);

      // The on-screen buttons only store their state here; CheckInput reads these flags each frame
      // and acts on them.
      inputController.inputAttackButton = (bool isInput) => {
        isPressAttack = isInput;
      };

      inputController.inputJumpButton = (bool isInput) => {
        isPressJump = isInput;
      };
    }

    // 武器取得状態で、ステージ開始時に反映
    if(Application.loadedLevelName == "Level")
    {
      // Carried-over items are applied in the "Level" scene: a weapon from item 1, and either a 10
      // s (item 4) or a 1.5 s start-of-stage invincibility.
      if(GameManager.PlayItemState1 != PlayItem.State.UnSet)
      {
        AttackItemGet(PlayerWeapon.Shuriken);
      }

      if(GameManager.PlayItemState4 != PlayItem.State.UnSet)
      {
        StartCoroutine(OnInvincibleState(PlayItemInvincibleInterval));
      }
      else
      {
        StartCoroutine(OnInvincibleState(DefaultInvincibleInterval));
      }
    }
      
    isDied = false;
  }

	// Update is called once per frame
	void Update()
  {
		// During a costume change the body is pinned to changingPosition with zero velocity, and
		// no input, state or animation update runs.
		if (isChanging)
		{
			transform.position = changingPosition;
			rigid.velocity = Vector2.zero;

			return;
		}


		// Stateに基づいた処理の呼び出し
		StateUpdate();
		// Animation 処理
		if (animationUpdate != null) animationUpdate();

		// The timer check below only applies when this flag is set.
		if (!isUseTimeCount)
		{
			return;
		}

		// isDied keeps Death from firing more than once once the time score reaches zero.
		if (GameManager.GetNewTimeScoreValue() <= 0 && GameManager.IsStartedWorld && !isDied)
		{
			Death();
		}
	}

	/// <summary>
	/// Picks the input source each frame: with no touches it reads Unity's input axes and buttons,
	/// and with touches it relies on the on-screen InputController callbacks.
	/// </summary>
	private void CheckInput()
	{
		if (Input.touchCount == 0)
		{
			if (CheckPlayerInput)
			{
				isInputKeyboad = true;
				if ( inputController != null ) {
					// Detaches the on-screen horizontal callback so it cannot override the
					// keyboard axis while keys are in use.
					inputController.SetInputHorizontalDelegate(null);
				}

				// GetAxisRaw returns -1, 0 or 1, which is cast straight to HorizontalState.
				if (!UseGamePad) InputHorizontal((HorizontalState)Input.GetAxisRaw("Horizontal"));

				if (!GameMaster.isMobile())//エディタと通常PCの時
				{
					PressAttackButton(Input.GetButton("Fire1"));
					isPressJump = Input.GetButton("Jump");
				}
				else if (!UseGamePad)//iOSのキーボード操作
				{
					// On mobile without a gamepad, the button mapping differs from desktop: Fire2
					// attacks and Fire1 jumps.
					PressAttackButton(Input.GetButton("Fire2"));
					isPressJump = Input.GetButton("Fire1");
				}
			}
		}
		else
		{
			isInputKeyboad = false;
			if ( inputController != null ) {
				// When a touch appears, the on-screen horizontal callback is reattached, but only
				// if it is currently missing.
				if ( inputController.inputHorizontalButton == null ) {
					inputController.SetInputHorizontalDelegate(InputHorizontal);
				}
			}
		}

		// A held on-screen attack button requests an attack every frame; PressAttackButton decides
		// whether a throw actually happens.
		if (isPressAttack)
		{
			PressAttackButton(true);
		}

		// Called every frame with the current button state so PressJumpButton can detect when the
		// button is pressed and released.
		PressJumpButton(isPressJump);
	}

	/// <summary>
	/// iOS　GemePad入力
	/// </summary>
	private void InputiOSGamePad()
	{
 
	}

	/// <summary>
	/// 状態毎の制御を行う
	/// </summary>
	private void StateUpdate()
	{
		// Input runs first, so the sensors and dash logic below see this frame's direction.
		CheckInput();

		playerGround.StatusUpdate();
		playerFront.StatusUpdate(direction);

		// Falling is latched on any downward velocity and cleared only on landing; the pair
		// isJumping plus isFalling marks the top of a jump.
		if (rigid.velocity.y < 0)
		{
			isFalling = true;
		}
		//mainCol が地面に当たってたら
		if (playerGround.IsGround)
		{
			// On the ground the air-speed penalty shrinks by 0.5 per frame, so a full 2.5 penalty
			// is gone after 5 grounded frames.
			if (decayValue > 0)
			{
				//減速減衰値がある場合は減衰させる。
				decayValue -= 0.5f;
			}
			else
			{
				decayValue = 0;
			}


			if (isJumping && isFalling)
			{
				isJumping = false;
			}

			// Landing clears the slope recorded at take-off, so slope speed bonuses only apply to
			// jumps.
			slopeJumpState = SlopeState.Unslope;
			//ジャンプ状態解除
			isFalling = false;
			jumpUPCount = 0;
			//入力方向がニュートラルだったら 、
			if (direction == HorizontalState.Neutral)
			{
				runningInterval = 0;
				isDashing = false;
				isRunningStart = false;

				DashEffect(false);
			}
			else if (GameManager.IsPlaying())
			{
				//isDashing false ( ダッシュ中ではない ） 場合
				if (!isDashing)
				{
					//ブレーキ中は、一定時間のみ表示にする
					if (!onBraking)
					{
						DashEffect(false);

						//移動量が 0 ではない場合　(移動中)
						if (rigid.velocity.x != 0)
						{
							// Walking time builds up toward a dash. With DefaultTopSpeedInterval
							// 1, after just over a second of continuous movement isDashing turns
							// on and the interval restarts.
							runningInterval += Time.deltaTime;

							//DefaultTopSpeedInterval
							if (runningInterval > DefaultTopSpeedInterval)
							{
                runningInterval = 0;
								isDashing = true;
								DashEffect(true);
							}
						}
					}
					else
					{
						// While braking, the dash effect shows only on the ground.
						if (!isJumping)
						{
							DashEffect(true);
						}
						else
						{
							DashEffect(false);
						}
					}
				}
				else if (state == PlayerState.DASH)
				{
					//LP-43 追記
					DashEffect(true);
          SoundManager.PlayLoopSE("se_hasiri");
				}
			}
			else
			{
				DashEffect(false);
			}
		}
		else
		{
      if (isJumping && isFalling)
			{
				isJumping = false;
				if (state == PlayerState.JUMP)
				{
					// Once a jump-form jump passes its peak, gravity drops back from the 4 set in
					// Jumping to the form's 1.5.
					rigid.gravityScale = 1.5f;
				}
			}

			isRunningStart = false;

			// Passes whether there is no wall ahead to the ground sensor while airborne.
			playerGround.OnGrounder(!playerFront.IsFrontWall);

			// 地面についていない状態
			if (isDashing)
			{
				DashEffect(false);

				// 入力方向がニュートラルだったら 、
				if (direction == HorizontalState.Neutral)
				{
					runningInterval = 0;
					isDashing = false;
				}
			}

			if (wallJumpState == WallJumpState.Nothing)
			{
				//空中にいる場合、ダッシュスピード・一定値以上の場合、ダッシュを減衰させる
				if (Mathf.Abs (rigid.velocity.x) >= (DefaultMaxSpeed + DefaultMaxMoveSpeed) / 2) {
					if( decayValue >= 2.5f ) {
						decayValue = 2.5f;
					} else {
						decayValue += 0.25f;
					}
				} else {
					if( decayValue > 0 ) {
						decayValue -= 0.5f;
					} else {
						decayValue = 0;
					}
				}
			}
		}

		if (!onBraking)
		{
			// A full stop outside braking resets the walk timer and the dash, so the build-up
			// toward a dash starts over from zero.
			if (rigid.velocity.x == 0)
			{
				runningInterval = 0;
				isDashing = false;
				DashEffect(false);
			}
		}

		// Copies the dash flag to PlayerAttack on every update.
		playerAttack.isDashing = isDashing;
	}
    
  /// <summary>
  /// 坂の継ぎ目で一時的に重力を強める
  /// </summary>
  private IEnumerator DoGravityLoad()
  {
    // If gravity is already 30 (another instance of this coroutine is running), 3 is restored
    // instead, so the temporary value cannot become permanent.
    float before = 3f;

    if ( rigid.gravityScale != 30f )
    {
      before = rigid.gravityScale;
    }

    rigid.gravityScale = 30f;

    float timeInterval = 0;
    // Heavy gravity lasts at most 0.1 s and ends early on a jump or when the ground is lost, which
    // would otherwise drag the jump down.
    while (timeInterval < 0.1f)
    {
      timeInterval += Time.deltaTime * 1f;

      if ( isJumping || !playerGround.IsGround )
      {
        break;
      }
      yield return null;
    }

    rigid.gravityScale = before;
  }

	/// <summary>
	/// 一定間隔で呼ばれる処理。
	/// </summary>
	void FixedUpdate()
	{
		switch (GameManager.GetGamePlayState())
		{
			case GamePlayState.Play:
				// Applies this frame's direction, dash and jump flags as physics values, then
				// clamps the speed. Only the Play and Clear game states are handled.
				if (playerGround.IsGround)
				{
					// Playerが地面に足をついている場合の処理
					if (isJumping)
					{
						//ジャンプした直後の速度が完全にリセットされない処理を追加
						if (rigid.velocity.y > 12f && state != PlayerState.JUMP)
						{
							rigid.velocity = new Vector2(rigid.velocity.x, 12);
						}
					}
					else
					{
						// When grounded and not jumping, any upward velocity is removed so the
						// player does not pop off bumps or slope tops.
						if (rigid.velocity.y > 0)
						{
							rigid.velocity = new Vector2(rigid.velocity.x, 0);
						}

						if (playerGround.IsGround && playerGround.slopeState == SlopeState.Unslope)//通常の地面の場合
						{
							if (isDashing)
							{
								// A small upward velocity is kept while dashing on flat ground.
								rigid.velocity = new Vector2(rigid.velocity.x, 0.25f);
							}
						}
						else if (direction != HorizontalState.Neutral)
						{
							switch (playerGround.slopeState)
							{
								case SlopeState.UpGentleSlope:
								case SlopeState.UpSteepSlope:
									// At the crest of an uphill slope (ground ahead, slope
									// behind), or the start of a downhill (slope ahead, ground
									// behind), gravity is spiked briefly to keep the feet on the
									// surface.
									if (playerGround.frontState == GroundState.Ground && playerGround.rearState == GroundState.Slope)

                    StartCoroutine( DoGravityLoad() );
                  
									break;
								case SlopeState.DownGentleSlope:
								case SlopeState.DownSteepSlope:
									if (playerGround.frontState == GroundState.Slope && playerGround.rearState == GroundState.Ground)
									{
										StartCoroutine( DoGravityLoad() );
									}
									break;
							}
						}
					}
				}
				else
				{
					// それ以外（宙に浮いている）の場合の処理
					if (continueJump && isPressJump)
					{
						if (8/*JumpMaxHeight*/ <= jumpUPCount)
						{
							continueJump = false;
						}
						else
						{
							rigid.AddForce(Vector2.up * 35f);
							jumpUPCount++;
						}
					}

					// When airborne without a jump (walked off an edge, for example), upward speed
					// is removed.
					if (!isJumping)
					{
						if (rigid.velocity.y > 0)
						{
							rigid.velocity = new Vector2(rigid.velocity.x, 0);
						}
					}
				}
        
        

        //ブレーキ中は力を入れない
				if (!onBraking)
				{
          //強制除去中ではない
					if (!isForcedRemoval)
					{
						//ボタン押しっぱなしで止まらないようにしてる・乗り物とかで加算速度があるとき以外は動かさない。
						if (direction == HorizontalState.Neutral && wallJumpState == WallJumpState.Nothing)rigid.velocity = new Vector2(0, rigid.velocity.y);
					}

					//上り坂で加速できない問題を解決する。
					float slopeBonus = slopeJumpState == SlopeState.UpSteepSlope ? 0.5f : slopeJumpState == SlopeState.UpGentleSlope ? 0.75f : 1;
					slopeBonus *= (int)direction;

					//キャラの向いてる方向が左右が（-1 か 1）の時
					if (isDashing)
					{
						rigid.velocity = new Vector2((DefaultMaxMoveSpeed - decayValue) * slopeBonus, rigid.velocity.y);
					}
					else if (direction != HorizontalState.Neutral && wallJumpState == WallJumpState.Nothing)
					{
						// Speed grows linearly toward top speed as the walk timer rises. Example
						// in the normal form, moving right on flat ground with no penalty and
						// runningInterval 0.5: speed = (8-6)*0.5/1 = 1, so x velocity is (6-0+1)*1
						// = 7.
						float speed = (DefaultMaxMoveSpeed - DefaultMaxSpeed) * runningInterval / DefaultTopSpeedInterval;

						rigid.velocity = new Vector2((DefaultMaxSpeed - decayValue + speed) * slopeBonus, rigid.velocity.y);
					}
				}

				//ジャンプした状態で移動速度が一定以上の場合、下げる。
				if ((state == PlayerState.JUMP && rigid.velocity.y > 30f) || (state != PlayerState.JUMP && rigid.velocity.y > 20f))
				{
					rigid.AddForce(Vector2.up * -CurrentJumpForce);
				}

				//最大速度を超えてるどうか
				if (Mathf.Abs(rigid.velocity.x) > DefaultMaxMoveSpeed)
				{
					//移動力の調整(移動力/2)を符号で取ってくる。右なら（＋）なので、trueで(-1)を使用する。
					bool isPlus = rigid.velocity.x > 0 ? true : false;

					//で、移動力の調整用の符号を取ってきて方向転換。
					rigid.AddForce(Vector2.right * CurrentJumpForce * (isPlus ? -1 : 1));

				}

				break;
			case GamePlayState.Clear:

        //クリア後、ポールとの重なりをなくす。
        if ( isClearFlag )
        {
          break;
        }

        if (effectContainer != null)
        {
          Destroy(effectContainer);
        }

        isClearFlag = true;
				// Forced removal keeps FixedUpdate from zeroing x velocity when the goal walk sets
				// the direction.
				isForcedRemoval = true;
				direction = HorizontalState.Right; // ステージクリアフラグに当たった時に右向け
				StartCoroutine(WaitGoalAnimation(2.0f));
				rigid.velocity = new Vector2(0, rigid.velocity.y);

				break;
		}

		// Falling speed is capped at -15 in every game state.
		if (rigid.velocity.y < FallSpeedLimiter)
		{
			rigid.velocity = new Vector2(rigid.velocity.x, FallSpeedLimiter);
		}
	}

	/// <summary>
	/// Walks the player to 2.5 units left of the goal object if it is past that point, turns it to
	/// face right, then plays the goal animation. After the given wait, it starts the goal object's
	/// next animation.
	/// </summary>
	IEnumerator WaitGoalAnimation(float time)
	{
		var root = GameObject.Find("GoalCaburin").GetComponent<Script_SpriteStudio_Root>();
		var pos = root.transform.position;

		pos.x -= 2.5f;

		if (transform.position.x > pos.x)
		{
			if (IsFacingRight)
			{
				HorizontalReversal();
			}

			// Moves at 5 units/s along the facing direction until within 1 unit of the target, one
			// step per frame.
			while (Mathf.Abs(transform.position.x - pos.x) > 1)
			{
				direction = HorizontalState.Left;

				if (!IsFacingRight)
				{
					transform.position += -transform.right * Time.deltaTime * 5;
				}
				else
				{
					transform.position += transform.right * Time.deltaTime * 5;
				}

				yield return 0;
			}

			if (!IsFacingRight)
			{
				HorizontalReversal();
			}
		}

		SoundManager.StopBGM();

		SoundManager.PlaySE("Goal");

		// When the goal animation ends, SpriteStudio calls PassFlagEnd, which starts the
		// celebration.
		ssPartsRoot.FunctionPlayEnd = PassFlagEnd;

		_ChangeAnime("WalkAnime_Goal", 1);
		// Locked after starting the animation, because _ChangeAnime refuses to play while the lock
		// is set.
		isAnimationLocked = true;
		direction = HorizontalState.Right; // ステージクリアフラグに当たった時に右向け
		rigid.velocity = new Vector2(0, rigid.velocity.y);

		yield return new WaitForSeconds(time);

		root.AnimationPlay(root.IndexGetAnimation("WalkAnime_Next"), 1);
	}

	/// <summary>
	/// Flips the sprite upside down by negating localScale.y; Death uses it.
	/// </summary>
	private void VerticalReversal()
	{
		var pos = transform.localScale;
		pos.y *= -1;
		transform.localScale = pos;
	}

	/// <summary>
	/// Turns the character by negating localScale.x. Braking is checked before the dash is reset,
	/// because CheckBraking reads the speed the player still had.
	/// </summary>
	private void HorizontalReversal()
	{
		isFacingRight = !isFacingRight;
		var pos = transform.localScale;
		pos.x *= -1;
		transform.localScale = pos;

		CheckBraking();

		isDashing = false;
		runningInterval = 0;
		DashEffect(false);
		SlipOffEffect(false);
	}

	/// <summary>
	/// 方向を変える時に、速度に応じて一旦減速する
	/// </summary>
	private void CheckBraking()
	{
		if (!onBraking)
		{
			float velocityX = Mathf.Abs(rigid.velocity.x);

			// Braking depends on speed: above 12 and up to 16 brakes for 0.25 s, above 16 and up
			// to 20 for 0.5 s. Slower turns, or anything above 20, do not brake.
			if (12 < velocityX && velocityX <= 16)
			{
				StartCoroutine(OnBraking(0.25f));
			}
			else if (16 < velocityX && velocityX <= 20)
			{
				StartCoroutine(OnBraking(0.5f));
			}
		}
	}

	/// <summary>
	/// ブレーキ処理と、移動制限。
	/// </summary>
	/// <returns>The braking.</returns>
	private IEnumerator OnBraking(float brakeTime)
	{
		// Both flags are raised: onBraking makes FixedUpdate skip its velocity changes, and
		// isForcedRemoval keeps neutral input from zeroing x velocity.
		onBraking = true;
		isForcedRemoval = true;
		runningInterval = 0;
		//減速と移動制限
		float timeCounter = 0.0f;
		while (onBraking && timeCounter < brakeTime)
		{
			timeCounter += Time.deltaTime;
			// Speed is multiplied by 0.8 each frame, so after 5 frames 15 units/s falls to about
			// 4.9. The loop also ends early if InputHorizontal clears onBraking.
			rigid.velocity = new Vector2(rigid.velocity.x * 0.8f, rigid.velocity.y);
			yield return null;
		}
		yield return null;
		onBraking = false;
		isForcedRemoval = false;
	}

	/// <summary>
	/// 横軸の入力を検出する
	/// </summary>
	/// <param name="state">State.</param>
	private void InputHorizontal(HorizontalState state)
	{
		// Horizontal input is ignored outside play and during the forced phase of a wall kick,
		// when OnWallJumpingWait controls the facing.
		if (GameManager.IsPlaying() && wallJumpState != WallJumpState.Forced)
		{
			direction = state;

			switch (this.direction)
			{
				case HorizontalState.Left:
					//ダッシュ中、進行方向を変えようとすると滑る
					if (isFacingRight)
					{
						HorizontalReversal();
						isRunningStart = false;
					}

					// Braking is cancelled once the velocity already points the way the player is
					// now pressing.
					if (onBraking)
					{
						if (rigid.velocity.x < 0)
						{
							onBraking = false;
						}
					}

					if (playerGround.IsGround && !isRunningStart)
					{
						if (this.state == PlayerState.DASH)
						{
							isRunningStart = true;
						}
					}

					break;
				case HorizontalState.Right:
					if (!isFacingRight)
					{
						HorizontalReversal();
						isRunningStart = false;
					}

					if (onBraking)
					{
						if (rigid.velocity.x > 0)
						{
							onBraking = false;
						}
					}

					if (playerGround.IsGround && !isRunningStart)
					{
						if (this.state == PlayerState.DASH)
						{
							isRunningStart = true;
						}
					}

					break;

				// Letting go of direction can also start a brake if the player is moving fast
				// enough.
				case HorizontalState.Neutral:
					CheckBraking();
					break;
			}
		}
	}

	/// <summary>
	/// 攻撃ボタン押下
	/// </summary>
	/// <param name="isPress">If set to <c>true</c> is press.</param>
	private void PressAttackButton(bool isPress)
	{
		// Throws only when an attack item is held, the player is not in a damage-continue state,
		// and a shuriken handler is registered; the facing picks the throw direction.
		if (GameManager.IsPlaying() && isAttackItemAcquired && !isDamageContinue && isPress && ShurikenDelegate != null)
		{
			ShurikenDelegate(isFacingRight);
		}
	}

	/// <summary>
	/// ジャンプボタン
	/// </summary>
	/// <param name="isPress">If set to <c>true</c> is press.</param>
	private void PressJumpButton(bool isPress)
	{
		if (GameManager.IsPlaying())
		{
			// Mirrors the button state back to InputController.
			if (inputController != null) inputController.isPressJump = isPress;

			if (isPress)
			{
				//ジャンプ中ではない
				if (isJumpButtonRelease)
				{
					isJumpButtonRelease = false;

					// CanJumpForce allows a normal jump while airborne. Otherwise a wall kick is
					// tried, but not during the Activate phase of an earlier kick.
					if (playerGround.IsGround || CanJumpForce)
					{
						//普通にジャンプ
						Jumping(JumpPattern.Normal, addForce: 5f);
					}
					else if (playerFront.CanWallJumping)
					{
						//壁蹴りのジャンプ

						if (wallJumpState != WallJumpState.Activate)
						{
							Jumping(JumpPattern.Wall, addForce: 5f);
						}
					}
				}
			}
			else
			{
				isJumpButtonRelease = true;
			}
		}
	}

	/// <summary>
	/// ダメージ後、一定時間無敵状態になる
	/// </summary>
	/// <returns>The invincible state.</returns>
	/// <param name="InvincibleInterval">Invincible interval.</param>
	/// <param name="wait">Wait.</param>
	private IEnumerator OnInvincibleState(float InvincibleInterval = DefaultInvincibleInterval, float wait = 0)
	{
		isInvincible = true;

		yield return new WaitForSeconds(wait);

		float timeCounter = 0;
		int invincibleCount = 0;
		//無敵状態中の明減処理を含むカウントアップ
		while (timeCounter <= InvincibleInterval)
		{
			timeCounter += Time.deltaTime;
			invincibleCount++;
			if (invincibleCount >= 5)
			{
				invincibleCount = 0;
				ssPartsRoot.FlagHideForce = !ssPartsRoot.FlagHideForce;
			}

			yield return null;

			//上記の点滅処理と競合してエラーになるので、デバックモード中は終了しないように処理
			if (GameMaster.IsDebugInvincibleMode)
			{
				timeCounter = 0;
			}
		}
		isInvincible = false;
		ssPartsRoot.FlagHideForce = false;
	}

	/// <summary>
	/// 強制除去ステータスを解除する
	/// </summary>
	/// <returns>The forced remove state.</returns>
	/// <param name="forceTime">Force time.</param>
	private IEnumerator OnForcedRemovalState(float forceTime)
	{
		isForcedRemoval = true;
		float timeCounter = 0;
		while (timeCounter <= forceTime)
		{
			timeCounter += Time.deltaTime;
			yield return null;
		}
		isForcedRemoval = false;
	}

	/// <param name="pattern"> ジャンプの仕方の種類 </param>
	/// <param name="addForce">Add force.</param>
	public void Jumping(JumpPattern pattern = JumpPattern.Normal, float addForce = 5.0f)
	{
		switch (pattern)
		{
			case JumpPattern.Wall:
				SlipOffEffect(false);

				// A wall kick pushes up and away from the facing. With jump force 600 while facing
				// right, the force is (-300, 600). OnWallJumpingWait then turns the character
				// around.
				rigid.velocity = Vector2.zero;
				rigid.AddForce(new Vector2(CurrentJumpForce / 2 * (isFacingRight ? -1 : 1), CurrentJumpForce));


				if (wallJumpState != WallJumpState.Nothing)
				{
					StopCoroutine(OnWallJumpingWait());
				}

				StartCoroutine(OnWallJumpingWait());

				break;
			case JumpPattern.JumpBlock:
				rigid.velocity = new Vector2(rigid.velocity.x, 0);
				rigid.AddForce(Vector2.up * CurrentJumpForce * (GameMaster.GetGameMode() == GameMode.Main ? DefaultInvincibleInterval : DefaultInvincibleInterval));
				ssSprite.Animation = null;
				break;
			case JumpPattern.JumpBlockX:
				rigid.velocity = new Vector2(0, rigid.velocity.y);
				// Horizontal launches scale by addForce as well as the jump force, so addForce 5
				// gives five times the push of the vertical block.
				rigid.AddForce(Vector2.left * addForce * CurrentJumpForce * (GameMaster.GetGameMode() == GameMode.Main ? DefaultInvincibleInterval : DefaultInvincibleInterval));
				ssSprite.Animation = null;
				break;
			case JumpPattern.JumpBlockXRight:
				rigid.velocity = new Vector2(0, rigid.velocity.y);
				rigid.AddForce(Vector2.right * addForce * CurrentJumpForce * (GameMaster.GetGameMode() == GameMode.Main ? DefaultInvincibleInterval : DefaultInvincibleInterval));
				ssSprite.Animation = null;
				break;
			case JumpPattern.Enemy:
			case JumpPattern.JellyFoot:
			case JumpPattern.Normal:
				rigid.velocity = new Vector2(rigid.velocity.x, 0);
				rigid.AddForce(Vector2.up * CurrentJumpForce);
				ssSprite.Animation = null;
				break;
			// This pattern pushes down rather than up.
			case JumpPattern.JellyHead:
				rigid.velocity = new Vector2(rigid.velocity.x, 0);
				rigid.AddForce(-Vector2.up * CurrentJumpForce);
				break;
			case JumpPattern.JellyHorizontal:
				SlipOffEffect(false);
				// A horizontal launch away from the facing at about 0.45 of the jump force, with a
				// quarter of it upward, followed by the same wall-jump lockout.
				rigid.AddForce(new Vector2(CurrentJumpForce / 2.2f * (isFacingRight ? -1 : 1), CurrentJumpForce / 4));

				if (wallJumpState != WallJumpState.Nothing)
				{
					StopCoroutine(OnWallJumpingWait());
				}

				StartCoroutine(OnWallJumpingWait());

				break;
		}

		// Taking off from a slope stores its type, and FixedUpdate uses it for the uphill speed
		// factor until landing.
		if (playerGround.frontState == GroundState.Slope || playerGround.rearState == GroundState.Slope)
		{
			slopeJumpState = playerGround.slopeState;
		}

		if (state == PlayerState.JUMP)
		{
			// The jump form rises under gravity 4; StateUpdate lowers it to 1.5 once the player
			// falls.
			rigid.gravityScale = 4f;
		}
    
		// Resetting isFalling means StateUpdate only clears isJumping after velocity turns
		// negative again.
		isFalling = false;
		isJumping = true;

		jumpUPCount = 0;
		switch (pattern)
		{
			case JumpPattern.Enemy:
				SoundManager.PlaySE("PlayerStamp");
				break;
			case JumpPattern.JumpBlock:
				if (GameMaster.GetGameMode() == GameMode.Main)
				{
					SoundManager.PlaySE("PlayerJump");
				}
				break;

			//LP-32(FIX) ギミックレインボーのジャンプ音修正
			default:
				SoundManager.PlaySE("PlayerJump");
				break;
		}

		continueJump = true;
	}

	/// <summary>
	/// ジャンプ中ボタン押されて浮いてる状態
	/// </summary>
	/// <returns>The jump up.</returns>
	IEnumerator OnJumpUp()
	{
		while (isPressJump)
		{
			if (8/*JumpMaxHeight*/ <= jumpUPCount)
			{
				break;
			}

			rigid.AddForce(Vector2.up * 35f);
			jumpUPCount++;
			yield return new WaitForEndOfFrame();
		}
		yield return null;
	}

	/// <summary>
	/// 壁キック時のワンテンポ置いて入力付与処理
	/// ジャンプキック後、0.2秒は右左反転が無効。
	/// その後再度キー入力で左右操作できるように処理を受け渡す。
	/// </summary>
	/// <returns>The wall jumping wait.</returns>
	IEnumerator OnWallJumpingWait()
	{
		float timeCounter = 0.0f;
		playerFront.OnFrontWall(false);

		HorizontalReversal();

		wallJumpState = WallJumpState.Forced;
		while (timeCounter <= 0.2f)
		{
			//ここの条件追加より。
			if (playerGround.IsGround)
			{
				break;
			}

			timeCounter += Time.deltaTime;
			yield return null;
		}

		playerFront.OnFrontWall(true);
		wallJumpState = WallJumpState.Activate;

		timeCounter = 0.0f;
		while (timeCounter <= 0.4f)
		{
			if (playerGround.IsGround || playerFront.IsFrontWall)
			{
				break;
			}

			timeCounter += Time.deltaTime;
			yield return null;
		}
		wallJumpState = WallJumpState.Nothing;
	}

	/// <summary>
	/// Bounces the player off a stomped enemy with the Enemy jump pattern, which also plays the
	/// stomp sound, but only during play.
	/// </summary>
	public void FeetStomping()
	{
		if (!isFootStamping)
		{
			isFootStamping = true; //もとに戻してね

			if (GameManager.IsPlaying())
			{
				Jumping(JumpPattern.Enemy, addForce: 5f);
			}
		}

		isFootStamping = false;
	}

	/// <summary>
	/// Knockback: velocity is cleared and half the jump force is applied in the current input
	/// direction and upward. With force 600 moving left, that is (-300, 300); with neutral input it
	/// is vertical only.
	/// </summary>
	public void BlownAway()
	{
		isJumping = true;
		rigid.velocity = Vector2.zero;
		rigid.AddForce(new Vector2(CurrentJumpForce / 2 * (int)direction, CurrentJumpForce / 2));
		StartCoroutine(OnForcedRemovalState(0.1f));
	}

  /// <summary>
  /// ダメージ処理
  /// </summary>
	public void TakeDamage()
	{
		// Nothing happens during invincibility, including the blinking after a hit or a change.
		if (!isInvincible)
		{
			BlownAway();

			SoundManager.PlaySE("PlayerDamage");

      //ダミーアイテムを持っている場合は身代わりを出して無敵になる
      if ( GameManager.PlayItemState3 != PlayItem.State.UnSet )
      {
        // The dummy item absorbs the hit: the player keeps HP, gets 1.5 s of invincibility, a
        // dummy object spawns, and the item is used up.
        invincibleCoroutine = StartCoroutine(OnInvincibleState(InvincibleInterval: DefaultInvincibleInterval));

        BlownAway();

        var pos = transform.position;
        var dummy = Instantiate(Dummy, pos, Quaternion.identity) as GameObject;

        GameManager.PlayItemState3 = PlayItem.State.UnSet;
      }
      else
      {
        HP--;
        stageLogic.statusHeader.SetLife(HP);

        if (HP > 0)
        {
					//HPがある場合
					invincibleCoroutine = StartCoroutine(OnInvincibleState(InvincibleInterval: DefaultInvincibleInterval));

					BlownAway();

					// A forced ChangeState reruns UpdateStatus for the current form, which drops
					// the attack item unless the form is ATTACK.
					ChangeState(state, true);
        }
        else
        {
          //HPがない場合

          //死亡
          isInvincible = false;
          Death();
        }
      }
    }
	}

  /// <summary>
  /// Death
  /// </summary>
  public void Death()
  {
		SoundManager.PlaySE("PlayerFailed");

		// Clearing IsStartedWorld, along with isDied, keeps the time-out check in Update from
		// calling Death again.
		GameManager.IsStartedWorld = false;
    isDied = true;
    //LP-113 修正
    GetComponentInChildren<PlayerAttack>().enabled = false;

    // Colliders on the player and its children become triggers so the body falls through the
    // stage.
    foreach (Collider2D c2d in GetComponents<Collider2D>())
    {
      c2d.isTrigger = true;
    }

		foreach (Collider2D c2d in GetComponentsInChildren<Collider2D>())
		{
			c2d.isTrigger = true;
		}

    GameManager.StageDeadPlayer();

    direction = HorizontalState.Neutral;
    isJumping = true;
    // The player is flipped upside down and given a small upward push.
    rigid.fixedAngle = false;
    VerticalReversal();
    rigid.velocity = Vector2.zero;
    rigid.AddForce(Vector2.up * 200f);

    // 死亡アニメーション
    _Animation_Dead();

    // After a 1 s delay the GameManager removes the player.
    CoroutineCommon.CallWaitForSeconds(1.0f, () => {
				GameManager.StageRemovePlayer();
    });

  }

  /// <summary>
  /// Pushes along the current direction with a force equal to DefaultMaxSpeed, then holds forced
  /// removal for 1 s.
  /// </summary>
  public void Slipping()
  {
		if (direction != HorizontalState.Neutral)
		{
			rigid.AddForce(Vector2.right * (int)direction * DefaultMaxSpeed);
		}

    StartCoroutine(OnForcedRemovalState(1));
  }

  /// <summary>
  /// 手裏剣取得
  /// </summary>
  public void AttackItemGet(PlayerWeapon weapon)
  {
    // Only the first pickup has any effect; a second one changes nothing until AttackItemLost
    // clears the flag.
    if (!isAttackItemAcquired)
    {
      isAttackItemAcquired = true;

      if (inputController != null) inputController.attackButtonEnable = true;

      FindObjectOfType<PlayerAttack>().ChangeWeapon(weapon);

			// Stores the weapon as an item gained on this stage.
			GameManager.PlayItemState1 = PlayItem.State.StageGet;
    }
  }

  /// <summary>
  /// 攻撃アイテムを失う
  /// </summary>
  public void AttackItemLost()
  {
    isAttackItemAcquired = false;//アイテム取得ステータス
    if (inputController != null) inputController.attackButtonEnable = false;
  }

  public void DummyItemGet()
  {
    // Arms the dummy item that TakeDamage consumes on the next hit.
    GameManager.PlayItemState3 = PlayItem.State.StageGet;
  }

  /// <summary>
  /// ダッシュ中のエフェクト
  /// </summary>
  private void DashEffect(bool isOn)
  {
    // Only the dash form shows a dash effect; in other forms this does nothing.
    switch (state)
    {
		case PlayerState.DASH:
			//LP-43 追記
			if (isOn) {
				if (!onDashEffect) {
					onDashEffect = true;

					var obj = Instantiate (dashEffectPref);
					effectContainer = obj.GetComponentInChildren<ParticleSystem>();

					var pos = transform.localScale;
					// The effect is turned toward the facing using the sign of localScale.x and
					// tilted by -20 degrees.
					obj.transform.localRotation = Quaternion.Euler (new Vector3 (-20, pos.x < 0 ? 90 : -90, 0));
					obj.SetParent (gameObject);
					obj.ResetScale ();

					effectContainer.Play ();
					obj.transform.localPosition = dashEffectPosition;

					playerGround.OnDashing(true);
				}
			} else {
				if (onDashEffect) {
					onDashEffect = false;
          // The running loop sound started in StateUpdate is stopped together with the effect.
          SoundManager.StopLoopSE();

					if ( effectContainer != null ) {
						if ( effectContainer.isPlaying ) {
							effectContainer.Stop ();

							// A playing effect is detached and destroyed after 0.5 s, so its
							// particles are not removed at once.
							effectContainer.gameObject.transform.parent.SetParent (null);
							Destroy (effectContainer.transform.parent.gameObject, 0.5f);
						}
					}

					playerGround.OnDashing(false);
				}
			}
      break;
    }
  }

  private void SlipOffEffect(bool isOn)
  {
  }

  /// <summary>
  /// ダメージ中アニメーションとキー操作の制御
  /// </summary>
  public void DamageContinueAnimation()
  {
  }

  /// <summary>
  /// 状態に応じたアニメーションの切り替え
  /// </summary>
  private void _Animation_()
  {
    if (isAnimationLocked) return;
    if (isDamageContinue) { DamageContinueAnimation(); return; }
    if (playerGround.IsGround)
    {
      if (playerAttack.isAttacking)
      {
      }
      else if (direction == HorizontalState.Neutral)
      {
        _ChangeAnime("StandAnime", 0);
      }
      else
      {
        _ChangeAnime("WalkAnime", 0);
      }
    }
    else
    {
      if (playerAttack.isAttacking) { return; }
      if (playerFront.IsWallSliding) { return; }
      _ChangeAnime("JumpAnime", 0);
    }
  }

  /// <summary>
  /// Animation 終了時に、 プレイヤを元に戻す、
  /// </summary>
  /// <returns>true</returns>
  private bool _Animation_AttackFinished(GameObject ObjectControl)
  {
		animationUpdate = _Animation_;

    ssPartsRoot.FunctionPlayEnd = null;
    return true;
  }

  /// <summary>
  /// Animation Dead
  /// </summary>
  private void _Animation_Dead()
  {
    // Plays the death animation once and stops per-frame animation updates.
    _ChangeAnime("DieAnime", 1);
    animationUpdate = null;
  }

  /// <summary>
  /// アニメーション状態の指定
  /// </summary>
  /// <param name="anime">Anime.</param>
  private bool _ChangeAnime(string anime, int timesPlay = 0)
  {
    if (GameMaster.GetGameMode() == GameMode.PlayEdit)
    {
      return false;
    }

    if (isAnimationLocked || ssPartsRoot == null)
    {
      return false;
    }

		if (ssPartsRoot.IndexAnimation == ssPartsRoot.IndexGetAnimation(anime)) return false;

    ssPartsRoot.AnimationPlay(ssPartsRoot.IndexGetAnimation(anime),timesPlay);
    return true;
  }

  public void DamageContinue()
  {
    // While set, _Animation_ only calls DamageContinueAnimation and PressAttackButton refuses to
    // throw.
    isDamageContinue = true;
  }

  public void DamageContinueGetAway()
  {
    isDamageContinue = false;
  }

  /// <summary>
  /// Turns every collider on the player and its children on or off.
  /// </summary>
  public void CollisionEnable(bool status)
  {
    foreach (Collider2D collider in gameObject.GetComponentsInChildren<Collider2D>())
    {
      collider.enabled = status;
    }
  }

  /// <summary>
  /// 無敵状態を強制的に設定する（実行中の無敵処理は止める）
  /// </summary>
  /// <param name="flag"></param>
  public void SetForciblyInvincible(bool flag)
  {
    // Only the invincibility coroutine stored by TakeDamage is stopped here; the sprite is then
    // forced visible.
    if (invincibleCoroutine != null)
    {
      StopCoroutine(invincibleCoroutine);
    }

    ssSprite.gameObject.SetActive(true);

    IsInvincible = flag;
  }


  /// <summary>
  /// ポールが触れた時の、フラグを削除するアニメーションの制御
  /// </summary>
  /// <returns>The flag end.</returns>
  /// <param name="InstanceRoot">Instance root.</param>
  /// <param name="objectControll">Object controll.</param>
  public bool PassFlagEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
  {
    isAnimationLocked = false;
    ssPartsRoot.FunctionPlayEnd = null;

    _ChangeAnime("HappyAnime",-1);

    var caburin = GameObject.Find("GoalCaburin").GetComponent<Script_SpriteStudio_Root>();
    caburin.AnimationPlay(caburin.IndexGetAnimation("WalkAnime"), 100);
    isAnimationLocked = true;

    StartCoroutine(moveGoalKaburin(GameObject.Find("GoalCaburin").transform.parent));

    return true;
  }

  /// <summary>
  /// Moves the target 5 units/s along its right vector every frame with no exit condition, so it
  /// runs until the coroutine is stopped or the object is gone.
  /// </summary>
  private IEnumerator moveGoalKaburin(Transform target)
  {
    while (true)
    {
      target.position += target.right * Time.deltaTime * 5;
      yield return 0;
    }
  }
}
