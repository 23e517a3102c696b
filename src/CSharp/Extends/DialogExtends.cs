/*
 * Backs a dialog that several screens reuse: a takeover-code display, a gem purchase confirmation
 * for a parts item, an item-limit warning and the recording settings. Each of these fills its own
 * labels and then calls Show. Show and Dismiss play the body's scale tween forward and back, and
 * ShowFinished removes the dialog from DialogManager only after Dismiss. PartsPurchaseShow stores
 * the parts key and the two callbacks, which OnClickReturn and OnClickPurchase use later.
 */
using UnityEngine;

public class DialogExtends : MonoBehaviour
{
    public DefaultDialogButton buttonPref;

    [Header("ダイアログ")]
    public GameObject dialogBody;
    public UITexture background;
    public UIGrid gridButtonsContainer;

    private bool isFinishShown = false;

    //引き継ぎコード用
    [Header("引き継ぎコード用")]
    public UILabel lblCode;
    public UILabel lblExpiryDate;

    //アイテム購入
    [Header("アイテム購入")]
    public UILabel lblPurchaseMessage;
    public UILabel lblPurchaseMessageGem;
    public UILabel lblPurchaseMessageParts;
    public UILabel lblAddtional1;
    public UILabel lblAddtional2;
    private Utilities.Nintsuku.StringDelegate purchaseCompletion;
    private Utilities.Nintsuku.VoidDelegate purchaseCanceled;


    //アイテムオーバー
    [Header("アイテムオーバー")]
    public UILabel lblTitle;
    public UILabel lblMessage;


    //録画の設定
    [Header("個別設定")]
    public DefaultDialogButton btnStageRec;
    public DefaultDialogButton btnEditRec;
    public DefaultDialogButton btnLastVideo;

    /// <summary>
    /// Key of the item offered by PartsPurchaseShow, handed back to the completion callback.
    /// </summary>
    private string partsKey = string.Empty;

    public void AddButton(DDButtonColor color = DDButtonColor.White, string title = "", Utilities.Nintsuku.VoidDelegate selected = null)
    {
        var btn = Instantiate<DefaultDialogButton>(buttonPref);
        // Here Blue plays ButtonPositive and other colors play ButtonNegative. Every added button
        // closes the dialog after its callback runs.
        Utilities.Nintsuku.VoidDelegate selectedSound = delegate
        {

            if (color == DDButtonColor.Blue)
            {
                SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
            }
            else
            {
                SoundManager.PlaySE("ButtonNegative", 1f, 0f, false);
            }

            if (selected != null)
            {
                selected();
            }

            Dismiss();
        };
        btn.SetValue(color, DDBIcon.Non, title, selectedSound);

        gridButtonsContainer.AddChild(btn.transform);
        btn.gameObject.ResetScale();
        btn.gameObject.ResetLocalPosition();

        gridButtonsContainer.repositionNow = true;
    }

    public void Show()
    {
        isFinishShown = true;

        dialogBody.GetComponent<TweenScale>().PlayForward();
        background.enabled = true;

        DialogManager.Show(gameObject);
    }

    public void Dismiss()
    {
        isFinishShown = false;

        dialogBody.GetComponent<TweenScale>().PlayReverse();
    }

    public void ShowFinished()
    {
        if (!isFinishShown)
        {
            background.enabled = false;
            DialogManager.Dismiss(gameObject);
        }
    }


    public void TakeoverCodeShow(string code = "", string expiryDate = "")
    {
        lblCode.text = code;
        // The localized text carries a %%DATETIME%% placeholder, which is replaced by the expiry
        // string as given.
        lblExpiryDate.text = Localization.Get("Dialog_TakeoverCode_0").Replace("%%DATETIME%%", expiryDate);
        Show();
    }

    public void PartsPurchaseShow(string partsKey, Utilities.Nintsuku.StringDelegate purchaseCompletion = null, Utilities.Nintsuku.VoidDelegate canceled = null)
    {
        this.partsKey = partsKey;
        this.purchaseCompletion = purchaseCompletion;
        purchaseCanceled = canceled;

        //商品情報から購入メッセージを取得
        var item = PartsManager.ItemMasterByPartsKey(partsKey);
        // Japanese splits the text over three labels, with the gem cost and the item count each on
        // its own label. Other languages put both numbers into the single message. Example: BuyDia
        // 100 and AddCount 5 replace %%GEM%% with 100 and %%COUNT%% with 5.
        if (Localization.language == "Japanese")
        {
            //日本語用の文系
            lblPurchaseMessage.text = Localization.Get("GemUseGetItem");
            lblPurchaseMessageGem.text = Localization.Get("GemUseGetItem1").Replace("%%GEM%%", item.BuyDia.ToString("D"));
            lblPurchaseMessageParts.text = Localization.Get("GemUseGetItem5").Replace("%%COUNT%%", item.AddCount.ToString("D"));
        }
        else
        {
            lblPurchaseMessage.text = Localization.Get("GemUseGetItem")
                                                  .Replace("%%GEM%%", item.BuyDia.ToString("D"))
                                                  .Replace("%%COUNT%%", item.AddCount.ToString("D"));
        }
        lblAddtional1.text = Localization.Get("OneConsumption").Replace("%%GEM%%", item.BuyDia.ToString("D"));
        // Shown as, for example, +5 for AddCount 5.
        lblAddtional2.text = "+" + item.AddCount.ToString("D");
        Show();
    }

