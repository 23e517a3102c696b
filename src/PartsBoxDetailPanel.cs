/*
 * Detail panel for one owned part: it shows the part's name, category, rarity, description and
 * counts, and lets the player lock it as a favorite, sell copies or buy more. Assigning BoxData
 * fills the view, clears the new flag and records the count on display. Show opens the panel, and
 * OnTapDismiss closes it and reports through boxUpdateDelegate whether the number of inventory
 * boxes changed. The sale handlers share saleCount, and SaleInputUpdate refreshes the buttons and
 * totals after each change.
 */
using System;
using UnityEngine;

public class PartsBoxDetailPanel : MonoBehaviour
{
    private Parts parts;

    private GameObject showParts;

    /// <summary>
    /// Copies chosen for sale; reset to 0 by Show and after a sale, and mirrored to the labels by
    /// SaleInputUpdate.
    /// </summary>
    private int saleCount;

    [HeaderAttribute("コンテンツ")]
    public UISprite imgRareBackground;

    public UISprite imgRareTag;

    public UI2DSprite imgParts;

    public UISprite imgCategory;

    public UILabel lblCategory;

    public UILabel lblName;

    public UIButton btnFavorite;

    public UILabel lblDescription;

    public UILabel lblHoldCount;

    public UILabel lblUsedCount;

    public UILabel lblCostValue;

    public UILabel lblSaleValue;

    public UIButton btnSalePlus;

    public UIButton btnSaleMinus;

    public UIButton btnSaleAll;

    public UILabel lblSaleCount;

    public UILabel lblTotalSaleValue;

    public UIButton btnSale;

    public UIButton btnReturn;

    public GameObject mainContainer;

    public GameObject purchaseContainer;

    public UILabel lblPurchaseMessage;

    public UILabel lblPurchaseMessageGem;

    public UILabel lblPurchaseMessageParts;

    public UILabel lblAddtional1;

    public UILabel lblAddtional2;

    public GameObject saleContainer;

    public PartsBoxDelegate boxUpdateDelegate;

    /// <summary>
    /// Installed copies per CountInstallationParts, refreshed in UpdateStatus; owned minus this is
    /// the most the sale handlers accept.
    /// </summary>
    private int usedPartsCount;

    /// <summary>
    /// Owned count at the time BoxData was assigned, compared in OnTapDismiss with the current
    /// count to detect a change in the box split.
    /// </summary>
    private int showPartsCount;

    private BoxData boxData;

    public BoxData BoxData
    {
        get => boxData;
        set
        {
            boxData = value;
            parts = boxData.parts;
            lblName.text = parts.GetName();
            switch (parts.category)
            {
                case "2":
                    imgCategory.spriteName = "category_enemy";
                    lblCategory.text = Localization.Get("edit_screen_top_screen_4");
                    break;
                case "3":
                    imgCategory.spriteName = "category_gimmick";
                    lblCategory.text = Localization.Get("edit_screen_top_screen_3");
                    break;
                case "4":
                    imgCategory.spriteName = "category_seal";
                    lblCategory.text = Localization.Get("edit_screen_top_screen_5");
                    break;
            }
            switch (parts.rare)
            {
                case 2:
                    imgRareBackground.spriteName = "rare_bg_r";
                    imgRareTag.spriteName = "rare_tag_r";
                    break;
                case 3:
                    imgRareBackground.spriteName = "rare_bg_hr";
                    imgRareTag.spriteName = "rare_tag_hr";
                    break;
                case 4:
                    imgRareBackground.spriteName = "rare_bg_sr";
                    imgRareTag.spriteName = "rare_tag_sr";
                    break;
                default:
                    imgRareBackground.spriteName = "rare_bg_n";
                    imgRareTag.spriteName = "rare_tag_n";
                    break;
            }
            imgParts.sprite2D = parts.sprite;
            lblDescription.text = parts.GetDiscription();
            // Opening the detail clears the new flag on both this slot and the owned record, and
            // saves so that the flag stays cleared.
            if (boxData.isNew)
            {
                boxData.isNew = false;
                PartsManager.GetMyParts(parts.key).isNew = false;
                GameMaster.SetSaveData();
            }
            // The lock button art follows the owned record's favorite flag, giving
            // "btn_item_lock_on" or "btn_item_lock_off".
            btnFavorite.normalSprite = "btn_item_lock_" + (PartsManager.GetMyParts(parts.key).isFavorite ? "on" : "off");
            btnFavorite.GetComponent<UISprite>().spriteName = btnFavorite.normalSprite;
            showPartsCount = PartsManager.GetMyParts(parts.key).count;
            UpdateStatus();
        }
    }

