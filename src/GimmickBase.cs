/*
 * Base for stage gimmicks that switches them on and off by their distance from the player. Awake
 * caches colliders, sprite renderers and the SpriteStudio root. Start picks editor or play visuals
 * from the game mode and forces a first distance check. While playing, Update runs the subclass
 * StatusUpdate and rechecks distance on a timer, and ChangeOutSideScreen toggles physics, visuals
 * and callbacks when the state flips. Subclasses poll CheckFixedUpdate before their physics step
 * and use ChangeAnime to switch SpriteStudio animations.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.Nintsuku;

public class GimmickBase : ChildColliderFireBase {
    private const float DefaultInScreenCheckTime = 0.5f;

    public SsSprite ssSprite;
    public const int LoopAnimationFlag = 0;
    public GameObject editorSprite;
    public GameObject bodySprite;

    /// <summary>
    /// Paces distance checks: waitingTime starts at DefaultInScreenCheckTime and is rescaled
    /// whenever the gimmick is found out of range.
    /// </summary>
    CommonLib.Timer checkScreenTimer = new CommonLib.Timer();
    protected GameObject playerObject;
    protected PlayerControl playerControl;
    protected bool isFacingRight;
    protected bool isStarted;
    /// <summary>
    /// Kinematic flag to restore on coming back on screen, saved just before the body is forced
    /// kinematic off screen.
    /// </summary>
    private bool forOutSideScreenKinematic;
    /// <summary>
    /// Range from the player that counts as on screen; Start replaces it with longAwakeDistance
    /// when isLongAwakeDistance is set.
    /// </summary>
    protected float awakeDistance = 35;
    protected bool isLongAwakeDistance;
    protected float longAwakeDistance = 35;
    protected VoidDelegate OutSideScreenCallBack;
    protected VoidDelegate InScreenCallBack;
    private List<Collider2D> collider2ds = new List<Collider2D>();
    private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Starts true, so only a forced check can run the off-screen branch for a gimmick that begins
    /// out of range.
    /// </summary>
    public bool IsOutSideScreen = true;
    Script_SpriteStudio_Root spritestudioPartsRoot;
    protected bool Playing
    {
        get
        {
            return GameManager.IsPlaying();
        }
    }
    protected bool canWorkFixedUpdateWhenOutSideScreen;
    protected bool canWorkStatusUpdateWhenOutSideScreen;
    private bool isInitialized;
    private Rigidbody2D rigidbody2d;

    /// <summary>
    /// Caches everything ChangeOutSideScreen toggles, so no component search happens on each state
    /// change.
    /// </summary>
    protected virtual void Awake() {
        playerObject = GameObject.FindWithTag("Player");
        rigidbody2d = gameObject.GetComponent<Rigidbody2D>();
        foreach (var component in GetComponents<Collider2D>()) {
            collider2ds.Add(component);
        }
        foreach (var component in GetComponentsInChildren<Collider2D>()) {
            collider2ds.Add(component);
        }
        foreach (var component in GetComponents<SpriteRenderer>()) {
            spriteRenderers.Add(component);
        }
        foreach (var component in GetComponentsInChildren<SpriteRenderer>()) {
            spriteRenderers.Add(component);
        }
        spritestudioPartsRoot = GetComponentInChildren<Script_SpriteStudio_Root>();
    }


    /// <summary>
    /// Read after Awake, this kinematic flag is the value restored when the gimmick is first on
    /// screen.
    /// </summary>
    protected virtual void Start() {
        if (rigidbody2d != null) {
            forOutSideScreenKinematic = rigidbody2d.isKinematic;
        }


        // With no GameMaster in the scene, all setup below is skipped and the gimmick stays as
        // placed.
        if (FindObjectOfType<GameMaster>() != null) {
            if (editorSprite != null) {
                editorSprite.SetActive(GameMaster.GetGameMode() == GameMode.PlayEdit);
            }
            if (bodySprite != null) {
                bodySprite.SetActive(GameMaster.GetGameMode() != GameMode.PlayEdit);
            }
            if (ssSprite != null) {
                ssSprite.gameObject.SetActive(false);
            }
            if (playerObject != null) {
                playerControl = playerObject.GetComponent<PlayerControl>();
            }

            // In PlayEdit mode colliders become triggers, so nothing is blocked, and no distance
            // check is started.
            if (GameMaster.GetGameMode() == GameMode.PlayEdit) {
                foreach (var rCollider2D in collider2ds) {
                    if (rCollider2D != null) {
                        rCollider2D.isTrigger = true;
                    }
                }
            }
            if (isLongAwakeDistance) {
                awakeDistance = longAwakeDistance;
            }

            // The forced check applies the on- or off-screen state at once instead of waiting for
            // the timer.
            if (GameMaster.GetGameMode() != GameMode.PlayEdit) {
                checkScreenTimer.waitingTime = DefaultInScreenCheckTime;
                CheckOutSideScreen(true);
            }
        }


    }

    /// <summary>
    /// True only when the gimmick has started or may run off screen, the player is not changing,
    /// the game is playing, and it is on screen or allowed off it. Otherwise the rigidbody is
    /// stopped when off screen or when the player has died.
    /// </summary>
    protected bool CheckFixedUpdate() {
        if (playerObject != null) {
            if (isStarted || canWorkFixedUpdateWhenOutSideScreen) {
                // The empty branch lets a changing player fall through to the velocity checks
                // below.
                if (playerControl.isChanging) { }
                // プレイ中動作
                else if (Playing && (!IsOutSideScreen || canWorkFixedUpdateWhenOutSideScreen))
                {
                    return true;
                }
                // 画面外のため動作中断
                if (rigidbody2d != null) {
                    if (IsOutSideScreen) {
                        rigidbody2d.velocity = Vector2.zero;
                    }
                    // プレイヤーが死亡しているとき
                    if (playerControl != null) {
                        if (playerControl.isDied) {
                            rigidbody2d.velocity = Vector2.zero;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Nothing runs while the player is changing; the distance check only starts from the second
    /// playing frame.
    /// </summary>
    void Update() {
        if (playerObject != null && playerControl == null) {
            playerControl = playerObject.GetComponent<PlayerControl>();
        }
        if (playerObject!=null &&playerControl.isChanging) {
            return;
        }

        // プレイ中
        if (Playing && playerObject != null) {
            // プレイヤーが見えない初期時間に動かないようにする
            if (!isInitialized) {
                isInitialized = true;
            }
            else {
                // 画面外のステータス更新
                if (!IsOutSideScreen || canWorkStatusUpdateWhenOutSideScreen) {
                    StatusUpdate();
                }
                CheckOutSideScreen(false);
            }
        }
    }

    /// <summary>
    /// Runs when the timer fires or the call is forced, measuring the player's distance and passing
    /// the result to ChangeOutSideScreen.
    /// </summary>
    void CheckOutSideScreen(bool forciblyOperate = false) {
        if (playerObject != null) {
            if (checkScreenTimer.Update() || forciblyOperate) {
                float level = 0;
                var operatePosition = playerObject.transform.position;
                // Before play begins, a forced check measures from the stage start position
                // instead of the player.
                if (forciblyOperate && !Playing) {
                    operatePosition = GameManager.GetStartPosition();
                }
                var inRangeOnScreen = CommonLib.InDistance(operatePosition, transform.position, awakeDistance, out level);
                if (!inRangeOnScreen) {
                    // The next check waits in proportion to the returned level, e.g. a level of 4
                    // gives 2 seconds.
                    checkScreenTimer.waitingTime = DefaultInScreenCheckTime * level;
                }
                ChangeOutSideScreen(inRangeOnScreen, forciblyOperate);

            }
        }


    }

    /// <summary>
    /// Acts only on a change of state unless forced. Coming on screen restores physics, colliders,
    /// renderers and SpriteStudio parts, runs InScreenCallBack and sets isStarted; going off screen
    /// forces kinematic, hides and disables all of them, pauses and hides ssSprite and runs
    /// OutSideScreenCallBack.
    /// </summary>
    void ChangeOutSideScreen(bool inScreen, bool forciblyOperate = false) {
        if (inScreen) {
            if (IsOutSideScreen || forciblyOperate) {
                if (rigidbody2d != null) {
                    rigidbody2d.isKinematic = forOutSideScreenKinematic;
                }
                foreach (var rCollider2D in collider2ds) {
                    if (rCollider2D != null) {
                        rCollider2D.enabled = true;
                    }
                }
                foreach (var spriteRenderer in spriteRenderers) {
                    if (spriteRenderer != null) {
                        spriteRenderer.enabled = true;
                    }
                }
                if (InScreenCallBack != null) {
                    InScreenCallBack();
                }
                isStarted = true;
                IsOutSideScreen = false;
                if(spritestudioPartsRoot != null) {
                    spritestudioPartsRoot.transform.parent.gameObject.SetActive(true);
                }

            }
        }
        else {
            if (!IsOutSideScreen || forciblyOperate) {
                if (rigidbody2d != null) {
                    // Saved on every exit, so a kinematic change made while on screen is the one
                    // restored.
                    forOutSideScreenKinematic = rigidbody2d.isKinematic;
                    rigidbody2d.isKinematic = true;
                }
                foreach (var rCollider2D in collider2ds) {
                    if (rCollider2D != null) {
                        rCollider2D.enabled = false;
                    }
                }
                foreach (var spriteRenderer in spriteRenderers) {
                    if (spriteRenderer != null) {
                        spriteRenderer.enabled = false;
                    }
                }
                if (ssSprite != null) {
                    ssSprite.Pause();
                    ssSprite.gameObject.SetActive(false);
                }
                if (OutSideScreenCallBack != null) {
                    OutSideScreenCallBack();
                }

                if (spritestudioPartsRoot != null) {
                    spritestudioPartsRoot.transform.parent.gameObject.SetActive(false);
                }
            }
            IsOutSideScreen = true;
        }
    }

    /// <summary>
    /// Negating the x scale mirrors children as well; the facing flag and scale change only while
    /// playing.
    /// </summary>
    protected void Reversal() {
        if (Playing) {
            isFacingRight = !isFacingRight;
            Vector3 theScale = transform.localScale;
            theScale.x *= -1;
            this.transform.localScale = theScale;
        }
    }

    protected virtual void FixedStatusUpdate() {

    }

    /// <summary>
    /// Override point called from Update each playing frame when on screen, or off screen if
    /// canWorkStatusUpdateWhenOutSideScreen is set.
    /// </summary>
    protected virtual void StatusUpdate() {

    }

    protected virtual void RedirectedOnTriggerEnter2D(Collider2D collider) {
        base.RedirectedOnTriggerEnter2D(collider);
    }

    protected virtual void RedirectedOnTriggerStay2D(Collider2D collider) {
        base.RedirectedOnTriggerStay2D(collider);
    }

    protected virtual void RedirectedOnTriggerExit2D(Collider2D collider) {
        base.RedirectedOnTriggerExit2D(collider);
    }



    /// <summary>
    /// A different anime starts from a reset state; the same anime is replayed only once it sits on
    /// its end frame, otherwise it keeps running. Returns true on every path.
    /// </summary>
    protected virtual bool ChangeAnime(SsAnimation anime, int timesPlay) {
        if (ssSprite != null && anime != null) {
            if (ssSprite.Animation != anime) {
                ssSprite.ResetAnimationStatus();
                ssSprite.ChangeAnimation(anime);
                ssSprite.PlayCount = timesPlay;
                ssSprite.Play();
                return true;
            }
            else if (ssSprite._animeFrame == ssSprite._endAnimeFrame) {
                ssSprite.ChangeAnimation(anime);
                ssSprite.PlayCount = timesPlay;
                ssSprite.Play();
            }
        }
        return true;
    }

    /// <summary>
    /// Same steps on the given sprite, whose parameter shadows the ssSprite field here.
    /// </summary>
    protected virtual bool ChangeAnime(SsSprite ssSprite, SsAnimation anime, int timesPlay) {
        if (ssSprite != null && anime != null) {
            if (ssSprite.Animation != anime) {
                ssSprite.ResetAnimationStatus();
                ssSprite.ChangeAnimation(anime);
                ssSprite.PlayCount = timesPlay;
                ssSprite.Play();
                return true;
            }
            else if (ssSprite._animeFrame == ssSprite._endAnimeFrame) {
                ssSprite.ChangeAnimation(anime);
                ssSprite.PlayCount = timesPlay;
                ssSprite.Play();
            }

        }
        return true;
    }

    /// <summary>
    /// Like the first overload, but playback begins at the given StartFrame.
    /// </summary>
    protected virtual bool ChangeAnime(SsAnimation anime, int timesPlay, float frame) {
        if (ssSprite.Animation != anime) {
            ssSprite.ResetAnimationStatus();
            ssSprite.ChangeAnimation(anime);
            ssSprite.PlayCount = timesPlay;
            ssSprite.StartFrame = frame;
            ssSprite.Play();
            return true;
        }
        else if (ssSprite._animeFrame == ssSprite._endAnimeFrame) {
            ssSprite.ChangeAnimation(anime);
            ssSprite.PlayCount = timesPlay;
            ssSprite.StartFrame = frame;
            ssSprite.Play();
        }


        return true;
    }

}
