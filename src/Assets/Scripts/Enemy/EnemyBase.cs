/*
 * Shared behaviour for enemy objects. Awake caches the player, the rigidbody, the colliders and
 * the sprite renderers. Start zeroes gravity, wires the child EnemyBody's reversal and damage
 * delegates, and forces a first on-screen or off-screen decision. Update restores gravity on the
 * first playing frame. After that, while the enemy is started and on screen, it runs StatusUpdate
 * and clamps fall speed, and it keeps re-checking the distance to the player on a timer.
 * ChangeOutSideScreen parks far enemies (kinematic, zero velocity, colliders and renderers off,
 * animation paused) and revives near ones. Subclasses hook in through the virtual methods and the
 * animationUpdate, damageDelegate and screen callback delegates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Nintsuku;

// 敵「EnemyBase」クラス
public class EnemyBase : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Update caps downward speed at this value while keeping x; a y velocity of -20 is set to -15.
    /// </summary>
    const float FallSpeedLimiter = -15.0f;            //落下速度の制限
    /// <summary>
    /// Base wait between distance checks; for far enemies CheckOutSideScreen multiplies it by the
    /// InDistance factor.
    /// </summary>
    const float DefaultInScreenCheckTime = 0.5f;      //画面外チェックの初期化時間
    /// <summary>
    /// Bound for the random death torque, giving the range [-50, 50]; IsTargetIsForward also uses
    /// it as the lower edge of its excluded aim band.
    /// </summary>
    public const float DefaultDeathSpin = 50.0f;      //敵死亡時の回転力の最大値
    /// <summary>
    /// IsTargetIsForward and TurnToTheObject compare CommonLib.GetDirectionForX results against
    /// this -1 for the left side.
    /// </summary>
    public const int DefaultMoveDirection = -1; //移動方向の初期値 | 右方向移動は正の値 | 左方向移動は負の値 | 動かないのは０
    #endregion

    #region Public Variables
    public GameObject editorSprite;
    public Script_SpriteStudio_Root ssPartsRoot;           //spine用Skelton
    public Vector3 InitPos;   //初期化位置

    public bool canInvincible;


    /// <summary>
    /// Seconds OnInvincibleState keeps isInvincible set, measured by summing Time.deltaTime.
    /// </summary>
    public float invincibleInterval = 3.0f;
    /// <summary>
    /// Number of frames between visibility toggles of ssPartsRoot during invincibility.
    /// </summary>
    public int invincibleFlashing = 5;

    /// <summary>
    /// Each accepted Damage call removes 1; DeadCheck kills the enemy at 0 or below.
    /// </summary>
    public int HP = 1;                            //体力

    public bool canDamagingShuriken = true;       //手裏剣でダメージ受けるか
    public bool canDamagingStamp = true;          //踏みつけでダメージ受けるか
    public bool canBeReversedFromOutside = true;

    /// <summary>
    /// When set, DeadCheck destroys the object once its x drops below -2.0.
    /// </summary>
    public bool isKillItIfOutOfStage = true;
    #endregion

    #region Protected Varibales
    //画面にかかわるもの
    [SerializeField]
    private bool isOutSideScreen = true; //画面外判定用
    /// <summary>
    /// Cleared for the duration of _Reversal, so Reversal cannot start an overlapping flip.
    /// </summary>
    protected bool canRevarsal = true;    //反転できるかのフラグ
    /// <summary>
    /// Radius passed to CommonLib.InDistance; the enemy counts as on screen only within this
    /// distance of the player, or of the stage start position before play.
    /// </summary>
    protected float awakeDistance = 26.0f;
    protected GameObject playerObj;
    protected PlayerControl playerControll;

    public bool hMove = true;            //左右に移動するかどうか
    public float moveSpeed = 2.0f;       //左右の移動速度

    //スパインや反転など動作に必要となる
    protected GameObject explosion;         //死亡時の爆発preb
    protected bool isInvincible;            //一時的に無敵になるフラグ

    //各フェイズで必要になる値のクラスで定義
    protected Vector3 startPos;             //開始時の位置
    //enemyの基礎動作
    protected bool isInitialized;           //初期化しているかどうか


    protected bool isDead = false;           //死亡しているか

    protected bool isStarted = false;        //開始しているか

    protected bool isDamaging = false;       //ダメージがあるかどうか
    [HideInInspector]
    private CommonLib.Timer checkScreenTimer = new CommonLib.Timer();      //チェック時間容器

    //動画関係
    public SsAnimation wait_anime;          //待機アニメーション
    public SsAnimation dead_anime;          //死亡アニメーション
    /// <summary>
    /// Called every playing frame from AnimationUpdate; Start sets it to _Animation_Idling and
    /// Death clears it.
    /// </summary>
    protected VoidDelegate animationUpdate;      //スパインの状態を記録する記録用デリゲート
    /// <summary>
    /// Invoked by Damage after HP is reduced and before DeadCheck runs.
    /// </summary>
    protected VoidDelegate damageDelegate;       //ダメージ時に行う行動用デリゲート

    #region Private Varibales
    /// <summary>
    /// Filled in Awake from this object and its children; ChangeOutSideScreen enables or disables
    /// all of these together.
    /// </summary>
    protected List<Collider2D> collider2ds = new List<Collider2D>();
    protected List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    protected bool isRebuildAnimationObject = false;

    // 画面外対策
    private bool forOutSideScreenKinematic;
    /// <summary>
    /// Kinematic flag and velocity captured when the enemy is parked off screen and restored when
    /// it returns; Start seeds them so the first return keeps the initial body state.
    /// </summary>
    private Vector2 forOutSideScreenVelocity;

    /// <summary>
    /// Optional hooks run at the end of the off-screen and on-screen transitions.
    /// </summary>
    protected VoidDelegate OutSideScreenCallBack = null;//画面外の後処理
    protected VoidDelegate InScreenCallBack = null;//カメラに映った時の後処理

    //キャッシュ系
    protected Rigidbody2D rigidbody2d;//刺さっているRigidbody
    /// <summary>
    /// Gravity read in Awake; FixedUpdate reapplies it every step while the enemy is alive and
    /// moving.
    /// </summary>
    protected float defaultGravityScale;
    public bool IsOutSideScreen
    {
        get
        {
            return isOutSideScreen;
        }
        set
        {
            isOutSideScreen = value;
        }
    }
    /// <summary>
    /// Changed only by _Reversal, together with the sign of localScale.x.
    /// </summary>
    public bool IsFacingRight
    {
        get;
        protected set;
    }
    /// <summary>
    /// Gravity held aside while Start zeroes it; Update puts it back on the first playing frame.
    /// </summary>
    protected float saveGravity = 1.0f;
    /// <summary>
    /// Cleared at the end of every Damage call, whether or not the hit counted.
    /// </summary>
    public bool IsShurikenDamage;
    #endregion
    #endregion
    #region Common Method
    // 共通初期化処理
    virtual protected void Awake()
    {
        // Update and FixedUpdate read playerControll without a check, so a Player-tagged object
        // with PlayerControl must exist by Awake.
        playerObj = GameObject.FindWithTag("Player");
        if (playerObj != null)
        {
            playerControll = playerObj.GetComponent<PlayerControl>();
        }
        explosion = GameManager.Effect.Explosion;

        // A Rigidbody2D is required, since its gravity is read straight away and used throughout.
        rigidbody2d = gameObject.GetComponent<Rigidbody2D>();

        defaultGravityScale = rigidbody2d.gravityScale;

        //コライダーを持つものを取得してリストに入れとく
        foreach (var collider in GetComponents<Collider2D>())
        {
            collider2ds.Add(collider);
        }
        foreach (var collider in this.GetComponentsInChildren<Collider2D>())
        {
            collider2ds.Add(collider);
        }

        //スパインレンダーを持つものを取得してリストに入れとく
        foreach (var r in GetComponents<SpriteRenderer>())
        {
            spriteRenderers.Add(r);
        }
        foreach (var r in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderers.Add(r);
        }
    }

    // 共通初期化処理
    virtual protected void Start()
    {
        startPos = transform.position;//スタート時の位置

        startPos.z--;//前へ前へ

        // Writes the z-shifted position back so startPos, InitPos and the transform agree;
        // FlyingEnemy and GlideEnemy measure their paths from this startPos.
        transform.position = startPos;

        animationUpdate = _Animation_Idling;//一旦待機でスタート

        InitPos = startPos;

        //敵用の反転デリゲートを登録
        EnemyBody body = gameObject.GetComponentInChildren<EnemyBody>();
        // The first EnemyBody in the children routes its wall and enemy contacts into this
        // object's Reversal and Damage.
        if (body)
        {
            body.ReversalDelegate = Reversal;
            body.DamageDelegate = Damage;
        }

        //体操座りの敵さんが歩いて行かないようにするー
        if (!isDead)
        {
            // Gravity stays at 0 until Update's first playing frame restores saveGravity.
            saveGravity = rigidbody2d.gravityScale;
            rigidbody2d.gravityScale = 0;
        }

        //出てきた時に画面外に戻されない対策でもう調べ置く
        if (rigidbody2d != null)
        {
            forOutSideScreenKinematic = rigidbody2d.isKinematic;
            forOutSideScreenVelocity = rigidbody2d.velocity;
        }

        if (FindObjectOfType<GameMaster>() != null)//イベント用なのでゲームマスターがいるかどうか
        {
            //再生モード時の当たり判定処理
            if (GameMaster.GetGameMode() == GameMode.PlayEdit)
            {
                // In PlayEdit every cached collider becomes a trigger.
                foreach (var item in collider2ds)
                {
                    item.isTrigger = true;
                }
            }
            else if (editorSprite != null)
            {
                //再生モードでないのならエディター用spriteを削除
                Destroy(editorSprite);
            }

            //エディター用スプライトの有効無効
            if (editorSprite != null)
            {
                editorSprite.SetActive(GameMaster.GetGameMode() == GameMode.PlayEdit);
            }

            //各プレイ画面での生成される値のアクティブの設定
            if (ssPartsRoot != null)
            {
                // The SpriteStudio root is hidden in PlayEdit and shown otherwise, the opposite of
                // editorSprite.
                ssPartsRoot.gameObject.SetActive(!(GameMaster.GetGameMode() == GameMode.PlayEdit));
            }
        }

        // Outside PlayEdit the first check is forced, so the screen state is decided at start even
        // when it matches the serialized default of true; CheckOutSideScreen still does nothing
        // when the component is disabled or no player was found.
        if (GameMaster.GetGameMode() != GameMode.PlayEdit)
        {
            checkScreenTimer.waitingTime = DefaultInScreenCheckTime;
            CheckOutSideScreen(true);
        }
    }

    // 共通メソッド
    virtual protected void Update()
    {
        // While the player's isChanging is set, nothing else in Update runs, including the screen
        // check.
        if (playerControll.isChanging)//プレイヤーが巨大化中は
        {
            return;
        }

        //プレイ中かどうか
        if (GameManager.IsPlaying())
        {
            // スパインアニメ更新
            AnimationUpdate();

            // 初期化処理
            if (!isInitialized)
            {
                // The first playing frame only initializes; StatusUpdate and the screen check
                // begin on the next frame.
                isInitialized = true;

                //体操座りの敵さんのGravityScaleを0にして移動しないようにしてるからここで復活させる
                if (!isDead)
                {
                    rigidbody2d.gravityScale = saveGravity;
                }
                else
                {
                    // An enemy that is already dead before play starts gets gravity 2, the same
                    // value Death uses.
                    rigidbody2d.gravityScale = 2;
                }
            }
            else
            {
                // isStarted is first set when ChangeOutSideScreen brings the enemy into range, so
                // an enemy that was never in range runs no StatusUpdate.
                if (isStarted && !IsOutSideScreen)
                {
                    //死亡チェック
                    StatusUpdate();

                    //死んでない時は
                    if (rigidbody2d != null)
                    {
                        //フォール速度制限
                        if (rigidbody2d.velocity.y < FallSpeedLimiter)
                        {
                            rigidbody2d.velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, FallSpeedLimiter);
                        }
                    }
                }
                //画面外判定
                CheckOutSideScreen();
            }
        }
    }

    /// <summary>
    /// Returns true when alive (after DeadCheck, which may kill it in this same call) and false
    /// when already dead; FlyingEnemy drives its movement through this hook.
    /// </summary>
    virtual protected bool StatusUpdate()
    {
        if (!isDead)
        {
            DeadCheck();
            return true;
        }
        return false;
    }

    virtual protected void CheckOutSideScreen(bool forciblyOperate = false)
    {
        //有効の場合のみ実行
        if (this.enabled && playerObj)
        {
            // Runs when the timer reports that its wait has passed, or immediately when forced.
            if (checkScreenTimer.Update() || forciblyOperate)//タイマーは経過しているかの取得
            {
                Vector3 target = playerObj.transform.position;
                if (forciblyOperate && !GameManager.IsPlaying())
                {
                    // Before play starts, a forced check measures from the stage start position
                    // instead of from the player.
                    target = GameManager.GetStartPosition();
                }

                float cal;
                var IsTarget = CommonLib.InDistance(target, transform.position, awakeDistance, out cal);
                if (!IsTarget)
                {
                    // The next check is delayed in proportion to cal; for example, a cal of 3
                    // gives 0.5 × 3 = 1.5 s. Near enemies keep the last wait time.
                    var newCheckTime = DefaultInScreenCheckTime * cal;
                    checkScreenTimer.waitingTime = newCheckTime;
                }

                // The switch runs as a coroutine because the off-screen branch waits 0.1 s before
                // parking the enemy.
                StartCoroutine(ChangeOutSideScreen(IsTarget, forciblyOperate));
            }
        }
    }
    /// <summary>
    /// 引数で受け取ったbool値によって画面外処理を切り替える
    /// </summary>
    /// <param name="inScreen"></param>
    /// <returns></returns>
    private IEnumerator ChangeOutSideScreen(bool inScreen, bool forciblyOperate = false)
    {
        // Nothing happens when the enemy is dead, or already in the requested state unless forced.
        // The in-screen branch also sets isStarted, which gates StatusUpdate and FixedUpdate
        // movement.
        if (inScreen)
        {
            if (IsOutSideScreen || forciblyOperate)
            {
                if (!isDead)
                {
                    //画面外でないため移動を元に戻す
                    if (rigidbody2d != null)
                    {
                        // Restores the body state saved when the enemy was parked, or in Start.
                        bool kina = forOutSideScreenKinematic;
                        rigidbody2d.isKinematic = kina;
                        Vector2 velo = forOutSideScreenVelocity;
                        rigidbody2d.velocity = velo;
                    }
                    foreach (var item in collider2ds)
                    {
                        if (item != null)
                        {
                            item.enabled = true;
                        }
                    }

                    foreach (var item in spriteRenderers)
                    {
                        if (item != null)
                        {
                            item.enabled = true;
                        }
                    }

                    if (ssPartsRoot)
                    {
                        ssPartsRoot.AnimationPause(false);
                    }

                    if (InScreenCallBack != null)
                    {
                        InScreenCallBack();
                    }

                    isStarted = true;
                    IsOutSideScreen = false;


                    //空のオブジェクトも元に戻す
                    ssPartsRoot.transform.parent.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (!IsOutSideScreen || forciblyOperate)
            {
                if (!isDead)
                {
                    //SSPcaheの時に倒せなかった為当たり判定の無効化は毎回行うように変更

                    yield return new WaitForSeconds(0.1f);

                    //画面外なら落下させなくする
                    if (rigidbody2d != null)
                    {
                        // Saves the current state before freezing so the return path can put it
                        // back.
                        bool kina = rigidbody2d.isKinematic;
                        Vector2 velo = rigidbody2d.velocity;
                        forOutSideScreenKinematic = kina;
                        forOutSideScreenVelocity = velo;

                        rigidbody2d.isKinematic = true;
                        rigidbody2d.velocity = Vector2.zero;
                    }

                    foreach (var item in collider2ds)
                    {
                        if (item != null)
                        {
                            item.enabled = false;
                        }
                    }

                    foreach (var item in spriteRenderers)
                    {
                        if (item != null)
                        {
                            item.enabled = false;
                        }
                    }

                    if (ssPartsRoot)
                    {
                        ssPartsRoot.AnimationPause(true);
                    }

                    if (OutSideScreenCallBack != null)
                    {
                        OutSideScreenCallBack();
                    }

                    // Set only after the 0.1 s wait, so Update keeps running StatusUpdate during
                    // the wait.
                    IsOutSideScreen = true;

                    ssPartsRoot.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    // 共通メソッド
    protected virtual void FixedUpdate()
    {
        // Movement happens only while playing, on screen and with the player not changing. Any
        // other case zeroes gravity and velocity each step, which holds parked or paused enemies
        // in place.
        if (GameManager.IsPlaying() && !IsOutSideScreen && !playerControll.isChanging)
        {
            //開始している場合材質する
            if (isStarted)
            {
                //生きてれば左右の移動
                if (!isDead)
                {
                    // Gravity is reset every step, overriding any change made to gravityScale
                    // elsewhere while the enemy is alive.
                    rigidbody2d.gravityScale = defaultGravityScale;
                    MoveHorizonal();
                    MoveVertical();
                }
                else
                {
                    //死亡したら移動しない
                    rigidbody2d.velocity = new Vector2(0, rigidbody2d.velocity.y);
                }
            }
        }
        else
        {
            rigidbody2d.gravityScale = 0;
            rigidbody2d.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// 共通アニメ更新処理
    /// </summary>
    private void AnimationUpdate()
    {
        if (animationUpdate != null)
        {
            animationUpdate();
        }
    }

    /// <summary>
    /// Empty hooks for subclasses; FixedUpdate calls MoveHorizonal and then MoveVertical each step
    /// while the enemy is alive.
    /// </summary>
    virtual protected void MoveVertical()
    {

    }

    // 共通メソッド
    virtual protected void MoveHorizonal()
    {
    }
    #endregion
    //--------------------------
    public bool IsDead()
    {
        return isDead;
    }
    /// <summary>
    /// 壁に当たったら向きを変える
    /// </summary>
    virtual protected void Reversal()
    {
        // Ignored when not playing, when dead, when hMove is off, or while a flip is already
        // running.
        if (GameManager.IsPlaying() && (!isDead && hMove && canRevarsal))
        {
            StartCoroutine(_Reversal());
        }
    }

    /// <summary>
    /// 外部からの反転処理
    /// </summary>
    public void ReversalFromOutside()
    {
        if (canBeReversedFromOutside)
        {
            Reversal();
        }
    }

    /// <summary>
    /// The flip takes two 0.1 s pauses. Facing and scale flip after the first pause, velocity x is
    /// negated after the second, and then reversals are allowed again. For example, scale.x 1
    /// becomes -1 and velocity (2, -1) becomes (-2, -1).
    /// </summary>
    protected IEnumerator _Reversal()
    {
        canRevarsal = false;

        //少し止まる
        yield return new WaitForSeconds(0.1f);

        //反転
        IsFacingRight = !IsFacingRight;

        //左右に移動する基準の方向を逆にする
        Vector3 enemyScale = transform.localScale;
        enemyScale.x *= -1;
        transform.localScale = enemyScale;

        //少し止まる
        yield return new WaitForSeconds(0.1f);

        //移動方向を逆方向に変更
        rigidbody2d.velocity = new Vector3(-rigidbody2d.velocity.x, rigidbody2d.velocity.y);

        canRevarsal = true;
        yield return null;
    }

    /// <summary>
    /// ダメージ処理
    /// </summary>
    virtual public void Damage()
    {
        // A hit during invincibility changes nothing except IsShurikenDamage.
        if (!isInvincible)
        {
            if (!isDead)
            {
                // For example, HP 1 becomes 0, and DeadCheck calls Death within this same call.
                HP -= 1;
                if (damageDelegate != null)
                {
                    damageDelegate();
                }
                DeadCheck();
                
            }
            // Invincibility follows only a hit that left the enemy alive, and only when
            // canInvincible is set.
            if (canInvincible && !isDead)
            {
                StartCoroutine(OnInvincibleState());
            }

        }
        IsShurikenDamage = false;
    }

    virtual protected void OnExplode()
    {
        // Each explosion instance gets a random z rotation from 0 to 359 degrees.
        Quaternion rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 359f));
        Instantiate(explosion, transform.position, rotation);
    }

    virtual protected void Death()
    {
        // The isDead guard makes the rest of Death run once.
        if (!isDead)
        {
            isDead = true;

            //プレイ画面でのみデータを取る( EX、ゴールした時に敵を踏んでもっと巨大化した時)
            if ((GameMaster.GetGameMode() == GameMode.PlayUser) ||
                (GameMaster.GetGameMode() == GameMode.PlayStory)||
                (GameMaster.GetGameMode() == GameMode.PlayEvent))
            {
                // The kill is recorded by object name only in the PlayUser, PlayStory and
                // PlayEvent modes.
                GameManager.KillingEnemy(gameObject.name);
            }

            //死亡時の処理
            rigidbody2d.gravityScale = 2;
            // Rotation is unlocked so the random torque spins the falling body.
            rigidbody2d.fixedAngle = false;
            rigidbody2d.AddTorque(UnityEngine.Random.Range(-DefaultDeathSpin, DefaultDeathSpin));

            //コライダーのトリガー解除
            foreach (var item in GetComponents<Collider2D>())
            {
                // Every collider on the object and its children becomes a trigger, so the dead
                // body no longer collides solidly.
                item.isTrigger = true;
            }
            foreach (var item in this.GetComponentsInChildren<Collider2D>())
            {
                item.isTrigger = true;
            }

            // Plays "dead" once; clearing animationUpdate stops the per-frame animation hook from
            // replacing it.
            ChangeAnime("dead", 1);

            animationUpdate = null;
        }
    }

    /// <summary>
    /// 死亡するタイプと状態の切り替え処理
    /// </summary>
    virtual protected void DeadCheck()
    {
        // HP at or below zero kills a living enemy; ExplosionEnemy replaces this step with its
        // bomb sequence.
        if (HP <= 0 && !isDead)
        {
            Death();
        }

        //逃げたら
        if (transform.position.x < -2.0f && isKillItIfOutOfStage)
        {
            Destroy(this.gameObject);
        }
    }

    virtual protected void _Animation_Idling()
    {
    }

    virtual protected bool ChangeAnime(string name, int timesPlay = 0, bool isForce = false)
    {
        // Returns false without restarting when that animation is already current, unless isForce
        // is set; otherwise plays it timesPlay times and returns true.
        if (ssPartsRoot.IndexAnimation == ssPartsRoot.IndexGetAnimation(name) && !isForce)
        {
            return false;
        }

        ssPartsRoot.AnimationPlay(
            ssPartsRoot.IndexGetAnimation(name),
            timesPlay);

        return true;
    }

    public bool IsTargetIsForward(Vector3 targetPosition)
    {
        bool flag = false;
        float aim = CommonLib.GetAim(transform.position, targetPosition);
        // Targets whose GetAim magnitude lies between 50 and 130 inclusive never count as forward.
        // Otherwise a target is forward when GetDirectionForX matches the facing: 1 for right, -1
        // for left.
        if (Mathf.Abs(aim) >= DefaultDeathSpin && Mathf.Abs(aim) <= 130)
        {
            return false;
        }
        int getDir = CommonLib.GetDirectionForX(targetPosition, transform.position);
        if (IsFacingRight && getDir == 1)
        {
            flag = true;
        }
        else if (!IsFacingRight && getDir == DefaultMoveDirection)
        {
            flag = true;
        }
        return flag;
    }

    public void TurnToTheObject(Vector3 targetPosition)
    {
        int getDir = CommonLib.GetDirectionForX(targetPosition, transform.position);
        // Requests a Reversal when the target is on the opposite side; Reversal's own guards may
        // still refuse it.
        if (IsFacingRight && getDir == DefaultMoveDirection)
        {
            this.Reversal();
        }
        else if (!IsFacingRight && getDir == 1)
        {
            this.Reversal();
        }
    }


    public void TurnToThePlayer()
    {
        // Relies on the playerObj found in Awake.
        TurnToTheObject(playerObj.transform.position);
    }

    virtual protected IEnumerator OnInvincibleState()
    {
        isInvincible = true;
        float timeCounter = 0;
        int invincibleCount = 0;
        // A frame counter toggles visibility every invincibleFlashing frames until
        // invincibleInterval seconds pass; at 60 fps the defaults give about 180 frames and 36
        // toggles.
        while (timeCounter <= invincibleInterval)
        {
            timeCounter += Time.deltaTime;
            invincibleCount++;
            if (invincibleCount >= invincibleFlashing)
            {
                invincibleCount = 0;
                ssPartsRoot.gameObject.SetActive(!ssPartsRoot.gameObject.activeSelf);
            }
            yield return null;
        }

        isInvincible = false;
        // Makes sure the sprite ends visible, whatever the toggle count was.
        ssPartsRoot.gameObject.SetActive(true);
    }
}
