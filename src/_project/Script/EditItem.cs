/*
 * Turns touch and mouse input in the stage editor into scrolling, placing, erasing and dragging
 * parts on a one-unit grid. Each frame, Update decides what the gesture does. A touch that moves
 * scrolls the view through StageEditLogic. A press held past CHARGETIME either places the selected
 * part in every cell the finger passes, moves the player start, or lifts an existing part so it
 * can be dragged. Releasing the press drops the part, re-places it, or places the selected part.
 * Placement runs DuplexCheck, then CheckItem, then SetParts, which writes MapGenerator's
 * stage_map, bg_map and stage_map_obj, adjusts counts and cost through UseItem, and re-tiles
 * neighbouring cells. The cell in clickMapPoint and the gesture flags carry over between frames,
 * and Update resets them together when the press ends.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// Map arrays are indexed [yMax - y - 1, x - 1] from a world cell (x, y). Rows are flipped and x is
/// 1-based, so with yMax = 20 the cell (5, 3) is element [16, 4].
/// </summary>
public class EditItem : MonoBehaviour
{
    /// <summary>
    /// Seconds a press must be held before continuous placement or dragging begins. Update compares
    /// the accumulated chargeTime against it.
    /// </summary>
    public static float CHARGETIME = 0.2f;
    /// <summary>
    /// Per-frame touch movement (deltaPosition, in pixels) on either axis above which a touch
    /// counts as scrolling rather than a press.
    /// </summary>
    public static float SENSITIVE = 0.36f;

    /// <summary>
    /// Key of the selected palette part. "-1" means nothing is selected, which leaves only
    /// scrolling, picking up existing parts and player-position editing. "0" is handled throughout
    /// as the cleaner (eraser).
    /// </summary>
    public string editPartsKey = "-1";
    public GameObject stage;
    public GameObject mainCamera;
    public Utilities.Nintsuku.VoidDelegate moveMap;
    /// <summary>
    /// Invoked by CheckEnemyEmpty when the enemy total it sums comes to zero. SetParts calls that
    /// check only while this delegate is non-null.
    /// </summary>
    public Utilities.Nintsuku.VoidDelegate EmenyFullSet;
    /// <summary>
    /// Four lines that draw a cross through the last chain-placed cell. SetPartsBorder positions
    /// them and DisablePartsBorder hides them.
    /// </summary>
    public LineRenderer PartsBorderLeft;
    public LineRenderer PartsBorderRight;
    public LineRenderer PartsBorderTop;
    public LineRenderer PartsBorderBottom;
    /// <summary>
    /// Prefab cloned five times per moving block to show its travel path (see
    /// SetRangeIndicatorBlocks).
    /// </summary>
    public GameObject RangeIndicatorBlock;

    /// <summary>
    /// The grid cell last computed by SetMousePoint. Many methods read it rather than taking a
    /// position, so SetMousePoint must run before them in each path.
    /// </summary>
    private MapPoint clickMapPoint = new MapPoint();
    private Vector3 oldVector;
    private MapGenerator mapGenerator;
    private StageEditLogic mStageEditLogic;
    private Parts mParts;
    private Camera came;
    private Vector3 vec;
    /// <summary>
    /// Local scale of the lifted part before it was enlarged by DraggingScale. It is restored just
    /// before the dragged object is destroyed on release.
    /// </summary>
    private Vector3 defaultScale;

    public VideoRewardDialog VideoRewardDialogPrefab;
    VideoRewardDialog videoRewardDialog;

    /// <summary>
    /// Set when a point falls outside the stage or below the bottom screen band while no charged
    /// press is active. While true, SetPartsEvent places nothing, and Update clears it on release.
    /// </summary>
    public bool isFirstTapUIArea = false;

    /// <summary>
    /// True once a press has passed CHARGETIME. The bounds checks then stop setting
    /// isFirstTapUIArea, so dragging across the UI band mid-gesture does not cancel placement.
    /// </summary>
    public bool isPress = false;
    private Vector3 lastMousePosition;
    /// <summary>
    /// Seconds the current press has been held. It is reset to 0 on release and when a part is
    /// selected and a scroll begins.
    /// </summary>
    private float chargeTime = 0f;

    /// <summary>
    /// Existing part under the press point, found on button-down, or null. Once lifted it is
    /// unparented, so IsAnyParts no longer finds it in the containers.
    /// </summary>
    private GameObject draggingObject = null;
    /// <summary>
    /// Screen position where the grabbed part was picked up, or where chain placement started.
    /// SetPartsEvent falls back to it when the drop cell is occupied.
    /// </summary>
    private Vector3 draggingStartPosition;
    public bool isDragging;
    /// <summary>
    /// Makes the vibration fire only once per press.
    /// </summary>
    bool firstCharge = false;
    /// <summary>
    /// True while a held press is placing the selected part cell by cell (chain placement). This
    /// suppresses the video-ad offer in CheckItem and shows the cross border after each placement.
    /// </summary>
    bool isChaignPlace = false;

    /// <summary>
    /// Latches once a touch moves beyond SENSITIVE. Until release it keeps routing input to
    /// scrolling and blocks the held-press actions.
    /// </summary>
    bool isMoving = false;


    void Start()
    {
        // References are cached once here. Update dereferences mStageEditLogic, mapGenerator and
        // came without null checks.
        mapGenerator = stage.GetComponent<MapGenerator>();
        mStageEditLogic = GameObject.Find("Logic").GetComponent<StageEditLogic>();
        came = mainCamera.GetComponent("Camera") as Camera;

        // Runs one frame after Start, adding hidden range indicators to every moving block that is
        // in the stage container at that time.
        Observable.NextFrame().Subscribe(_ => PrepareRangeIndicatorBlocks()).AddTo(this);
    }


    void Update()
    {
        // While the time edit panel is open or a UI frame is being touched, the editor ignores
        // input entirely, including any release. The press flags then stay as they were.
        if (mStageEditLogic.TimeEditPanel.isActive || mStageEditLogic.isTouchUIFrame)
        {
            return;
        }

        // Scrolling applies if a scroll is already in progress, or if nothing is selected and any
        // finger is down. It also applies to a fresh touch moving beyond SENSITIVE before the hold
        // reaches CHARGETIME. The && ordering ensures Input.touches[0] is read only when a touch
        // exists.
        if (isMoving || 
            (editPartsKey == "-1" && GetTouchCount() >= 1) || 
            (GetTouchCount() >= 1 && chargeTime < CHARGETIME && ((Mathf.Abs(Input.touches[0].deltaPosition.x) > SENSITIVE) || Mathf.Abs(Input.touches[0].deltaPosition.y) > SENSITIVE)))
        {
            Vector3 tmpInputVector = Input.mousePosition;
            // The z value is the depth passed to ScreenToWorldPoint, and every screen point in
            // this class uses 2.
            tmpInputVector.z = 2f;

            // クリック場所がゲーム画面内かどうか
            if (!IsClickPointIntoScreen(tmpInputVector)) return;

            // isMoving can be true with no touch this frame, in which case the scroll step is
            // skipped.
            if (GetTouchCount() >= 1)
            {
                // セクション数.
                mStageEditLogic.AddHorizontalValue(-Input.touches[0].deltaPosition.x / 50f);
                // Touch delta is inverted and divided by 50. A 25-pixel swipe to the right gives
                // AddHorizontalValue(-0.5), so the content follows the finger.
                mStageEditLogic.AddVerticalValue(-Input.touches[0].deltaPosition.y / 50f);

                if ((Mathf.Abs(Input.touches[0].deltaPosition.x) > SENSITIVE) || Mathf.Abs(Input.touches[0].deltaPosition.y) > SENSITIVE)
                {
                    // With a part selected, the frame ends here and the hold timer restarts, so a
                    // swipe never becomes a placement. With nothing selected, execution continues
                    // into the press handling below.
                    if (editPartsKey != "-1")
                    {
                        chargeTime = 0;
                        isMoving = true;
                        return;
                    }
                    isMoving = true;
                }
            }
        }

        // Press handling needs exactly one touch. The Fire1 button states below are read from
        // Input's mouse emulation of that touch.
        if (GetTouchCount() == 1 && !DialogManager.IsDialogShown() && !FadeManager.IsFading) //押した時
        {
            if (Input.GetButtonDown("Fire1"))
            {
                Vector3 tmpInputVector = Input.mousePosition;
                tmpInputVector.z = 2f;

                //ドメモリの位置にオブジェクトを生成
                SetMousePoint(tmpInputVector);

                // Palette part for the current selection. It is null when the key has no cached
                // part, such as "-1".
                var tiledParts =  PartsManager.FindPartsFromCache(editPartsKey);

                // With nothing selected, or in player-position mode, a part can be picked from
                // either layer, stage first. Otherwise the layer matches the selected part's
                // category. Category "4" is the background layer, and the cleaner ("0") picks
                // nothing up.
                if (editPartsKey == "-1" || mStageEditLogic.SelectedStateEditPlayerPos == SelectState.Selected)
                {
                    draggingObject = IsAnyParts(mapGenerator.stageContainerParent, clickMapPoint);

                    if (draggingObject == null)
                    {
                        draggingObject = IsAnyParts(mapGenerator.bgContainerParent, clickMapPoint);
                    }

                    if (draggingObject != null)
                    {
                        draggingStartPosition = tmpInputVector;
                    }
                    
                }
                else if ((tiledParts != null && tiledParts.category.Equals("4") && editPartsKey != "0"))
                {
                    draggingObject = IsAnyParts(mapGenerator.bgContainerParent, clickMapPoint);

                    if (draggingObject != null)
                    {
                        draggingStartPosition = tmpInputVector;
                    }
                    
                }
                else if (editPartsKey != "0")
                {
                    draggingObject = IsAnyParts(mapGenerator.stageContainerParent, clickMapPoint);

                    if(draggingObject != null)
                    {
                        draggingStartPosition = tmpInputVector;
                    }
                }
                // The player object is never lifted as a part.
                if (draggingObject != null && draggingObject.name == "Player")
                {
                    draggingObject = null;
                }
            }
            else if (Input.GetButton("Fire1"))	//押してる間
            {
                // Time.deltaTime is added every frame the button stays down, so at 60 fps the 0.2
                // s threshold passes on about the 13th frame.
                chargeTime += Time.deltaTime;

                // キーを押した時間が「CHARGETIME」を超えたら設置開始。
                if (chargeTime > CHARGETIME && !isMoving)
                {
                    if (!firstCharge)
                    {
                        // Vibration marks the start of a charged action only when a part is
                        // selected.
                        if(editPartsKey != "-1")
                            PlayVivration();
                        firstCharge = true;
                    }

                    // Nothing was under the press, so chain placement begins. SetPartsEvent then
                    // runs every frame, placing the selected part in each new cell under the
                    // finger. DuplexCheck and the occupancy checks skip cells already filled.
                    if (draggingObject == null)
                    {
                        isChaignPlace = true;
                        Vector3 tmpInputVector = Input.mousePosition;
                        tmpInputVector.z = 2f;
                        draggingStartPosition = tmpInputVector;
                        //ドメモリの位置にオブジェクトを生成
                        SetPartsEvent(editPartsKey);
                    }
                    else if (mStageEditLogic.SelectedStateEditPlayerPos == SelectState.Selected)
                    {
                        SetPartsEvent(null);
                    }
                    else if (draggingObject != null && isChaignPlace)
                    {
                        SetPartsEvent(null);
                    }
                    else if (!isDragging && !isChaignPlace && draggingObject != null)
                    {
                        DisablePartsBorder();
                        mStageEditLogic.SetActiveLeftRightUI(false);
                        var currentParts = PartsManager.FindPartsFromCache(draggingObject.name);
                        UseItem(currentParts, clickMapPoint, false);
                        // Unparenting before the scale read makes defaultScale the object's
                        // world-space scale.
                        draggingObject.SetParent(null);
                        defaultScale = draggingObject.transform.localScale;
                        //スローテスト
                        Vector3 vec = draggingObject.transform.localScale * mStageEditLogic.DraggingScale;
                        draggingObject.transform.localScale = vec;
                        draggingObject.SetParent(null);
                        // A marker arrow is added as a child 1.6 units below the lifted part's
                        // centre.
                        var arrow = (GameObject)Instantiate(mStageEditLogic.arrow, draggingObject.transform);
                        Vector3 pos = Vector3.zero;
                        pos.y -= 1.6f;
                        arrow.transform.localPosition = pos;

                        isDragging = true;
                        var parts = PartsManager.FindPartsFromCache(draggingObject.name);
                        // The key is taken from the object's name, which SetParts and ChangeParts
                        // set to the part key.
                        if(parts.category.Equals("4"))
                        {
                            mapGenerator.bg_map[mapGenerator.yMax - clickMapPoint.y - 1, clickMapPoint.x - 1] = "0";
                        }
                        else
                        {
                            mapGenerator.stage_map[mapGenerator.yMax - clickMapPoint.y - 1, clickMapPoint.x - 1] = "0";
                        }
                        
                        
                        // The palette selection for the lifted part's category runs as a coroutine
                        // across the next frames (see waitSelect).
                        StopCoroutine("waitSelect");
                        StartCoroutine(waitSelect(currentParts));
                        CheckAutoTile(clickMapPoint.x, clickMapPoint.y);
                    }
                    else if (isDragging)
                    {
                        Vector3 tmpInputVector = Input.mousePosition;
                        tmpInputVector.z = 2f;
                        vec = came.ScreenToWorldPoint(tmpInputVector);
                        // The dragged part is drawn 3.4 world units above the touch point so the
                        // finger does not hide it.
                        vec.y += 3.4f;
                        if (draggingObject != null)
                        {
                            draggingObject.transform.position = vec;
                        }
                    }


                    isPress = true;
                    // Returning here skips the release branch for this frame.
                    return;
                }
            }
            else if (Input.GetButtonUp("Fire1"))	//離した時
            {
                string removedPartsKey = null;
                // The dragged object is always destroyed on release. Its key is kept so it can be
                // re-created at the drop point.
                if (draggingObject != null && isDragging)
                {
                    draggingObject.transform.localScale = defaultScale;
                    removedPartsKey = draggingObject.name;
                    Destroy(draggingObject);
                }
                isDragging = false;
                draggingObject = null;

                // ゴミ箱刺さってたら戻してSet処理を行わない
                if (mStageEditLogic.trash.IsHover)
                {
                    mStageEditLogic.trash.IsHover = false;
                }
                else
                {
                    // After a drag, this re-places the lifted part. For a short tap
                    // (removedPartsKey null) it places the selected part at the tap cell, so
                    // placement also happens on release without any hold.
                    SetPartsEvent(removedPartsKey);
                }

                
                // All per-gesture state is reset here so the next press starts from scratch.
                chargeTime = 0;
                isPress = false;
                isFirstTapUIArea = false;
                firstCharge = false;
                isChaignPlace = false;
                isMoving = false;
                mStageEditLogic.SetActiveLeftRightUI(true);
                DisablePartsBorder();
            }
        }
    }

    /// <summary>
    /// Adds a hidden range indicator to each existing stage part, which SetRangeIndicatorBlocks
    /// does only for objects that have a MoveBlock.
    /// </summary>
    void PrepareRangeIndicatorBlocks()
    {
        foreach (Transform stageParts in mapGenerator.stageContainerParent.transform)
        {
            SetRangeIndicatorBlocks(stageParts.gameObject, true);
        }
    }

    /// <summary>
    /// Finds indicators by tag and toggles their first child, which is the HelperContainer created
    /// in SetRangeIndicatorBlocks.
    /// </summary>
    public void ShowRangeIndicator()
    {
        var indicators = GameObject.FindGameObjectsWithTag("RangeIndicator");

        foreach (var indicator in indicators)
        {
            indicator.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void HideRangeIndicator()
    {
        var indicators = GameObject.FindGameObjectsWithTag("RangeIndicator");

        foreach (var indicator in indicators)
        {
            indicator.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each case opens the palette tab for the lifted part's category and waits a frame. It then
    /// selects the palette entry named after the part key via ClickParts.SetItem. A UICenterOnChild
    /// is kept for one frame to scroll that entry into view, then removed.
    /// </summary>
    System.Collections.IEnumerator waitSelect(Parts mParts)
    {
        switch (mParts.category)
        {
            case "1":    // Block
                mStageEditLogic.clickBlockButton();
                yield return null;

                // The drag may have ended during the wait, in which case no selection is made.
                if (draggingObject == null)
                {
                    yield break;
                }
                GameObject.Find("grid_block").transform.Find(draggingObject.name).GetComponent<ClickParts>().SetItem();
                UICenterOnChild gChild = GameObject.Find("grid_block").transform.Find(draggingObject.name).gameObject.AddComponent<UICenterOnChild>();
                yield return null;
                DestroyImmediate(gChild);
                break;

            case "2":    // Enemy
                mStageEditLogic.clickEnemyButton();
                yield return null;

                if (draggingObject == null)
                {
                    yield break;
                }
                // The grid object name "gird_enemy" is looked up exactly as written here.
                GameObject.Find("gird_enemy").transform.Find(draggingObject.name).GetComponent<ClickParts>().SetItem();
                gChild = GameObject.Find("gird_enemy").transform.Find(draggingObject.name).gameObject.AddComponent<UICenterOnChild>();
                yield return null;
                DestroyImmediate(gChild);
                break;

            case "3":    // gimmick
                mStageEditLogic.clickGimmickButton();
                yield return null;

                if (draggingObject == null)
                {
                    yield break;
                }
                GameObject.Find("grid_gimmick").transform.Find(draggingObject.name).GetComponent<ClickParts>().SetItem();
                gChild = GameObject.Find("grid_gimmick").transform.Find(draggingObject.name).gameObject.AddComponent<UICenterOnChild>();
                yield return null;
                DestroyImmediate(gChild);
                break;

            case "4":    // background
                mStageEditLogic.clickSealButton();
                yield return null;

                if (draggingObject == null)
                {
                    yield break;
                }
                GameObject.Find("grid_seal").transform.Find(draggingObject.name).GetComponent<ClickParts>().SetItem();
                gChild = GameObject.Find("grid_seal").transform.Find(draggingObject.name).gameObject.AddComponent<UICenterOnChild>();
                yield return null;
                DestroyImmediate(gChild);
                // Categories other than "1" to "4" fall through and select nothing.
                break;
        }
    }

    void PlayVivration()
    {
        // The helper is initialised and released around each call, and only on devices that report
        // vibration support.
        if (SystemInfo.supportsVibration)
        {
            HandheldUtil.Initialize();
            HandheldUtil.Vibrate(100);
            HandheldUtil.Destruct();
        }
    }

    /// <summary>
    /// Works out the final cell and part key for a placement and hands them to SetParts. A null
    /// argument means place the selected part. A key argument re-places a dragged part, and if the
    /// drop cell is occupied in the selected part's layer, the drag's start position is used
    /// instead.
    /// </summary>
    private void SetPartsEvent (string setParts = null) {
        // With nothing selected, only player-position mode can place.
        if (editPartsKey == "-1" && mStageEditLogic.SelectedStateEditPlayerPos != SelectState.Selected)
            return;

        var tmpInputVector = Input.mousePosition;
        tmpInputVector.z = 2f;

        SetMousePoint(tmpInputVector);

        if (setParts == null)
        {
            setParts = editPartsKey;
        }
        else
        {
            // The layer checked is chosen from the selected palette part's category, not from the
            // dragged part's.
            var tiledParts = PartsManager.FindPartsFromCache(editPartsKey);

            GameObject startObj;
            if (tiledParts.category.Equals("4"))
            {
                startObj = IsAnyParts(mapGenerator.bgContainerParent, clickMapPoint);
            }
            else
            {
                startObj = IsAnyParts(mapGenerator.stageContainerParent, clickMapPoint);
            }

            if (startObj != null)
            {
                // The drop cell is occupied, so the part returns to the cell where the drag began.
                tmpInputVector = draggingStartPosition;
            }
        }

        tmpInputVector.z = 2f;

        // clickMapPoint is recomputed because the screen point may have changed to
        // draggingStartPosition.
        SetMousePoint(tmpInputVector);

        Parts mParts = PartsManager.FindPartsFromCache(setParts);

        // A gesture that began over the bottom UI band or outside the stage never places anything.
        if (isFirstTapUIArea == false) SetParts(tmpInputVector, mParts, setParts);
    }

    private void SetMousePoint(Vector3 screenPoint)
    {
        vec = came.ScreenToWorldPoint(screenPoint);
        // World coordinates are rounded to the nearest cell, so world (3.4, 5.6) becomes cell (3,
        // 6).
        clickMapPoint.SetPoint(Mathf.RoundToInt(vec.x), Mathf.RoundToInt(vec.y));
    }

    private int GetTouchCount()
    {
        return Input.touches.Length;
    }

    /// <summary>
    /// 同種のパーツの設置を許可しないかの判定。重複ならfalseを返す。
    /// </summary>
    /// <param name="part"></param>
    /// <param name="mapPoint"></param>
    /// <returns></returns>
    private bool DuplexCheck(Parts part, MapPoint mapPoint)
    {
        // Returns true when placing is allowed and false to skip. A null part is always skipped.
        if (part == null)
        {
            return false;
        }

        // The cleaner is skipped while the eraser button itself is being pressed, or when both
        // layers at the cell already hold "0" and there is nothing to erase.
        if (part.key == "0")
        {
            if (mStageEditLogic.isClickingEraser)
            {
                return false;
            }
            else if(mapGenerator.stage_map[mapGenerator.yMax - mapPoint.y - 1, mapPoint.x - 1] == part.key 
                && mapGenerator.bg_map[mapGenerator.yMax - mapPoint.y - 1, mapPoint.x - 1] == part.key)
            {
                return false;
            }
        }
        else if (part.category == "4")
        {
            // A background part is skipped if the same key is already in bg_map at that cell. All
            // other parts check stage_map.
            if (mapGenerator.bg_map[mapGenerator.yMax - mapPoint.y - 1, mapPoint.x - 1] == part.key)
            {
                return false;
            }
        }
        else
        {
            if (mapGenerator.stage_map[mapGenerator.yMax - mapPoint.y - 1, mapPoint.x - 1] == part.key)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// ボックスとコインの配置制限をチェックし、問題なければ配置
    /// </summary>
    /// <param name="part"></param>
    /// <param name="mapPoint"></param>
    /// <returns></returns>
    private bool CheckItem(Parts part, MapPoint mapPoint)
    {
        // Any exception, including a null part or a missing item master, makes the placement fail
        // quietly.
        try
        {
            // クリーナーの場合は、最大設置設定を見ずtrue
            if (part.key == "0")
            { 
                return true;
            }

            // Category "1" parts are only capped for key "2" (coin boxes) and key "8" (coins),
            // each against its configured maximum. Other category "1" parts are unlimited.
            if (part.category == "1")
            {
                //ボックスの数チェック.
                if (part.key == "2")
                {
                    if (mStageEditLogic.GetCoinBoxCount() >= Utilities.Nintsuku.Config.StageCoinBoxMaxCount)
                    {
                        return false;
                    }
                    return true;
                }

                //コインの数チェック.
                if (part.key == "8")
                {
                    if (mStageEditLogic.GetCoinCount() >= Utilities.Nintsuku.Config.StageCoinMaxCount)
                    {
                        return false;
                    }
                    return true;
                }

                return true;
            }

            var partKey = part.key;

            // 最大配置数チェック
            int extraItemCount = PartsManager.CountStageUsedParts(partKey, mapGenerator, false);
            extraItemCount += StageEditExtraItemManager.Current.GetExtraItems(partKey);

            // 配置可能数が残っている場合、敵の設置上限のみ確認して配置OK
            if (extraItemCount > 0)
            {
                // Even with stock left, enemies are refused, and a dialog shown, once the
                // installed-enemy cap is reached.
                if (part.category == "2" && mStageEditLogic.GetInstalledEnemyCount() >= Utilities.Nintsuku.Config.StageEnemyMaxCount)
                {
                    mStageEditLogic.ShowOverInstalledEnemyDialog();
                    return false;
                }
                return true;
            }

            // 最大配置数オーバー
            var overParts = PartsManager.ItemMasterByPartsKey(partKey);
            var extraCount = overParts.PartExtraCount;

            // With no stock left, a rewarded video is offered if the item master allows extras and
            // the extra-item manager accepts more. The offer is not made during chain placement.
            // Placement returns false either way, and the subscription only adds stock and
            // reselects the palette item, so the user must place again.
            if (extraCount >= 1 && StageEditExtraItemManager.Current.CanAddExtraItems(partKey))
            {
                if (!isChaignPlace)
                {
                    var dialogMessage = Localization.Get("ad_004");
                    videoRewardDialog = Instantiate(VideoRewardDialogPrefab);
                    videoRewardDialog.SetBody(dialogMessage);
                    videoRewardDialog.SetEventNames("video_extraitem_ok", "video_extraitem_cancel");
                    VideoAd.ShowAsync(VideoAdConfig.Ads.LoadExtraItem(), videoRewardDialog, false)
                        .SingleOrDefault()
                        .Subscribe(reward => {
                            if (reward != null)
                            {
                                StageEditExtraItemManager.Current.AddExtraItems(partKey, extraCount, false);

                                // First throws if no ClickParts with this key exists. That would
                                // happen inside the subscription callback, outside this method's
                                // catch.
                                var obj = FindObjectsOfType<ClickParts>().First(x => x.partsKey == part.key);
                                mStageEditLogic.SetPartsItem(obj.gameObject, part);

                                var successDialogMsg = Localization.Get("ad_005");
                                DefaultDialog.ShowDialogAsync(successDialogMsg, string.Empty, DialogButtons.OK).Subscribe();
                            }
                        });
                }
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Adds up CountStageUsedParts over every category "2" part in the player's list. For example,
    /// totals of 0 and 0 from two enemy types give 0, which invokes EmenyFullSet.
    /// </summary>
    private void CheckEnemyEmpty()
    {
        var Count = 0;
        var editList = PartsManager.GetMyPartsList();
        foreach (var item in editList)
        {
            var mParts = PartsManager.FindPartsFromCache(item.partsKey);

            if (mParts.category == "2")
            {
                Count += PartsManager.CountStageUsedParts(mParts.key, mapGenerator, false);
            }
        }

        if (Count == 0)
        {
            EmenyFullSet();
        }
    }

    /// <summary>
    /// Adjusts editor counters for one part. use = true counts a placement and use = false counts a
    /// removal. isChangeCost = false leaves cost unchanged on removal, while placements always add
    /// cost. It returns false only if an exception was caught.
    /// </summary>
    private bool UseItem(Parts part, MapPoint mapPoint, bool use, bool isChangeCost = true)
    {
        try
        {
            // ボックスとコインは個数に関係なく配置できる
            if (part.category == "1")
            {
                if (part.key == "2")
                {
                    if (use)
                    {
                        mStageEditLogic.UpdateCoinBox(1);
                        mStageEditLogic.UpdateCost(part.cost);
                    }
                    else
                    {
                        mStageEditLogic.UpdateCoinBox(-1);
                        if (isChangeCost)
                        {
                            mStageEditLogic.UpdateCost(-1 * part.cost);
                        }
                    }
                    mStageEditLogic.SetPartCount(part);
                }
                else if (part.key == "8")
                {
                    if (use)
                    {
                        mStageEditLogic.UpdateCoin(1);
                        mStageEditLogic.UpdateCost(part.cost);
                    }
                    else
                    {
                        mStageEditLogic.UpdateCoin(-1);
                        if (isChangeCost)
                        {
                            mStageEditLogic.UpdateCost(-1 * part.cost);
                        }
                    }
                    mStageEditLogic.SetPartCount(part);
                }

                return true;
            }

            // 敵の場合
            if (part.category == "2")
            {
                if (use)
                {
                    mStageEditLogic.UpdateInstalledEnemy(1);
                }
                else
                {
                    mStageEditLogic.UpdateInstalledEnemy(-1);
                }
            }

            if (use)
            {
                mStageEditLogic.UpdateCost(part.cost);
            }
            else if (isChangeCost)
            {
                mStageEditLogic.UpdateCost(-1 * part.cost);
            }

            mStageEditLogic.UpdateSelectingItemCount();
            mStageEditLogic.SetPartCount(part);

            // Refreshing the count display is deferred one frame via CoroutineCommon.
            CoroutineCommon.CallWaitForOneFrame(() => mStageEditLogic.SetItemCountObject());
            
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The placeable area is x from 1 to xMax - 10 and y from 0 to yMax - 2. For xMax = 60 and yMax
    /// = 20, that is x 1..50 and y 0..18.
    /// </summary>
    private bool IsClickPointIntoStage(MapPoint mapPoint) {
        //ステージ範囲内か.
        if (mapPoint.x > 0 && mapPoint.x < mapGenerator.xMax - 9 &&
            mapPoint.y >= 0 && mapPoint.y < mapGenerator.yMax - 1) {
            return true;
        }
        else {
            //設置した時、UIに被っていたらプレイヤーの位置設置できないように
            if (!isPress) {
                isFirstTapUIArea = true;
            }
            return false;
        }
    }

    // 2016/06/25 UIの範囲がずれていたらプレイヤーの位置設置できないように暫定処理
    private bool IsClickPointIntoScreen(Vector3 screenPoint) {
        //画面範囲内か.
        if (screenPoint.y > Mathf.RoundToInt(Screen.height * 0.16875f)) {
            return true;
        }
        else {
            //設置した時、UIに被っていたらプレイヤーの位置設置できないように
            if (!isPress) {
                isFirstTapUIArea = true;
            }
            return false;
        }
    }

    /// <summary>
    /// パーツの設置処理。
    /// </summary>
    /// <param name="screenPoint"></param>
    /// <param name="mParts"></param>
    /// <param name="setParts"></param>
    private void SetParts(Vector3 screenPoint, Parts mParts, string setParts)
    {

        // Placement is blocked while StageEditLogic reports a dialog showing.
        if (mStageEditLogic.DialogShow)
            return;

        // クリック座標がステージ範囲内で、画面範囲内で、メインのパーツ設置部分(GameObject:1.Scroll View)ならステージ設置処理
        if (IsClickPointIntoStage(clickMapPoint) &&
            IsClickPointIntoScreen(screenPoint) && !mStageEditLogic.isTouchUIFrame)
        {
            if (mStageEditLogic.SelectedStateEditPlayerPos == SelectState.Selected)
            {
                // The player marker sits PlayerDefaultPositionYPlus above the cell at z = -1,
                // while GameManager stores the bare cell as the start position.
                GameObject.Find("StagePlayerPos").transform.position = new Vector3(clickMapPoint.x, clickMapPoint.y + Utilities.Nintsuku.Config.PlayerDefaultPositionYPlus, -1f);
                GameManager.Instance.editStartPos = new Vector3(clickMapPoint.x, (float)clickMapPoint.y, 0);
            }
            else
            {
                // 同じパーツならばスルー. AddやUpdateのため処理うけとっておく.
                if (!DuplexCheck(mParts, clickMapPoint))
                    return;
                if (!CheckItem(mParts, clickMapPoint))
                    return;

                //クリーナー以外なら.
                if (setParts != "0")
                {

                    // Each layer holds at most one part per cell, so an occupied target layer ends
                    // placement here.
                    if (mParts.category.Equals("4") && IsAnyParts(mapGenerator.bgContainerParent, clickMapPoint) != null)
                    {
                        return;
                    }
                    if (!mParts.category.Equals("4") && IsAnyParts(mapGenerator.stageContainerParent, clickMapPoint) != null)
                    {
                        return;
                    }

                    //オートタイルに判定があるものは、自分に合ったCHIP画像を設置
                    GameObject autoTile = mapGenerator.AutoTile(mParts.prefab, setParts, clickMapPoint.x - 1, mapGenerator.yMax - clickMapPoint.y - 1);
                    GameObject clone = (GameObject)Instantiate
                        (autoTile, new Vector3(clickMapPoint.x, clickMapPoint.y, autoTile.transform.position.z), Quaternion.identity);
                    // Naming the clone with the part key is what lets IsAnyParts callers,
                    // DelStageParts and the drag code find its Parts via FindPartsFromCache.
                    clone.name = mParts.key;

                    if (mParts.category.Equals("4"))
                    {
                        DelStageParts(mParts, mapGenerator.bgContainerParent, clickMapPoint);
                        mapGenerator.bg_map[mapGenerator.yMax - clickMapPoint.y - 1, clickMapPoint.x - 1] = setParts;
                    }
                    else
                    {
                        DelStageParts(mParts, mapGenerator.stageContainerParent, clickMapPoint);
                        mapGenerator.stage_map[mapGenerator.yMax - clickMapPoint.y - 1, clickMapPoint.x - 1] = setParts;
                        // Only the stage layer records the object in stage_map_obj, which
                        // CheckAutoTile reads for neighbours.
                        mapGenerator.stage_map_obj[mapGenerator.yMax - clickMapPoint.y - 1, clickMapPoint.x - 1] = clone;
                    }
                    
                    

                    //親の指定.
                    if (clone)
                    {
                        if (mParts.category.Equals("4"))
                        {
                            // Parenting into the container is required because IsAnyParts searches
                            // only the container's direct children.
                            clone.transform.parent = mapGenerator.bgContainerParent.transform;
                        }
                        else
                        {
                            clone.transform.parent = mapGenerator.stageContainerParent.transform;
                        }

                        //使用したアイテムの対応アイテムカウントを追加
                        UseItem(mParts, clickMapPoint, true);
                        if (setParts == "9")
                        {
                            clone.transform.localScale = Vector3.one;
                        }

                        //レイヤーの設定
                        clone.layer = 16;

                        // Blocks placed from the gimmick window get visible range indicators right
                        // away, unlike the hidden ones added at startup.
                        if (mStageEditLogic.SelectedWindow == StageEditLogic.PartsWindow.Gimmick)
                        {
                            SetRangeIndicatorBlocks(clone);
                        }
                    }

                    if (isChaignPlace)
                    {
                        // During chain placement the cross border follows the last placed cell.
                        // The z of -9 is overridden because SetPartsBorder builds its line points
                        // from x and y only.
                        SetPartsBorder(new Vector3(clickMapPoint.x, clickMapPoint.y, -9f));
                    }
                    else
                    {
                        DisablePartsBorder();
                    }

                    // Neighbours of the changed cell are re-tiled so their variants match the new
                    // layout.
                    CheckAutoTile(clickMapPoint.x, clickMapPoint.y);
                    if (EmenyFullSet != null)
                    {
                        CheckEnemyEmpty();
                    }

                    SoundManager.PlaySE("PlaceItem");

                }
                else    //クリーナーなら
                {
                    //ステージの中削除.
                    bool isDel = DelStageParts(mParts, mapGenerator.stageContainerParent, clickMapPoint);
                    if (isDel)
                    {
                        mapGenerator.stage_map[mapGenerator.yMax - clickMapPoint.y - 1, clickMapPoint.x - 1] = "0";
                    }
                    else {
                        //背景の中削除.
                        DelStageParts(mParts, mapGenerator.bgContainerParent, clickMapPoint);
                        mapGenerator.bg_map[mapGenerator.yMax - clickMapPoint.y - 1, clickMapPoint.x - 1] = "0";
                    }
                    // The border is sent to (-100, -100) rather than hidden. SetPartsBorder also
                    // re-enables the lines.
                    SetPartsBorder(new Vector3(-100f, -100f, -9f));
                    CheckAutoTile(clickMapPoint.x, clickMapPoint.y);

                    mStageEditLogic.SetPartCount(mParts);

                    SoundManager.PlaySE("DeleteItem");
                }
            }
        }
    }

    /// <summary>
    /// Only objects with a MoveBlock get an indicator. The chain built is clone &gt;
    /// "RangeIndicator" (tagged, so Show/HideRangeIndicator can find it) &gt; "HelperContainer"
    /// &gt; path blocks. With hide = true the container starts inactive.
    /// </summary>
    void SetRangeIndicatorBlocks(GameObject clone, bool hide = false)
    {
        var moveBlock = clone.GetComponent<MoveBlock>();

        if (moveBlock != null)
        {
            var indicator = new GameObject("RangeIndicator");
            indicator.SetParent(clone);
            indicator.transform.localPosition = Vector3.zero;
            indicator.transform.localScale = Vector3.one;
            indicator.tag = "RangeIndicator";

            var helperContainer = new GameObject("HelperContainer");
            helperContainer.SetParent(indicator);
            helperContainer.transform.localPosition = Vector3.zero;
            helperContainer.transform.localScale = Vector3.one;

            if (hide)
            {
                helperContainer.SetActive(false);
            }

            var offset = 1.6f;
            var direction = new Vector2(0, 0);

            // Steps are 1.6 local units in the block's direction of travel. Any type other than
            // the three named, such as right-to-left, steps in negative x.
            switch (moveBlock.type)
            {
                case MoveBlock.Type.BottomToTop:
                    direction.y += offset;
                    break;
                case MoveBlock.Type.TopToBottom:
                    direction.y -= offset;
                    break;
                case MoveBlock.Type.LeftToRight:
                    direction.x += offset;
                    break;
                default:
                    direction.x -= offset;
                    break;
            }

            // Five blocks are placed at multiples 1 to 5 of the step. For BottomToTop they sit at
            // local y 1.6, 3.2, 4.8, 6.4 and 8.0.
            for (int i = 1; i < 6; i++)
            {
                var obj = Instantiate(RangeIndicatorBlock, helperContainer.transform);
                var position = obj.transform.localPosition;
                position = direction * i;
                obj.transform.localPosition = position;
            }
        }
    }

    //Autoタイルのをチェクし、必要な箇所を修正する
    void CheckAutoTile(int x, int y)
    {
        // With auto-tiling on, each of the four neighbours that ExistParts confirms and whose
        // stage_map entry is not "0" gets its variant recomputed by AutoTile and swapped by
        // ChangeParts, without returning cost. With y = 5 and yMax = 20, the first block reads row
        // 15, which is world y 4, and passes y - 1.
        if (GameMaster.Instance.useAutoTile)
        {
            //上にチェック.
            if (mapGenerator.ExistParts(x - 1, mapGenerator.yMax - y - 1 + 1) && mapGenerator.stage_map[mapGenerator.yMax - y - 1 + 1, x - 1] != "0")
            {
                GameObject old_obj = mapGenerator.stage_map_obj[mapGenerator.yMax - y - 1 + 1, x - 1];
                GameObject new_obj = mapGenerator.AutoTile(old_obj, mapGenerator.stage_map[mapGenerator.yMax - y - 1 + 1, x - 1], x - 1, mapGenerator.yMax - y - 1 + 1);
                ChangeParts(old_obj, new_obj, x, y - 1, false);
            }
            //下にチェック.
            if (mapGenerator.ExistParts(x - 1 , mapGenerator.yMax - y - 1 - 1) && mapGenerator.stage_map[mapGenerator.yMax - y - 1 - 1, x - 1] != "0")
            {
                GameObject old_obj = mapGenerator.stage_map_obj[mapGenerator.yMax - y - 1 - 1, x - 1];
                GameObject new_obj = mapGenerator.AutoTile(old_obj, mapGenerator.stage_map[mapGenerator.yMax - y - 1 - 1, x - 1], x - 1, mapGenerator.yMax - y - 1 - 1);
                ChangeParts(old_obj, new_obj, x, y + 1, false);
            }
            //左にチェック.
            if (mapGenerator.ExistParts(x - 1 - 1, mapGenerator.yMax - y - 1) && mapGenerator.stage_map[mapGenerator.yMax - y - 1, x - 1 - 1] != "0")
            {
                GameObject old_obj = mapGenerator.stage_map_obj[mapGenerator.yMax - y - 1, x - 1 - 1];
                GameObject new_obj = mapGenerator.AutoTile(old_obj, mapGenerator.stage_map[mapGenerator.yMax - y - 1, x - 1 - 1], x - 1 - 1, mapGenerator.yMax - y - 1);
                ChangeParts(old_obj, new_obj, x - 1, y, false);
            }
            //右にチェック.
            if (mapGenerator.ExistParts(x - 1 + 1, mapGenerator.yMax - y - 1) && mapGenerator.stage_map[mapGenerator.yMax - y - 1, x - 1 + 1] != "0")
            {
                GameObject old_obj = mapGenerator.stage_map_obj[mapGenerator.yMax - y - 1, x - 1 + 1];
                GameObject new_obj = mapGenerator.AutoTile(old_obj, mapGenerator.stage_map[mapGenerator.yMax - y - 1, x - 1 + 1], x - 1 + 1, mapGenerator.yMax - y - 1);
                ChangeParts(old_obj, new_obj, x + 1, y, false);
            }
        }
    }

    /// <summary>
    /// パーツ画像の変更処理.
    /// </summary>
    /// <param name="old_obj"></param>
    /// <param name="new_obj"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    void ChangeParts(GameObject old_obj, GameObject new_obj, int x, int y, bool isChangeCost = true)
    {
        // Swaps the object at world cell (x, y) for a new variant. It does nothing if both objects
        // are null, if new_obj is null, or if the variant is unchanged.
        if (old_obj == null && new_obj == null)
            return;

        //3種類存在する配置物でなければ.
        if (old_obj != new_obj && new_obj != null)
        {
            MapPoint temp;
            temp = new MapPoint();
            temp.SetPoint(x, y);

            // The key is read from stage_map, so the swap keeps the cell's key and only replaces
            // its visual object.
            Parts parts = PartsManager.FindPartsFromCache(mapGenerator.stage_map[mapGenerator.yMax - y - 1, x - 1]);
            // The existing object is removed through DelStageParts, which also runs UseItem for a
            // removal with the given isChangeCost.
            DelStageParts(parts, mapGenerator.stageContainerParent, temp, isChangeCost);

            GameObject clone = (GameObject)Instantiate
                (new_obj, 
                new Vector3(x, y, new_obj.transform.position.z), 
                Quaternion.identity);
            clone.name = mapGenerator.stage_map[mapGenerator.yMax - y - 1, x - 1];

            clone.transform.parent = mapGenerator.stageContainerParent.transform;
            // The new clone is parented and recorded in stage_map_obj, so later auto-tile passes
            // and IsAnyParts find it.
            mapGenerator.stage_map_obj[mapGenerator.yMax - y - 1, x - 1] = clone;
        }
    }

    /// <summary>
    /// Each line starts half a cell from the centre of pos and runs out about 1000 units. This
    /// draws a cross along the cell's row and column with the cell itself left clear.
    /// </summary>
    void SetPartsBorder (Vector3 pos)
    {
        PartsBorderLeft.gameObject.SetActive(true);
        PartsBorderRight.gameObject.SetActive(true);
        PartsBorderTop.gameObject.SetActive(true);
        PartsBorderBottom.gameObject.SetActive(true);

        PartsBorderLeft.SetPosition(0, new Vector3(pos.x - 0.5f, pos.y));
        PartsBorderLeft.SetPosition(1, new Vector3(-1000f, pos.y));
        PartsBorderRight.SetPosition(0, new Vector3(pos.x + 0.5f, pos.y));
        PartsBorderRight.SetPosition(1, new Vector3(1000f, pos.y));
        PartsBorderTop.SetPosition(0, new Vector3(pos.x, pos.y + 0.5f));
        PartsBorderTop.SetPosition(1, new Vector3(pos.x, 1000f));
        PartsBorderBottom.SetPosition(0, new Vector3(pos.x, pos.y - 0.5f));
        PartsBorderBottom.SetPosition(1, new Vector3(pos.x, -1000.5f));
    }
    /// <summary>
    /// Hides the four border lines. They stay hidden until SetPartsBorder is called again.
    /// </summary>
    public void DisablePartsBorder()
    {
        PartsBorderLeft.gameObject.SetActive(false);
        PartsBorderRight.gameObject.SetActive(false);
        PartsBorderTop.gameObject.SetActive(false);
        PartsBorderBottom.gameObject.SetActive(false);
    }

    /// <summary>
    /// parentの中から指定の位置にあるパーツの削除.
    /// </summary>
    /// <param name="mParts"></param>
    /// <param name="parent"></param>
    /// <param name="mapPoint"></param>
    /// <returns></returns>
    private bool DelStageParts(Parts mParts, GameObject parent, MapPoint mapPoint, bool isChangeCost = true)
    {
        GameObject delObj = IsAnyParts(parent, mapPoint);
        if (delObj != null)
        {
            // 削除したオブジェクトをUseItemで使用済みアイテムから削除
            var delParts = PartsManager.FindPartsFromCache(delObj.name);
            UseItem(delParts, mapPoint, false, isChangeCost);
            DestroyObject(delObj);
            return true;
        }

        return false;
    }

    /// <summary>
    /// InかOutか判定.
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    private GameObject IsAnyParts(GameObject parent, MapPoint mapPoint)
    {
        foreach (Transform child in parent.transform)
        {
            GameObject obj = child.gameObject;
            int x = Mathf.RoundToInt(obj.transform.position.x);
            int y = Mathf.RoundToInt(obj.transform.position.y);


            if (mapPoint.Equals(x, y))
            {
                return obj;
            }
        }
        return null;
    }
}
