/*
 * Drives one button in the stage editor's parts palette. A tap runs SetItem, which acts by
 * partsKey: "0" toggles the eraser, "-1" toggles scroll mode, and any other key selects that part
 * for placement. Each mode clears the others on the shared StageEditLogic and EditItem. Holding
 * the button for over a second on a part outside categories "1" and "5" calls longPressDelegate
 * with the key and suppresses the tap that follows, until OnRelease. StageEditLogic is found once
 * in Start and used by the handlers.
 */
using UnityEngine;
using System.Collections;
using Utilities.Nintsuku;
using System.Collections.Generic;

public class ClickParts : MonoBehaviour
{
    public string partsKey;
    public UILabel countLabel;
    public GameObject extraCount;
    public UILabel extraCountLabel;
    public UILabel costLabel;
    public UISprite frame;
    public UISprite imgCountFrame;
    public UISprite imgCoinFrame;
    public UISprite imgCharacter;
    public UISprite imgRareFrame;
    public UI2DSprite image;
    
    /// <summary>
    /// Eraser selection state, toggled by SetItem when this button has key "0" and read by
    /// SetSprite.
    /// </summary>
    public SelectState SelectedStateEraserParts = SelectState.Unselected;

    /// <summary>
    /// Called with partsKey once a press lasts over one second.
    /// </summary>
    public StringDelegate longPressDelegate;

    public GameObject selectedParts;


    private StageEditLogic mStageEditLogic;
    public Sprite close;
    public Sprite editDelete;
    
    /// <summary>
    /// isPressing keeps the long-press timer running, and isLongPress makes OnClickParts ignore the
    /// tap that ends a long press; OnRelease clears both.
    /// </summary>
    private bool isPressing = false;
    private bool isLongPress = false;

    public Animator anime;

    public Vector3 initPos;
    public Texture frameWithoutCount;
    public UITexture imgFrame;

    /// <summary>
    /// initPos is read one frame after Start begins rather than immediately.
    /// </summary>
    IEnumerator Start()
    {
        mStageEditLogic = GameObject.FindObjectOfType<StageEditLogic>();
        yield return 0;
        this.initPos = this.transform.position;
        gameObject.SetActive(true);
    }

    public void OnClickParts()
    {

        // A tap that completes a long press does not select the part.
        if (!isLongPress)
        {
            SetItem();
        }
    }