    /// <summary>
    /// Refreshes the counts from PartsManager and resets the sale inputs to zero; it runs on
    /// assignment and after each sale.
    /// </summary>
    private void UpdateStatus()
    {
        usedPartsCount = PartsManager.CountInstallationParts(parts.key);
        lblHoldCount.text = PartsManager.GetMyParts(parts.key).count.ToString("#,0");
        lblUsedCount.text = usedPartsCount.ToString("#,0");
        lblCostValue.text = parts.cost.ToString("#,0");
        lblSaleValue.text = parts.money.ToString("#,0");
        lblSaleCount.text = "0";
        lblTotalSaleValue.text = "0";
        btnSaleMinus.enabled = false;
        btnSale.enabled = false;
        // Sell-all is offered only when at least one copy is not installed; e.g. 5 owned with 5
        // installed disables it.
        btnSaleAll.enabled = (PartsManager.GetMyParts(parts.key).count - usedPartsCount > 0);
        ItemMaster itemMaster = PartsManager.ItemMasterByPartsKey(boxData.parts.key);
        // Japanese text splits the purchase message over three labels; other languages fill
        // %%GEM%% and %%COUNT%% into one label and hide the other two.
        if (Localization.language == "Japanese")
        {
            lblPurchaseMessage.text = Localization.Get("GemUseGetItem");
            lblPurchaseMessageGem.text = Localization.Get("GemUseGetItem1").Replace("%%GEM%%", itemMaster.BuyDia.ToString("D"));
            lblPurchaseMessageParts.text = Localization.Get("GemUseGetItem5").Replace("%%COUNT%%", itemMaster.AddCount.ToString("D"));
        }
        else
        {
            lblPurchaseMessageGem.enabled = false;
            lblPurchaseMessageParts.enabled = false;
            lblPurchaseMessage.text = Localization.Get("GemUseGetItem")
                .Replace("%%GEM%%", itemMaster.BuyDia.ToString("D"))
                .Replace("%%COUNT%%", itemMaster.AddCount.ToString("D"));
        }
        lblAddtional1.text = Localization.Get("OneConsumption")
            .Replace("%%GEM%%", itemMaster.BuyDia.ToString("D"));
        lblAddtional2.text = "+" + itemMaster.AddCount.ToString("D");
    }

    public void Show()
    {
        saleCount = 0;
        base.gameObject.SetActive(true);
        // In PlayEdit mode the editor's EditItem is disabled while the panel is up, and only the
        // purchase view is shown; OnTapDismiss re-enables it.
        if (GameMaster.GetGameMode() == GameMode.PlayEdit)
        {
            UnityEngine.Object.FindObjectOfType<EditItem>().enabled = false;
            mainContainer.SetActive(false);
            purchaseContainer.SetActive(true);
            saleContainer.SetActive(false);
        }
        else
        {
            // Outside PlayEdit the panel opens on the main view, where the return button is hidden
            // until OnClickMoe shows it.
            btnReturn.gameObject.SetActive(false);
        }
    }