    public void OnClickReturn()
    {
        SoundManager.PlaySE("ButtonNegative", 1f, 0f, false);
        // Dismiss runs before the callback, so the callback sees the dialog already closing.
        Dismiss();

        if (purchaseCanceled != null)
        {
            purchaseCanceled();
        }
    }

    public void OnClickPurchase()
    {
        SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
        Dismiss();

        if (purchaseCompletion != null)
        {
            purchaseCompletion(partsKey);
        }
    }


    //アイテムオーバー表示
    public void ItemOverShow(int limitOver)
    {
        //「所持上限」
        lblTitle.text = Localization.Get("Message_ItemBoxOver_Title");
        //メッセージ内の%%COUNT%%は[ff0000]Y[-]で表示したいため別途作成
        lblMessage.text = Localization.Get("Message_ItemBoxOver_Message").Replace("%%COUNT%%", "[ff0000]" + limitOver.ToString("D") + Localization.Get("GemNumber") + "[-]");
        // The count is wrapped in a red color tag with the localized unit inside it. Example:
        // limitOver 3 gives [ff0000]3 followed by the unit and then [-].
        Show();
    }


    //保存に関する高度な設定
    //録画機能の設定
    public void ShowRecodingAdvanced()
    {
        // Each toggle button shows Blue/ON or Red/OFF from the stored setting and gets its own
        // click handler.
        bool stageRecorded = Utilities.Nintsuku.Movie.IsStageRecOn();
        //「ステージのベスト記録」
        btnStageRec.SetValue(stageRecorded ? DDButtonColor.Blue : DDButtonColor.Red, DDBIcon.Non, stageRecorded ? "ON" : "OFF", OnClickStageRec);

        bool editRecorded = Utilities.Nintsuku.Movie.IsEditRecOn();
        //「エディットのベスト記録」
        btnEditRec.SetValue(editRecorded ? DDButtonColor.Blue : DDButtonColor.Red, DDBIcon.Non, editRecorded ? "ON" : "OFF", OnClickEditRec);

        //「録画の確認」
        btnLastVideo.SetValue(DDButtonColor.White, DDBIcon.Non, Localization.Get("Check"), OnClickLastVideo);

        //「OK」
        AddButton(DDButtonColor.White, "OK", null);
        // The OK button added just above closes the dialog through AddButton's wrapper.
        Show();
    }

    private void OnClickStageRec()
    {
        // Reads the stored state first. When it is on, the button flips to Red/OFF, the negative
        // sound plays and the setting is written as off; when it is off, the reverse happens.
        bool onoff = Utilities.Nintsuku.Movie.IsStageRecOn();
        SoundManager.PlaySE(onoff ? "ButtonNegative" : "ButtonPositive", 1f, 0f, false);
        btnStageRec.SetValue(onoff ? DDButtonColor.Red : DDButtonColor.Blue, DDBIcon.Non, onoff ? "OFF" : "ON", OnClickStageRec);
        Utilities.Nintsuku.Movie.SetStageRecOn(!onoff);
    }

    private void OnClickEditRec()
    {
        // Same toggle as OnClickStageRec, applied to the edit recording setting.
        bool onoff = Utilities.Nintsuku.Movie.IsEditRecOn();
        SoundManager.PlaySE(onoff ? "ButtonNegative" : "ButtonPositive", 1f, 0f, false);
        btnEditRec.SetValue(onoff ? DDButtonColor.Red : DDButtonColor.Blue, DDBIcon.Non, onoff ? "OFF" : "ON", OnClickEditRec);
        Utilities.Nintsuku.Movie.SetEditRecOn(!onoff);
    }

    private void OnClickLastVideo()
    {
        // Does not close the dialog, so the settings stay open after sharing.
        Utilities.Nintsuku.Movie.ShareMovie(string.Empty, string.Empty);
        SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
    }
}
