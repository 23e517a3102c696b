/*
 * Runs one stage scene from the pre-start screen to its end. Awake prices the three skin buttons.
 * Start registers GameManager callbacks for clearing, losing a life, game over and boss defeat,
 * picks the music, and either starts at once or waits for the loading panel or a jump press to
 * call GameStartPlay. GameStartPlay charges coins for the chosen skin before GameStartPlayCore
 * reports the play to the server and places the player and any saved shadow. The isPause flag
 * drives Time.timeScale in Update, so most exit paths call Pause(false) before loading a scene.
 * Result panels and dialogs mostly funnel into GameResultPanelSelected, which retries, advances or
 * returns to a menu scene by game mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Utilities.Nintsuku;

public class StageLogic : BaseLogic
{
    /// <summary>
    /// Shadow instance currently in the scene. OnSettingsShadow replaces it, and GameStartPlayCore
    /// recreates it from GameManager's ShadowPosition.
    /// </summary>
    GameObject playerShadow;
    GameObject playerObj;
    PlayerControl playerControl;
    TrackingCamera mainCamera;
    /// <summary>
    /// Prefab loaded from Resources in Awake and instantiated for every shadow placement.
    /// </summary>
    GameObject shadowPref;

    public StageLoading loadingPanel;

    public GameStatusHeader statusHeader;

    public GameResultPanels resultPanel;

    public BossWarning bossWarningPanel;

    /// <summary>
    /// While true, Update treats a jump press as the start command. Start sets it for modes that
    /// show the loading panel, and GameStartPlayCore clears it.
    /// </summary>
    private bool CheckGamePadInputGameStartPlay = false;

    /// <summary>
    /// Update reads this only when the start flag is false. A jump press then requests the next
    /// stage.
    /// </summary>
    private bool CheckGamePadInputNextStage = false;

    /// <summary>
    /// Skin chosen with the three buttons. GameStartPlay prices it and GameStartPlayCore applies it
    /// to the player.
    /// </summary>
    PlayerControl.PlayerState selectedState;

    public UIEventTrigger attackButton;
    public UIEventTrigger dashButton;
    public UIEventTrigger jumpButton;

    /// <summary>
    /// Applied to Time.timeScale every Update. It also keeps OnPushStopButton and
    /// OnApplicationPause from opening a second pause dialog.
    /// </summary>
    bool isPause;

    /// <summary>
    /// Yields the three skin buttons in a fixed order so RefreshSkinButtons can recolour all of
    /// them in one loop.
    /// </summary>
    IEnumerable<UIEventTrigger> SkinButtons()
    {
        yield return attackButton;
        yield return dashButton;
        yield return jumpButton;
    }

    /// <summary>
    /// Asks whether to buy the shadow for a fixed 300 coins. OK with too few coins shows the
    /// not-enough-coins dialog, and neither block runs. OK with enough coins posts /items/buy and
    /// runs usingBlock only from the success callback. Callers pass RetryStage as the cancel block,
    /// so declining still retries, just without the shadow flag.
    /// </summary>
    void ShadowUsingConformation(VoidDelegate usingBlock, VoidDelegate cancelBlock)
    {
        var title = Localization.Get("Shadow_Using_Conf_Title");
        // The message embeds the player's current coin count through ReplaceCoin.
        var message = Localization.Get("Gacha_Conf_Message_Coin").ReplaceCoin(GameMaster.Coin);
        var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, message);
        dialog.AddCancelButton(cancelBlock);
        dialog.AddOKButton(
            () =>
            {
                int playerShadowPrice = 300;
                if (GameMaster.Coin < playerShadowPrice)
                {
                    DefaultDialog.ShowFixedStyleDialog(
                        DefaultDialog.DialogFixedStyle.CoinNotEnoughConfirmation, 0, () => { });
                }
                else
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // Concatenating with an empty string turns a null token into an empty value
                    // instead of a null dictionary entry.
                    dic.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
                    dic.Add("item_id", 277.ToString());

                    ApiManager.Request(this, "/items/buy", dic, (response) =>
                    {
                        var res = (IDictionary)Json.Deserialize(response.text);
                        // Each response carries a new access token. It must be stored here so the
                        // next API call sends the current one.
                        SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)res["access_token"];
                        // Coins are deducted locally only after the server call succeeds, so a
                        // failed request leaves the count unchanged.
                        GameMaster.Coin -= playerShadowPrice;
                        usingBlock();
                    }, null);
                }
            }, true);
        dialog.Show();
    }

    /// <summary>
    /// Only records the flag; the time scale changes on the next Update. The null check covers
    /// calls made before a player controller has been found.
    /// </summary>
    public void Pause(bool pause)
    {
        isPause = pause;
        if (playerControl != null)
        {
            playerControl.CheckPlayerInput = !pause;

        }
    }

    /// <summary>
    /// Caches the player, camera and shadow prefab, then sets up the skin buttons. The buttons only
    /// select a skin; coins are spent later, in GameStartPlay.
    /// </summary>
    void Awake()
    {
        GameMaster.SetHeader(false);
        playerObj = GameObject.FindWithTag("Player");
        playerControl = playerObj.GetComponent<PlayerControl>();
        mainCamera = FindObjectOfType<TrackingCamera>();
        shadowPref = Resources.Load<GameObject>("PlayItem/Shadow");
        try
        {
            // Labels each button with its remotely configured price. Any exception in this block
            // hides all three buttons, so no skin can be picked.
            attackButton.GetComponentInChildren<UILabel>().text = RemoteConfig.PlayerSkinAttackCoins().ToString();
            dashButton.GetComponentInChildren<UILabel>().text = RemoteConfig.PlayerSkinDashCoins().ToString();
            jumpButton.GetComponentInChildren<UILabel>().text = RemoteConfig.PlayerSkinJumpCoins().ToString();

            // Example: with 120 coins and an attack price of 150, the label turns red. The button
            // stays usable, but tapping it only plays the negative sound.
            if (GameMaster.Coin < RemoteConfig.PlayerSkinAttackCoins())
            {
                attackButton.GetComponentInChildren<UILabel>().color = Color.red;
            }
            if (GameMaster.Coin < RemoteConfig.PlayerSkinDashCoins())
            {
                dashButton.GetComponentInChildren<UILabel>().color = Color.red;
            }
            if (GameMaster.Coin < RemoteConfig.PlayerSkinJumpCoins())
            {
                jumpButton.GetComponentInChildren<UILabel>().color = Color.red;
            }
        }
        catch (Exception)
        {
            Debug.LogError("Cannnot initialize cost");
            attackButton.gameObject.SetActive(false);
            dashButton.gameObject.SetActive(false);
            jumpButton.gameObject.SetActive(false);
        }

        // TakeUntilDestroy ends the subscription when this object is destroyed, so no handler
        // outlives the scene.
        attackButton.onClick.AsObservable().TakeUntilDestroy(gameObject).Subscribe(_ =>
        {
            // Tapping the selected skin again deselects it: the state goes back to NORMAL and
            // every button returns to white.
            if (selectedState == PlayerControl.PlayerState.ATTACK)
            {
                selectedState = PlayerControl.PlayerState.NORMAL;
                RefreshSkinButtons(null);
            }
            else if (GameMaster.Coin >= RemoteConfig.PlayerSkinAttackCoins())
            {
                SoundManager.PlaySE("ButtonPositive");
                // Greys the pressed button and whitens the others before recording the choice.
                RefreshSkinButtons(attackButton.gameObject);
                selectedState = PlayerControl.PlayerState.ATTACK;
            }
            else
            {
                SoundManager.PlaySE("ButtonNegative");
            }

        });

        dashButton.onClick.AsObservable().TakeUntilDestroy(gameObject).Subscribe(_ =>
        {
            if (selectedState == PlayerControl.PlayerState.DASH)
            {
                selectedState = PlayerControl.PlayerState.NORMAL;
                RefreshSkinButtons(null);
            }
            else if (GameMaster.Coin >= RemoteConfig.PlayerSkinDashCoins())
            {
                SoundManager.PlaySE("ButtonPositive");
                RefreshSkinButtons(dashButton.gameObject);
                selectedState = PlayerControl.PlayerState.DASH;
            }
            else
            {
                SoundManager.PlaySE("ButtonNegative");
            }
        });

        jumpButton.onClick.AsObservable().TakeUntilDestroy(gameObject).Subscribe(_ =>
        {
            if (selectedState == PlayerControl.PlayerState.JUMP)
            {
                selectedState = PlayerControl.PlayerState.NORMAL;
                RefreshSkinButtons(null);
            }
            else if (GameMaster.Coin >= RemoteConfig.PlayerSkinJumpCoins())
            {
                SoundManager.PlaySE("ButtonPositive");
                RefreshSkinButtons(jumpButton.gameObject);
                selectedState = PlayerControl.PlayerState.JUMP;
            }
            else
            {
                SoundManager.PlaySE("ButtonNegative");
            }
        });
    }

    /// <summary>
    /// Resets the per-stage coin-drop flags and holds the game in its waiting state. Play stays on
    /// hold until GameStartPlayCore calls GamePlayWaiting(false). Then it registers the outcome
    /// callbacks, chooses the music and decides how the stage starts.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        GameManager.IsAlreadyGotDropCoinAtShuriken = false;
        GameManager.IsAlreadyGotDropCoinAtDummy = false;

        GameManager.GamePlayWaiting(true);

        // Stage clear: blocks pausing, plays the goal sound and runs GoalCompletion after a 5.2
        // second delay.
        GameManager.SetStageClearDelegate(() =>
        {
            statusHeader.DisablePause();

            SoundManager.AllStopSE();
            SoundManager.PlaySE("se_goal");

            // Invoke looks the method up by its string name, so renaming GoalCompletion breaks
            // this call without a compile error.
            Invoke("GoalCompletion", 5.2f);
        });

        // Losing a life: the failure sound plays only while HP is not 0. The camera stops
        // tracking, and the follow-up depends on the game mode.
        GameManager.SetStageRemoveDelegate(() =>
        {
            if (playerControl.HP != 0)
            {
                SoundManager.PlaySE("PlayerFailed");
            }
            SoundManager.StopBGM();
            mainCamera.enabled = false;

            if (Movie.IsRecording())
            {
            }

            statusHeader.DisablePause();

            switch (GameMaster.GetGameMode())
            {
                case GameMode.PlayUser:
                case GameMode.PlayStory:
                case GameMode.PlayEvent:
                    // Online modes show a retry-or-cancel panel. Retry goes through the RetryStage
                    // route, which may offer the paid shadow. Cancel asks for confirmation before
                    // leaving.
                    resultPanel.ShowStageFailure(StageFailurePanelMode.RetryOrCancel).Subscribe((bool retry) =>
                    {
                        if (retry)
                        {
                            OnGameRetry(GRPBIndex.RetryStage);
                        }
                        else
                        {
                            OnGameEnd(true);
                        }
                    });
                    break;

                case GameMode.Tutorial:
                    // The tutorial retries immediately, with no panel.
                    OnGameRetry(GRPBIndex.RetryStage);
                    break;

                default:
                    ShowDialog_StageFailure();
                    break;
            }
        });

        // Game over: online modes offer a video continue only while CanVideoContinue allows it.
        // Otherwise they show the cancel-only panel.
        GameManager.SetGameOverDelegate(() =>
        {
            SoundManager.StopBGM();
            mainCamera.enabled = false;

            if (Movie.IsRecording())
            {
            }

            switch (GameMaster.GetGameMode())
            {
                case GameMode.PlayUser:
                case GameMode.PlayStory:
                case GameMode.PlayEvent:
                    statusHeader.DisablePause();
                    if (CanVideoContinue())
                    {
                        resultPanel.ShowStageFailure(StageFailurePanelMode.VideoRetryOrCancel).Subscribe(ok =>
                        {
                            if (ok)
                            {
                                // A positive choice routes to GameCountinue, which checks
                                // CanVideoContinue again before showing an ad.
                                OnGameRetry(GRPBIndex.GameCountinue);
                            }
                            else
                            {
                                OnGameEnd(true);
                            }
                        });
                    }
                    else
                    {
                        resultPanel.ShowStageFailure(StageFailurePanelMode.CancelOnly).Subscribe(ok =>
                        {
                            if (ok)
                            {
                                OnGameRetry(GRPBIndex.GameCountinue);
                            }
                            else
                            {
                                // Passing false skips the give-up confirmation that the video
                                // branch asks for.
                                OnGameEnd(false);
                            }
                        });
                    }
                    break;

                default:
                    {
                        ShowDialog_GameOver();
                    }
                    break;
            }
        });

        // Boss defeated: online modes go straight to WorldClear. Test modes show the stage-clear
        // panel, which reports the player's choice to GameResultPanelSelected. Other modes do
        // nothing here.
        GameManager.SetBossCrushDelegate(() =>
        {
            switch (GameMaster.GetGameMode())
            {
                case GameMode.PlayUser:
                case GameMode.PlayStory:
                case GameMode.PlayEvent:
                    myLoadLevel("WorldClear");
                    break;

                case GameMode.PlayTest:
                case GameMode.WorldTestPlay:
                    resultPanel.ShowStatus(PanelStyle.StageClear, GameResultPanelSelected);
                    break;
            }
        });

        // area_type_no selects the stage music, and boss stages override it with the boss track.
        // Example: area 7 plays "Stage7", while area 1 or any unlisted value falls to "Stage1".
        var bgmType = WorldManager.GetStageData().area_type_no;
        if (WorldManager.IsBossStage())
        {
            SoundManager.PlayBGM("boss");
        }
        else
        {
            switch (bgmType)
            {
                case 2:
                    SoundManager.PlayStageBGM("Stage2");
                    break;
                case 3:
                    SoundManager.PlayStageBGM("Stage3");
                    break;
                case 4:
                    SoundManager.PlayStageBGM("Stage4");
                    break;
                case 5:
                    SoundManager.PlayStageBGM("Stage5");
                    break;
                case 6:
                    SoundManager.PlayStageBGM("Stage6");
                    break;
                case 7:
                    SoundManager.PlayStageBGM("Stage7");
                    break;
                case 10:
                    SoundManager.PlayStageBGM("Stage10");
                    break;
                case 8:
                    SoundManager.PlayStageBGM("Stage8");
                    break;
                case 9:
                    SoundManager.PlayStageBGM("Stage9");
                    break;
                default:
                    SoundManager.PlayStageBGM("Stage1");
                    break;
            }
        }

        // PlayTest clears GameManager state and the play item. Tutorial shows its overlay one
        // frame later with play paused, and unpauses when the overlay closes.
        switch (GameMaster.GetGameMode())
        {
            case GameMode.PlayTest:
                GameManager.Reset();
                GameManager.UnSetPlayItem();
                break;

            case GameMode.Tutorial:

                CoroutineCommon.CallWaitForOneFrame(() =>
                {
                    Pause(true);
                    FirebaseUtils.LogEvent("tutorialgame_start");
                    var closeObject = TutorialPrefab.Instantiate(Resources.Load<TutorialPrefab>("Sellaza/Tutorial/Tutorial_Stage"));
                    closeObject.ObserveClose().TakeUntilDestroy(gameObject).Subscribe(_ =>
                    {
                        FirebaseUtils.LogEvent("tutorialgame_end");
                        Pause(false);
                    });
                });
                break;
            case GameMode.WorldTestPlay:
                break;
        }

        // Hooks UI callbacks: the loading panel's start, the header's pause button and the
        // header's shadow button.
        loadingPanel.gameStartFunc = GameStartPlay;
        statusHeader.gamePauseFunc = OnPushStopButton;
        statusHeader.shadowSetFunc = OnSettingsShadow;

        // Test modes and offline play skip the loading panel: they remove the play-item UI and
        // start at once. Other modes wait for the panel or a jump press.
        if (GameMaster.GetGameMode() == GameMode.PlayTest ||
            GameMaster.GetGameMode() == GameMode.WorldTestPlay ||
            SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode)
        {
            Destroy(GameObject.Find("PlayItem"));
            Destroy(GameObject.Find("bg_koban_frame"));
            loadingPanel.gameObject.SetActive(false);
            loadingPanel.worldDetailPanel.gameObject.SetActive(false);
            CheckGamePadInputGameStartPlay = false;
            GameStartPlay();
        }
        else
        {
            CheckGamePadInputGameStartPlay = true;
        }
    }

    /// <summary>
    /// Price of a skin: NORMAL is free, and the others come from remote config. An unknown state
    /// throws, and the exception propagates out of GameStartPlay.
    /// </summary>
    static int RequiredCoinsForSkin(PlayerControl.PlayerState skin)
    {
        switch (skin)
        {
            case PlayerControl.PlayerState.NORMAL:
                return 0;
            case PlayerControl.PlayerState.ATTACK:
                return RemoteConfig.PlayerSkinAttackCoins();
            case PlayerControl.PlayerState.DASH:
                return RemoteConfig.PlayerSkinDashCoins();
            case PlayerControl.PlayerState.JUMP:
                return RemoteConfig.PlayerSkinJumpCoins();
            default:
                throw new InvalidOperationException("Unknown skin.");
        }
    }

    /// <summary>
    /// Plays the positive sound, then routes the choice like a result-panel button.
    /// </summary>
    void OnGameRetry(GRPBIndex index)
    {
        SoundManager.PlaySE("ButtonPositive");
        GameResultPanelSelected(index);
    }

    /// <summary>
    /// With confirmation, only the dialog's OK button ends the game; Cancel has no action. World
    /// test play shows the dialog with an empty message.
    /// </summary>
    void OnGameEnd(bool confirmation)
    {
        SoundManager.PlaySE("ButtonNegative");
        if (confirmation)
        {
            var strMessage = GameMaster.GetGameMode() != GameMode.WorldTestPlay
                ? Localization.Get("game_play_screen_give_up_2")
                : string.Empty;
            var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("game_play_screen_give_up_1"), strMessage);
            dialog.AddCancelButton(null);
            dialog.AddOKButton(() =>
            {
                GameResultPanelSelected(GRPBIndex.GameEnd);
            }, true);
            dialog.Show();
        }
        else
        {
            GameResultPanelSelected(GRPBIndex.GameEnd);
        }
    }

    /// <summary>
    /// Every frame, sets the time scale to 0 while paused, otherwise to GameMaster's GameTimeScale.
    /// It then checks for gamepad start or next-stage input.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        Time.timeScale = (isPause) ? 0 : SingletonMonoBehaviour<GameMaster>.Instance.GameTimeScale;

        if (CheckGamePadInputGameStartPlay)
        {
            // A jump press does what the loading panel's start does. If GameStartPlay returns
            // early for lack of coins, the flag stays set and the check repeats on later frames.
            if (playerControl.isPressJump)
            {
                Destroy(GameObject.Find("PlayItem"));
                Destroy(GameObject.Find("bg_koban_frame"));
                loadingPanel.gameObject.SetActive(false);
                GameStartPlay();
            }
        }
        else if (CheckGamePadInputNextStage)
        {
            if (playerControl.isPressJump)
            {
                GameResultPanelSelected(GRPBIndex.NextStage);
            }
        }
    }

    /// <summary>
    /// Ignored while already paused. Otherwise it freezes play before building the pause dialog.
    /// </summary>
    public void OnPushStopButton()
    {
        if (isPause)
            return;

        Pause(true);

        ShowDialog_GamePause();
    }

    /// <summary>
    /// Dismisses any existing shadow, then spawns one at the player's position facing the player's
    /// direction. The saved ShadowPosition is what GameStartPlayCore and the retry paths check
    /// later.
    /// </summary>
    void OnSettingsShadow()
    {
        if (playerShadow != null)
        {
            playerShadow.GetComponent<Shadow>().Dismiss();
        }

        playerShadow = Instantiate(shadowPref, playerObj.transform.position, Quaternion.identity);
        playerShadow.GetComponent<Shadow>().Show(playerControl.IsFacingRight);
        SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition = playerObj.transform.position;
    }

    /// <summary>
    /// Opens the pause dialog when the application is paused or resumed during active play. The
    /// isPause check keeps the resume call from stacking a second dialog.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (GameManager.IsPlaying() && playerControl != null && !isPause)
        {
            OnPushStopButton();
        }
    }

    /// <summary>
    /// Returns GameManager to its waiting state if one is still in the scene, so play logic stops
    /// while this scene is disabled.
    /// </summary>
    void OnDisable()
    {
        if (FindObjectOfType<GameManager>() != null)
        {
            GameManager.GamePlayWaiting(true);
        }

        if (Movie.IsRecording())
        {
        }
    }

    /// <summary>
    /// Start gate: if coins are below the skin price it returns and nothing starts. A free skin
    /// starts immediately. A priced skin starts only after ConsumeCoinsAsync emits.
    /// </summary>
    void GameStartPlay()
    {
        var requiredCoinsForSkin = RequiredCoinsForSkin(selectedState);
        if (GameMaster.Coin < requiredCoinsForSkin)
        {
            return;
        }

        if (requiredCoinsForSkin <= 0)
        {
            GameStartPlayCore();
        }
        else
        {
            // CatchIgnore swallows an ApiErrorException by completing the stream without a value.
            // On an API error, GameStartPlayCore is never called and the stage does not start.
            var observable =
                SingletonMonoBehaviour<GameMaster>.Instance.ConsumeCoinsAsync(
                    requiredCoinsForSkin,
                    "PlayerSkin"
                ).CatchIgnore<ObservableApis.ConsumeCoinsResult, ApiErrorException>(e =>
                {
                });
            // SubscribeWithState passes this object as state rather than capturing it in the
            // lambda. TakeUntilDestroy drops the result if the scene is gone before the call
            // finishes.
            observable.TakeUntilDestroy(gameObject).SubscribeWithState(this, (_, self) => self.GameStartPlayCore());
        }
    }

    /// <summary>
    /// Clears the gamepad start flag, reports the play to the server in online modes and unpauses.
    /// It then starts the stage, re-finds and initialises the player, applies the skin and
    /// positions everything before lifting the waiting state. The server request runs
    /// asynchronously; the stage starts without waiting for it.
    /// </summary>
    void GameStartPlayCore()
    {
        CheckGamePadInputGameStartPlay = false;

        switch (GameMaster.GetGameMode())
        {
            case GameMode.PlayUser:
            case GameMode.PlayStory:
            case GameMode.PlayEvent:
                {
                    // Sent as an empty play_items value.
                    string playItemIDs = "";

                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
                    dic.Add("game_id", "" + WorldManager.GetWorldData().id);
                    // The server's stage number is one-based: stage index 0 is sent as "1".
                    dic.Add("stage_no", "" + (WorldManager.GetStageIndex() + 1));
                    dic.Add("play_items", "" + playItemIDs);
                    dic.Add("retry", (SingletonMonoBehaviour<GameManager>.Instance.Retry) ? "1" : "0");

                    ApiManager.Request(this, "/games/play", dic, (response) =>
                    {
                        var res = (IDictionary)Json.Deserialize(response.text);
                        SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)res["access_token"];

                        // Wrapping the response in brackets turns the single object into a
                        // one-element list, which the loop below iterates.
                        var resultdata = (IList)Json.Deserialize("[" + response.text + "]");
                        // Play items not marked Unusable go back to Stay for the new attempt.
                        if (GameManager.PlayItemState1 != PlayItem.State.Unusable)
                            GameManager.PlayItemState1 = PlayItem.State.Stay;
                        if (GameManager.PlayItemState2 != PlayItem.State.Unusable)
                            GameManager.PlayItemState2 = PlayItem.State.Stay;
                        if (GameManager.PlayItemState3 != PlayItem.State.Unusable)
                            GameManager.PlayItemState3 = PlayItem.State.Stay;

                        // The play log id is recorded only on the first stage's first attempt, so
                        // later stages and retries keep that id.
                        if (WorldManager.GetStageIndex() == 0 && !SingletonMonoBehaviour<GameManager>.Instance.Retry)
                        {
                            foreach (IDictionary elem in resultdata)
                            {
                                SingletonMonoBehaviour<GameMaster>.Instance.PlayLogId = (string)elem["playlog_id"];
                            }
                        }

                        // Stamina is only spent on non-retry starts with stamina above 0. At the
                        // maximum, it drops by one and the recovery clock restarts now. Below the
                        // maximum, only stage index 0 costs stamina. Example with a maximum of 5:
                        // stamina 5 on stage 3 becomes 4; stamina 3 on stage 3 stays 3; stamina 3
                        // on stage 0 becomes 2.
                        var stamina = SingletonMonoBehaviour<GameMaster>.Instance.Stamina;
                        if (stamina <= 0)
                        {
                        }
                        else if (!SingletonMonoBehaviour<GameManager>.Instance.Retry)
                        {
                            if (stamina >= Config.MaxStamina)
                            {
                                SingletonMonoBehaviour<GameMaster>.Instance.Stamina--;
                                SingletonMonoBehaviour<GameMaster>.Instance.StaminaLastRecover = DateTime.Now;
                            }
                            else if (WorldManager.GetStageIndex() == 0)
                            {
                                SingletonMonoBehaviour<GameMaster>.Instance.Stamina--;
                                SingletonMonoBehaviour<GameMaster>.Instance.StaminaLastRecover.AddSeconds(-SingletonMonoBehaviour<GameMaster>.Instance.RecoverTime);
                            }
                            // Every non-retry start with positive stamina counts as a play and
                            // saves the data.
                            GameMaster.PlayCount++;
                            GameMaster.SetSaveData();
                        }
                    }, null);
                    break;
                }

            default:
                break;
        }

        Pause(false);

        GameManager.StageStart();

        statusHeader.Reset();
        // Looks up the player controller again before init and UpdateStatus, rather than reusing
        // the reference cached in Awake.
        playerControl = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
        playerControl.init();

        playerControl.UpdateStatus(selectedState);

        // Resets the left boundary wall to local x -3 on every start.
        GameObject.Find("GameWallLeft").transform.localPosition = new Vector3(-3.0f, 0.0f, 0.0f);
        // Boss stages show the warning and enable both boss walls. They place the player at a
        // fixed point offset by the camera's aspect margin, then shift the object named "50" left
        // by the same margin.
        if (WorldManager.IsBossStage())
        {
            bossWarningPanel.gameObject.SetActive(true);
            GameObject.Find("BossWall").GetComponent<BoxCollider2D>().enabled = true;
            GameObject.Find("BossWall2").GetComponent<BoxCollider2D>().enabled = true;
            playerObj.transform.position = new Vector3(3.0f + mainCamera.AspectMargineX, 3.0f + Config.PlayerDefaultPositionYPlus);

            var bossObj = GameObject.Find("50");
            if (bossObj != null)
            {
                var pos = bossObj.transform.position;
                pos.x -= mainCamera.AspectMargineX;
                bossObj.transform.position = pos;
            }
        }
        else
        {
            // Normal stages take the start position from GameManager and clear UsingShadow. A
            // shadow is placed whenever ShadowPosition is not Vector2.zero, which means none is
            // saved.
            playerObj.transform.position = GameManager.GetStartPosition();

            if (SingletonMonoBehaviour<GameManager>.Instance.UsingShadow)
                SingletonMonoBehaviour<GameManager>.Instance.UsingShadow = false;

            if (SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition != Vector2.zero)
            {
                playerShadow = Instantiate(shadowPref, SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition, Quaternion.identity);
                playerShadow.GetComponent<Shadow>().Set(playerControl.IsFacingRight);
            }
        }

        // Play resumes only after the player and shadow are positioned.
        GameManager.GamePlayWaiting(false);

        CoroutineCommon.CallWaitForOneFrame(() =>
        {
            switch (GameMaster.GetGameMode())
            {
                case GameMode.PlayUser:
                case GameMode.PlayEvent:
                case GameMode.PlayStory:
                    {
                        break;
                    }
            }
        });
    }

    /// <summary>
    /// Runs after the goal delay. It clears the saved shadow and the Retry flag, so the next stage
    /// starts fresh, and stops the camera. PlayTest offers three exits. The tutorial records
    /// completion. Other modes go to the world clear screen or load the next stage.
    /// </summary>
    void GoalCompletion()
    {
        SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition = Vector2.zero;
        mainCamera.enabled = false;
        SingletonMonoBehaviour<GameManager>.Instance.Retry = false;

        DefaultDialog dialog;

        switch (GameMaster.GetGameMode())
        {
            case GameMode.PlayTest:
                Pause(true);
                // Marks the stage selected in the editor as cleared before offering the exits.
                WorldManager.SetCleared(SingletonMonoBehaviour<GameMaster>.Instance.SelectStageNo);
                dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("edit_screen_test_play_stage_clear_1"), Localization.Get("edit_screen_test_play_stage_clear_2"));
                dialog.AddButton(
                    DDButtonColor.Red,
                    DDBIcon.Non,
                    Localization.Get("edit_screen_test_play_suspend_screen_3"),
                    () =>
                    {
                        Pause(false);
                        GameManager.Reset();
                        GameManager.GamePlayWaiting(true);
                        GameManager.RemoveStageCache();
                        myLoadLevel("StageEdit");
                    },
                    true);
                dialog.AddButton(
                    DDButtonColor.Blue,
                    DDBIcon.Non,
                    Localization.Get("edit_screen_test_play_suspend_screen_2"),
                    () =>
                    {
                        Pause(false);
                        myLoadLevel("Level");
                    },
                    true);
                dialog.AddButton(
                    DDButtonColor.Green,
                    DDBIcon.Non,
                    Localization.Get("edit_preparation_world_new_screen_3"),
                    () =>
                    {
                        Pause(false);
                        // Flags the world as having a cleared stage before returning to Main.
                        WorldManager.IsWorldSetClearedStage = true;
                        GameManager.Reset();
                        GameManager.GamePlayWaiting(true);
                        GameManager.RemoveStageCache();
                        myLoadLevel("Main");
                    },
                    true);
                dialog.Show();
                break;

            case GameMode.Tutorial:
                // Saves FirstStart=1 to PlayerPrefs so tutorial completion persists.
                PlayerPrefs.SetInt("FirstStart", 1);
                PlayerPrefs.Save();
                myLoadLevel("MyPage");
                break;

            default:
                // With no stage left, normal modes go to WorldClear. World test play instead shows
                // a dialog whose OK resets and returns to Main.
                if (!WorldManager.HasNextStage())
                {
                    if (GameMaster.GetGameMode() != GameMode.WorldTestPlay)
                    {
                        myLoadLevel("WorldClear");
                    }
                    else
                    {
                        dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("game_clear_result_screen_1"), Localization.Get("edit_screen_test_play_suspend_screen_3"));
                        dialog.AddButton(
                            DDButtonColor.White,
                            DDBIcon.Non,
                            "OK",
                            () =>
                            {
                                GameManager.Reset();
                                GameManager.GamePlayWaiting(true);
                                GameManager.RemoveStageCache();
                                myLoadLevel("Main");
                            },
                            true);
                        dialog.Show();
                    }
                }
                else
                {
                    CheckGamePadInputNextStage = true;
                    if (WorldManager.HasNextStage())
                    {
                        // Advances the stage index, then reloads the Level scene, which loads the
                        // new stage.
                        WorldManager.StageNext();
                        myLoadLevel("Level");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shares the recording labelled "world:stage" when recording is on. Otherwise it shows the
    /// recording-settings dialog.
    /// </summary>
    void OnClickMovieShare()
    {
        SoundManager.PlaySE("ButtonPositive");

        if (Movie.RecOn())
        {
            Movie.ShareMovie("level_name", WorldManager.GetWorldName() + ":" + WorldManager.GetStageName());
        }
        else
        {
            Movie.ShowSettingsOffDialog();
        }
    }

    /// <summary>
    /// Tints every sprite of the selected button grey and every other button's sprites white.
    /// Passing null whitens all three.
    /// </summary>
    void RefreshSkinButtons(GameObject selectedButton)
    {
        foreach (var button in SkinButtons())
        {
            if (button.gameObject == selectedButton)
            {
                foreach (var sprite in button.GetComponentsInChildren<UIBasicSprite>())
                {
                    sprite.color = Color.gray;
                }
            }
            else
            {
                foreach (var sprite in button.GetComponentsInChildren<UIBasicSprite>())
                {
                    sprite.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Pauses recording and builds a pause dialog whose buttons depend on the game mode. An active
    /// world detail panel switches the title to the give-up text and hides the lose-a-life button.
    /// Every mode gets the resume button.
    /// </summary>
    void ShowDialog_GamePause()
    {
        Movie.PauseRecording(true);
        var isWorldClearRetry = loadingPanel.worldDetailPanel.gameObject.activeSelf;

        var giveUpString = isWorldClearRetry
            ? Localization.Get("game_play_screen_give_up_1")
            : Localization.Get("edit_screen_test_play_suspend_screen_1");
        var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, giveUpString, string.Empty);
        // PlayTest gets only a return to the stage editor. The tutorial gets no extra buttons.
        if (GameMaster.GetGameMode() == GameMode.PlayTest)
        {
            dialog.AddButton(
                DDButtonColor.Green,
                DDBIcon.Non,
                Localization.Get("edit_screen_test_play_suspend_screen_3"),
                () =>
                {
                    GameManager.Reset();
                    Pause(false);
                    GameManager.GamePlayWaiting(true);
                    GameManager.RemoveStageCache();
                    myLoadLevel("StageEdit");
                },
                true);
        }
        else if (GameMaster.GetGameMode() != GameMode.Tutorial)
        {
            dialog.AddButton(
                DDButtonColor.Green,
                DDBIcon.Non,
                Localization.Get("game_play_screen_suspend_screen_2"),
                () =>
                {
                    GameManager.GamePlayWaiting(true);
                    GameManager.RemoveStageCache();
                    Pause(false);

                    // Non-tutorial modes other than PlayTest quit to the scene matching their
                    // mode. PlayUser also sets IsShowAtFailedWorld before going to Select.
                    switch (GameMaster.GetGameMode())
                    {
                        case GameMode.PlayStory:
                        case GameMode.PlayEvent:
                            myLoadLevel("Journey");
                            break;
                        case GameMode.PlayUser:
                            GameMaster.IsShowAtFailedWorld = true;
                            myLoadLevel("Select");
                            break;
                        case GameMode.WorldTestPlay:
                            myLoadLevel("Main");
                            break;
                        case GameMode.PlayTest:
                            myLoadLevel("StageEdit");
                            break;
                    }
                },
                true);

            // visible GameOver Button
            if (!isWorldClearRetry && GameMaster.GetGameMode() != GameMode.Tutorial)
            {
                // The label text depends on whether exactly one life is left.
                var gameOverString =
                    SingletonMonoBehaviour<GameManager>.Instance.Lives == 1
                        ? Localization.Get("game_play_screen_game_over_2")
                        : Localization.Get("game_play_screen_game_over_3");

                dialog.AddButton(
                    DDButtonColor.Red,
                    DDBIcon.Non,
                    gameOverString,
                    () =>
                    {
                        // remove delegate befor remove player
                        Pause(false);
                        GameManager.SetStageRemoveDelegate(null);
                        // Removes the player, spending a life. If lives remain, it retries: it
                        // reloads directly when no shadow is saved, and otherwise offers the paid
                        // shadow first. With no lives left, this handler does nothing further.
                        GameManager.StageRemovePlayer();

                        if (SingletonMonoBehaviour<GameManager>.Instance.Lives > 0)
                        {
                            if (SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition == Vector2.zero)
                            {
                                SingletonMonoBehaviour<GameManager>.Instance.Retry = true;
                                myLoadLevel("Level");
                            }
                            else
                            {
                                ShadowUsingConformation(
                                    () =>
                                    {
                                        SingletonMonoBehaviour<GameManager>.Instance.UsingShadow = true;
                                        RetryStage();
                                    },
                                    RetryStage);
                            }
                        }
                    },
                    true);
            }
        }

        // The resume button restores time and recording. SetClickOnEscape lets the escape key
        // trigger it.
        var close = dialog.AddButton(
            DDButtonColor.Blue,
            DDBIcon.Non,
            Localization.Get("game_play_screen_suspend_screen_4"),
            () =>
            {
                Pause(false);
                Movie.PauseRecording(false);
            },
            true);
        close.SetClickOnEscape(true);

        dialog.Show();
    }

    /// <summary>
    /// Lost-a-life dialog for modes without a result panel. The default modes get the lose-a-life
    /// message and a movie share button. World test play gets a red button that resets and returns
    /// to Main. Both get a retry button that reloads Level with Retry set.
    /// </summary>
    void ShowDialog_StageFailure()
    {
        DefaultDialog dialog = null;
        var mode = GameMaster.GetGameMode();
        switch (mode)
        {
            default:
                dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("game_play_screen_game_over_1"), Localization.Get("LoseALife"));
                dialog.OnMovieButton(OnClickMovieShare);
                break;

            case GameMode.WorldTestPlay:

                dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("game_play_screen_game_over_1"), string.Empty);
                dialog.AddButton(
                    DDButtonColor.Red,
                    DDBIcon.Non,
                    string.Empty,
                    () =>
                    {
                        Pause(false);
                        GameManager.Reset();
                        GameManager.GamePlayWaiting(true);
                        GameManager.RemoveStageCache();
                        myLoadLevel("Main");
                    },
                    true);
                break;
        }

        dialog.AddButton(
            DDButtonColor.Blue,
            DDBIcon.Non,
            Localization.Get("game_play_screen_game_over_3"),
            () =>
            {
                Pause(false);
                SingletonMonoBehaviour<GameManager>.Instance.Retry = true;
                myLoadLevel("Level");
            },
            true);

        dialog.Show();
    }

    /// <summary>
    /// Game-over dialog for modes without a result panel; it stops recording first. Only the two
    /// test modes set a title. The first button exits by mode, and the second continues: test modes
    /// reset lives for free, while the other modes go through the video continue.
    /// </summary>
    void ShowDialog_GameOver()
    {
        Everyplay.StopRecording();

        var strDialog = string.Empty;
        var strButton = string.Empty;

        switch (GameMaster.GetGameMode())
        {
            case GameMode.PlayTest:
                strDialog = Localization.Get("game_play_screen_game_over_1");
                strButton = string.Empty;
                break;

            case GameMode.WorldTestPlay:
                strDialog = Localization.Get("game_play_screen_game_over_1");
                break;
        }

        var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, strDialog, strButton);

        switch (GameMaster.GetGameMode())
        {
            case GameMode.PlayTest:
                dialog.AddButton(
                    DDButtonColor.Red,
                    DDBIcon.Non,
                    Localization.Get("edit_screen_test_play_stage_clear_3"),
                    () =>
                    {
                        Pause(false);
                        GameManager.GamePlayWaiting(true);
                        GameManager.RemoveStageCache();
                        myLoadLevel("StageEdit");
                    },
                    true);
                break;

            case GameMode.WorldTestPlay:
                dialog.AddButton(
                    DDButtonColor.Red,
                    DDBIcon.Non,
                    Localization.Get("game_play_screen_game_over_1"),
                    () =>
                    {
                        Pause(false);
                        GameManager.Reset();
                        GameManager.GamePlayWaiting(true);
                        GameManager.RemoveStageCache();
                        myLoadLevel("Main");
                    },
                    true);
                break;

            default:
                dialog.AddButton(
                    DDButtonColor.Green,
                    DDBIcon.Exit,
                    Localization.Get("generic_button_4"),
                    () =>
                    {
                        GameManager.GamePlayWaiting(true);
                        GameManager.RemoveStageCache();
                        Pause(false);

                        // Only story, event and user play have a target scene here; any other mode
                        // runs the cleanup without loading a scene.
                        switch (GameMaster.GetGameMode())
                        {
                            case GameMode.PlayStory:
                            case GameMode.PlayEvent:
                                myLoadLevel("Journey");
                                break;
                            case GameMode.PlayUser:
                                GameMaster.IsShowAtFailedWorld = true;
                                myLoadLevel("Select");
                                break;
                        }
                    },
                    true);
                break;
        }

        switch (GameMaster.GetGameMode())
        {
            case GameMode.PlayTest:
            case GameMode.WorldTestPlay:
                // visible countinue button
                dialog.AddButton(
                    DDButtonColor.Blue,
                    DDBIcon.Non,
                    Localization.Get("edit_screen_test_play_suspend_screen_2"),
                    () =>
                    {
                        Pause(false);
                        GameManager.LifeReset();
                        myLoadLevel("Level");
                    },
                    true);
                break;

            default:
                {
                    // visible share button

                    dialog.OnMovieButton(OnClickMovieShare);

                    // visible GameOver Countinue Button

                    dialog.AddButton(
                        DDButtonColor.Red,
                        DDBIcon.Non,
                        Localization.Get("edit_screen_test_play_suspend_screen_4"),
                        () =>
                        {
                            Pause(false);
                            ShowDialog_GameOverCountinue();
                        },
                        true);
                    break;
                }
        }

        dialog.Show();
    }

    /// <summary>
    /// True only online and while VideoContinueCount is at most 0. Example: after one rewarded
    /// continue the count is 1, so no further video continue is offered.
    /// </summary>
    static bool CanVideoContinue()
    {
        return
            !SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode &&
            SingletonMonoBehaviour<GameManager>.Instance.VideoContinueCount <= 0;
    }

    /// <summary>
    /// Returns silently when no video continue is allowed. Otherwise it shows the reward dialog
    /// with the game-over ad. SingleOrDefault yields null when no reward is emitted, and a null
    /// result changes nothing.
    /// </summary>
    void ShowDialog_GameOverCountinue()
    {
        if (!CanVideoContinue())
        {
            return;
        }

        var message = Localization.Get("continue_reward_1");
        var dialog = VideoRewardDialog.Create(message, "video_continue_ok", "video_continue_cancel");

        VideoAdConfig.Ads.LoadGameOver()
            .ShowAsync(dialog, false)
            .SingleOrDefault()
            .TakeUntilDestroy(gameObject)
            .Subscribe(reward =>
            {
                if (reward != null)
                {
                    // A reward restores one life and uses up the video continue before retrying.
                    SingletonMonoBehaviour<GameManager>.Instance.RestoreLives(1);
                    SingletonMonoBehaviour<GameManager>.Instance.VideoContinueCount++;
                    RetryStage();
                }
            });
    }

    /// <summary>
    /// Setting Retry makes the next GameStartPlayCore send retry=1, which skips the stamina cost
    /// and keeps the play log id.
    /// </summary>
    void RetryStage()
    {
        Pause(false);
        SingletonMonoBehaviour<GameManager>.Instance.Retry = true;
        myLoadLevel("Level");
    }

    /// <summary>
    /// Ignored while a fade is running. Otherwise it dispatches a result choice to share, next
    /// stage, retry, quit, video continue or game share.
    /// </summary>
    void GameResultPanelSelected(GRPBIndex index)
    {
        if (!FadeManager.IsFading)
        {
            switch (index)
            {
                case GRPBIndex.MovieShare:
                    OnClickMovieShare();
                    break;

                case GRPBIndex.NextStage:
                    Pause(false);

                    // Removes the goal block and forgets the saved shadow before loading the next
                    // stage. The stage only advances in the listed modes, and only when another
                    // stage exists.
                    Destroy(GameObject.Find("GoalBlock"));
                    SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition = Vector2.zero;

                    switch (GameMaster.GetGameMode())
                    {
                        case GameMode.PlayUser:
                        case GameMode.PlayStory:
                        case GameMode.PlayEvent:
                        case GameMode.WorldTestPlay:
                            {
                                if (WorldManager.HasNextStage())
                                {
                                    WorldManager.StageNext();
                                    myLoadLevel("Level");
                                }
                                break;
                            }
                    }
                    break;

                case GRPBIndex.RetryStage:
                    // With a saved shadow, the retry first offers to buy it. Accepting sets
                    // UsingShadow, and declining still retries.
                    if (SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition != Vector2.zero)
                    {
                        ShadowUsingConformation(
                            () =>
                            {
                                SingletonMonoBehaviour<GameManager>.Instance.UsingShadow = true;
                                RetryStage();
                            },
                            RetryStage);
                    }
                    else
                    {
                        RetryStage();
                    }
                    break;

                case GRPBIndex.GameEnd:
                    {
                        Pause(false);
                        // Clears the saved shadow, so the next play of this world starts without
                        // one.
                        SingletonMonoBehaviour<GameManager>.Instance.ShadowPosition = Vector2.zero;

                        GameManager.GamePlayWaiting(true);
                        GameManager.RemoveStageCache();

                        var gameMode = GameMaster.GetGameMode();
                        switch (gameMode)
                        {
                            case GameMode.PlayStory:
                            case GameMode.PlayEvent:
                                myLoadLevel("Journey");
                                break;
                            case GameMode.PlayUser:
                                myLoadLevel("Select");
                                break;
                        }
                    }
                    break;

                case GRPBIndex.GameCountinue:
                    {
                        Pause(false);
                        ShowDialog_GameOverCountinue();
                    }
                    break;

                case GRPBIndex.Share:
                    Common.ShareGame(null);
                    break;
            }
        }
    }
}