    public void OnTapDismiss()
    {
        SoundManager.PlaySE("CloseWindow");
        mainContainer.SetActive(true);
        purchaseContainer.SetActive(false);
        saleContainer.SetActive(false);
        base.gameObject.SetActive(false);
        if (boxUpdateDelegate != null)
        {
            bool isBoxCountChanged = false;
            // The inventory shows one box per MaxSize copies, rounded up: with MaxSize 99, 250
            // copies give 250/99 ≈ 2.53, so 3 boxes, and 190 copies give 2, so selling 60 changes
            // the count. A MaxSize of 0 or less skips the check.
            int maxSize = PartsManager.ItemMasterByPartsKey(parts.key).MaxSize;
            if (maxSize > 0)
            {
                int shownBoxCount = 0;
                if (showPartsCount > 0)
                {
                    if (showPartsCount <= maxSize)
                    {
                        shownBoxCount = 1;
                    }
                    else
                    {
                        shownBoxCount = (int)Math.Ceiling((double)showPartsCount / (double)maxSize);
                    }
                }
                int count = PartsManager.GetMyParts(parts.key).count;
                int ownedBoxCount = 0;
                if (count > 0)
                {
                    if (count <= maxSize)
                    {
                        ownedBoxCount = 1;
                    }
                    else
                    {
                        ownedBoxCount = (int)Math.Ceiling((double)count / (double)maxSize);
                    }
                }
                Debug.Log(shownBoxCount);
                Debug.Log(ownedBoxCount);
                if (shownBoxCount != ownedBoxCount)
                {
                    isBoxCountChanged = true;
                }
            }
            // Null signals that the box count changed; otherwise the same BoxData is passed back,
            // carrying any updated count and favorite flag.
            boxUpdateDelegate((!isBoxCountChanged) ? boxData : null);
        }
        if (GameMaster.GetGameMode() == GameMode.PlayEdit)
        {
            UnityEngine.Object.FindObjectOfType<EditItem>().enabled = true;
        }
    }

    public void DismissFinished()
    {
    }

    /// <summary>
    /// Toggles the lock on the owned record, plays a sound for its new state, updates the button
    /// art, copies the flag into the slot data and saves.
    /// </summary>
    public void OnClickFavorite()
    {
        PartsManager.GetMyParts(parts.key).isFavorite = !PartsManager.GetMyParts(parts.key).isFavorite;
        SoundManager.PlaySE(PartsManager.GetMyParts(parts.key).isFavorite ? "ButtonPositive" : "CloseWindow");
        btnFavorite.normalSprite = "btn_item_lock_" + (PartsManager.GetMyParts(parts.key).isFavorite ? "on" : "off");
        btnFavorite.GetComponent<UISprite>().spriteName = btnFavorite.normalSprite;
        boxData.isFavorite = PartsManager.GetMyParts(parts.key).isFavorite;
        GameMaster.SetSaveData();
    }