    public void SetItem()
    {

        if (mStageEditLogic != null)
        {
            // Tapping the already current part does nothing unless the eraser or scroll mode is
            // active; in that case it is selected again to leave that mode.
            if (mStageEditLogic.currentParts == this && mStageEditLogic.eraserParts.SelectedStateEraserParts != SelectState.Selected && !mStageEditLogic.IsScrollEnabled)
            {
                return;
            }
            mStageEditLogic.isTouchMove = false;
            Parts itemData = PartsManager.FindPartsFromCache(partsKey);
            EditItem editItem = GameObject.FindObjectOfType<EditItem>();

            // For ordinary parts, leave eraser and scroll modes first, then make this part
            // current.
            if (partsKey != "0" && partsKey != "-1")
            {
                if (mStageEditLogic.eraserParts.SelectedStateEraserParts == SelectState.Selected)
                {
                    mStageEditLogic.eraserParts.SelectedStateEraserParts = SelectState.Unselected;
                    mStageEditLogic.deleteButton.defaultColor = Color.white;
                }
                if (mStageEditLogic.IsScrollEnabled)
                {
                    mStageEditLogic.ChangeScrollable();
                    mStageEditLogic.scrollButton.defaultColor = Color.white;
                }
                SoundManager.PlaySE("SelectItem");
                editItem.editPartsKey = partsKey;
                mStageEditLogic.SetPartsItem(gameObject, itemData);
                // Remembered so EraserCancel can restore this key after the eraser is turned off.
                mStageEditLogic.OldPartkey = partsKey;

                //エディットレイヤーの変更
                mStageEditLogic.SetLayer(itemData.category == "4" ? StageLayer.STAGE_HALF : StageLayer.STAGE);
                // Clears the highlight of the previously current part before highlighting this
                // one; skipped for buttons without an Animator.
                if (mStageEditLogic.currentParts != null && anime != null && mStageEditLogic.currentParts != this)
                {
                    mStageEditLogic.ResetSelectedAnimation();
                }
                if (anime != null)
                {
                    anime.SetBool("PlayAnimation", true);
                    imgRareFrame.color = Color.yellow;
                    GetComponent<UIButton>().defaultColor = Color.yellow;
                    
                }
                mStageEditLogic.currentParts = this;
            }
            else if (partsKey == "0")
            {
                if (mStageEditLogic.IsScrollEnabled)
                {
                    mStageEditLogic.ChangeScrollable();
                    mStageEditLogic.scrollButton.defaultColor = Color.white;
                }
                // Toggles the eraser, so a second tap deselects it.
                if (SelectedStateEraserParts == SelectState.Selected)
                {
                    SelectedStateEraserParts = SelectState.Unselected;
                    mStageEditLogic.deleteButton.defaultColor = Color.white;
                }
                else
                {
                    // isClickingEraser stays true for 0.1 s after the eraser turns on, then resets
                    // through a delayed callback.
                    mStageEditLogic.isClickingEraser = true;
                    CoroutineCommon.CallWaitForSeconds(0.1f, () =>
                        {
                            mStageEditLogic.isClickingEraser = false;

                        });
                    SelectedStateEraserParts = SelectState.Selected;
                    mStageEditLogic.deleteButton.defaultColor = Color.yellow;
                    mStageEditLogic.ResetSelectedAnimation();
                }

                if (SelectedStateEraserParts == SelectState.Selected)
                {
                    SoundManager.PlaySE("SelectItem");
                    // Player-position editing that was on is switched off with clickEditPos and
                    // marked Canceled, so it can be switched back on when the eraser is turned
                    // off.
                    if (mStageEditLogic.SelectedStateEditPlayerPos == SelectState.Selected)
                    {
                        mStageEditLogic.clickEditPos();
                        mStageEditLogic.SelectedStateEditPlayerPos = SelectState.Canceled;
                    }
                    mStageEditLogic.SetLayer(StageLayer.STAGE);
                    editItem.editPartsKey = partsKey;
                }
                else
                {
                    // Only a Canceled position edit, one switched off by the eraser or scroll
                    // mode, is restored here.
                    if (mStageEditLogic.SelectedStateEditPlayerPos == SelectState.Canceled)
                    {
                        mStageEditLogic.clickEditPos();
                    }
                    SoundManager.PlaySE("ButtonNegative");
                    mStageEditLogic.SetLayer(itemData.category == "4" ? StageLayer.STAGE_HALF : StageLayer.STAGE);
                    mStageEditLogic.currentParts = null;
                    // Clears currentParts and sets editPartsKey to "-1", the same reset used when
                    // scroll mode turns on.
                    editItem.editPartsKey = "-1";
                }

                mStageEditLogic.setDeleteSprite();
            }
            else if (partsKey == "-1")
            {
                if (mStageEditLogic.eraserParts.SelectedStateEraserParts == SelectState.Selected)
                {
                    mStageEditLogic.eraserParts.SelectedStateEraserParts = SelectState.Unselected;
                    mStageEditLogic.deleteButton.defaultColor = Color.white;
                }
                // ChangeScrollable toggles the mode, and the branch below reads the new value of
                // IsScrollEnabled.
                mStageEditLogic.ChangeScrollable();
                if (mStageEditLogic.IsScrollEnabled)
                {
                    // Turning scroll on drops the current part and suspends player-position
                    // editing, as the eraser does.
                    mStageEditLogic.ResetSelectedAnimation();
                    mStageEditLogic.currentParts = null;
                    editItem.editPartsKey = "-1";
                    if (mStageEditLogic.SelectedStateEditPlayerPos == SelectState.Selected)
                    {
                        mStageEditLogic.clickEditPos();
                        mStageEditLogic.SelectedStateEditPlayerPos = SelectState.Canceled;
                    }
                    mStageEditLogic.scrollButton.defaultColor = Color.yellow;
                }
                else
                {
                    if (mStageEditLogic.SelectedStateEditPlayerPos == SelectState.Canceled)
                    {
                        mStageEditLogic.clickEditPos();
                    }
                    mStageEditLogic.scrollButton.defaultColor = Color.white;
                }
            }
            else
            {
                mStageEditLogic.SetLayer(StageLayer.STAGE);
            }
        }
    }

    
    /// <summary>
    /// Restores the layer for this part's category and puts back the key saved in OldPartkey.
    /// </summary>
    public void EraserCancel()
    {
        Parts itemData = PartsManager.FindPartsFromCache(partsKey);
        EditItem editItem = GameObject.FindObjectOfType<EditItem>();
        mStageEditLogic.SetLayer(itemData.category == "4" ? StageLayer.STAGE_HALF : StageLayer.STAGE);
        editItem.editPartsKey = mStageEditLogic.OldPartkey;
        mStageEditLogic.setDeleteSprite();

    }

    /// <summary>
    /// Shows the close sprite while the eraser is selected and editDelete otherwise.
    /// </summary>
    public void SetSprite()
    {
        if(SelectedStateEraserParts == SelectState.Selected)
        {
            image.sprite2D = close;
        }
        else
        {
            image.sprite2D = editDelete;
        }
    }

    /// <summary>
    /// Adds frame time while isPressing holds. Once past 1 second it sets isLongPress and calls
    /// longPressDelegate once; at 60 fps that is about the 61st frame. Releasing earlier ends the
    /// loop without a call.
    /// </summary>
    IEnumerator OnLongPress()
    {
        float pressTime = 0f;
        
        while(isPressing)
        {
            pressTime += Time.deltaTime;
            if(pressTime > 1f)
            {
                isLongPress = true;
                if (longPressDelegate != null)
                {
                    longPressDelegate(partsKey);
                }
                break;
            }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// isTouchUIFrame follows isPress.
    /// </summary>
    public void OnPress(bool isPress)
    {
        if (isPress)
        {
            mStageEditLogic.isTouchUIFrame = true;
        }
        else
        {
            mStageEditLogic.isTouchUIFrame = false;
        }

        // Long-press timing starts only for parts found in the cache whose category is neither "1"
        // nor "5".
        Parts itemData = PartsManager.FindPartsFromCache(partsKey);

        if (itemData != null && itemData.category != "1" && itemData.category != "5")
        {
            isPressing = true;
            StartCoroutine(OnLongPress());
        }
    }
    
    /// <summary>
    /// Holds isTouchUIFrame true for exactly one frame, then clears it.
    /// </summary>
    IEnumerator UIPressRemoveEvent()
    {
        mStageEditLogic.isTouchUIFrame = true;
        yield return 0;
        mStageEditLogic.isTouchUIFrame = false;
    }

    /// <summary>
    /// Stops any running long-press timer on its next frame and lets taps select again.
    /// </summary>
    public void OnRelease()
    {
        isPressing = false;
        isLongPress = false;
        mStageEditLogic.isTouchUIFrame = false;
    }
}
