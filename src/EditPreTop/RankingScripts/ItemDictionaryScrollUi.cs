/*
 * One icon row in the item dictionary list. Initialize needs Item set first; it hooks the icon
 * button to open the dictionary dialog, shows the new marker and loads the sprite from the parts
 * cache. Opening a dialog also clears the item's new flag, hides the marker and saves.
 */
using Jallerio.Remake;
using Jallerio.Remake.ItemDictionary;
using Jallerio.Remake.Shop;
using UnityEngine;

public class ItemDictionaryScrollUi : MonoBehaviour, IHasItem<ItemDictionaryItem>
{
    [SerializeField]
    private UIButton _iconButton;

    [SerializeField]
    private UI2DSprite _ui2DSprite;

    [SerializeField]
    private GameObject _newLabel;

    private ItemDictionary dialog;

    public ItemDictionaryItem Item { get; set; }

    public void Initialize()
    {
        this._iconButton.onClick.Add(new EventDelegate(() => { this.ShowDialog(); }));
        this._newLabel.SetActive(Item.IsNewItem);
        this._ui2DSprite.sprite2D = PartsManager.FindPartsFromCache(Item.PartsKey).sprite;
    }

    public void ShowDialog()
    {
        dialog = ItemDictionary.ShowDialog();
        // ShowDialog returns null while another dialog is open, so the item is not marked as seen
        // in that case.
        if (dialog) {
            dialog.SetItem(Item);

            PartsManager.GetMyParts(Item.PartsKey).isNew = false;
            this._newLabel.SetActive(false);
            GameMaster.SetSaveData();
        }
    }

    public void CloseDialog()
    {
        if (dialog) {
            dialog.Close();
        }
    }
}