    public void OnClickPlus()
    {
        // Example: 10 owned with 3 installed allows up to 7; at 7 a further tap does not raise the
        // count.
        if (PartsManager.GetMyParts(parts.key).count - usedPartsCount > saleCount)
        {
            SoundManager.PlaySE("ButtonPositive");
            saleCount++;
            SaleInputUpdate();
        }
        else
        {
            SoundManager.PlaySE("ButtonPositive");
            // The over-sell dialog appears only when installed copies block the increase; with
            // none installed the tap just plays the sound.
            if (usedPartsCount > 0)
            {
                string title = Localization.Get("Message_ItemBoxOverSell_Title");
                DefaultDialog defaultDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, Localization.Get("Message_ItemBoxOverSell_Message"));
                defaultDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
                defaultDialog.Show();
            }
        }
    }

    public void OnClickMinus()
    {
        SoundManager.PlaySE("ButtonPositive");
        // Stops at 0, and SaleInputUpdate runs either way.
        if (saleCount > 0)
        {
            saleCount--;
        }
        SaleInputUpdate();
    }

    public void OnClickAll()
    {
        SoundManager.PlaySE("ButtonPositive");
        // Selects every copy that is not installed; e.g. 10 owned with 3 installed gives 7.
        saleCount = PartsManager.GetMyParts(parts.key).count - usedPartsCount;
        SaleInputUpdate();
    }

    public void ChangeSaleCountValue()
    {
        // Reads the input field being edited; text longer than four characters loses its first
        // character, e.g. "12345" becomes "2345".
        string text = UIInput.current.value;
        if (text.Length > 4)
        {
            text = text.Remove(0, 1);
        }
        int num = 0;
        if (text.Length > 0)
        {
            num = int.Parse(text);
        }
        // A value above the sellable count resets the field to "0" but leaves saleCount at its
        // previous value.
        if (PartsManager.GetMyParts(parts.key).count - usedPartsCount - num >= 0)
        {
            saleCount = num;
        }
        else
        {
            UIInput.current.value = "0";
        }
        SaleInputUpdate();
    }

    private void SaleInputUpdate()
    {
        btnSaleMinus.enabled = (saleCount > 0);
        btnSaleAll.enabled = (PartsManager.GetMyParts(parts.key).count - usedPartsCount - saleCount > 0);
        btnSale.enabled = (saleCount > 0);
        lblSaleCount.text = saleCount.ToString("D");
        // The total is saleCount times the unit price parts.money, e.g. 7 copies at 30 shows
        // "210"; "#,0" adds group separators.
        lblTotalSaleValue.text = (saleCount * parts.money).ToString("#,0");
    }

    public void OnClickMoe(Transform t)
    {
        SoundManager.PlaySE("ButtonPositive");
        // Routes by the tapped button's name: "btn_purchase" opens the purchase view, and
        // "btn_sale" opens the sale view unless the part is locked, in which case an error dialog
        // appears.
        if (t.name == "btn_purchase")
        {
            purchaseContainer.SetActive(true);
            mainContainer.SetActive(false);
        }
        else if (t.name == "btn_sale")
        {
            if (!PartsManager.GetMyParts(parts.key).isFavorite)
            {
                saleContainer.SetActive(true);
                mainContainer.SetActive(false);
            }
            else
            {
                string title = Localization.Get("Error_ItemSaleFavoriteTitle");
                DefaultDialog defaultDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, string.Empty);
                defaultDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
                defaultDialog.Show();
            }
        }
        // The return button is shown after any tap outside PlayEdit, even when the favorite error
        // kept the main view open.
        if (GameMaster.GetGameMode() != GameMode.PlayEdit)
        {
            btnReturn.gameObject.SetActive(true);
        }
    }

    public void OnClickModeBack()
    {
        // Returns from the purchase or sale view to the main view and hides the return button.
        SoundManager.PlaySE("ButtonNegative");
        btnReturn.gameObject.SetActive(false);
        mainContainer.SetActive(true);
        purchaseContainer.SetActive(false);
        saleContainer.SetActive(false);
    }

    public void OnClickPurchase()
    {
        SoundManager.PlaySE("ButtonPositive");
        // PartsManager runs the purchase flow with the part key; this panel only starts it.
        PartsManager.CanAdditionalParts(parts.key, true);
    }

    public void OnClickSale()
    {
        SoundManager.PlaySE("ButtonPositive");
        // Locked parts are refused again here, so a lock set after the sale view opened still
        // blocks the sale.
        if (!PartsManager.GetMyParts(parts.key).isFavorite)
        {
            string title = Localization.Get("Conf_ItemSaleTitle");
            DefaultDialog defaultDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, string.Empty);
            defaultDialog.AddCancelButton();
            defaultDialog.AddOKButton(delegate
            {
                // After confirmation the item id and count are sent to SellMyParts. Its callback
                // reduces the slot count and updates the inventory through SellingMyParts, whose
                // result is shown as the coins earned. It then resets saleCount, refreshes the
                // view and saves.
                SingletonMonoBehaviour<PartsManager>.Instance.SellMyParts(PartsManager.ItemMasterByPartsKey(parts.key).ItemId, saleCount, delegate
                {
                    // The slot count must be reduced before saleCount is zeroed, since both steps
                    // use the same value.
                    boxData.count -= saleCount;
                    int num = PartsManager.SellingMyParts(parts.key, saleCount);
                    saleCount = 0;
                    UpdateStatus();
                    GameMaster.SetSaveData();
                    string text = Localization.Get("Notification_ItemSale").Replace("%%COIN%%", num.ToString("D"));
                    DefaultDialog.ShowNotification(text, string.Empty);
                });
            });
            defaultDialog.Show();
        }
        else
        {
            string title2 = Localization.Get("Error_ItemSaleFavoriteTitle");
            string message = Localization.Get("Error_ItemSaleFavoriteMessage");
            DefaultDialog defaultDialog2 = DefaultDialog.Instantiate(DialogStyle.Buttons, title2, message);
            defaultDialog2.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null);
            defaultDialog2.Show();
        }
    }
}
