/*
 * Draws one day cell of the login-bonus calendar and its "received" stamp. Assigning BonusData
 * sets the day label and uses the item's category to choose the display. Coins and gems show a
 * fixed sprite with an amount from the item's entry in GameMaster.Instance.ItemList. Parts items
 * show their cached sprite with a count. OnStamp hides the stamp, shows it, or plays its appearing
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Nintsuku;

public class DailyBonusItem : MonoBehaviour {

    /// <summary>
    /// Display has no case of its own in OnStamp and falls into the default branch.
    /// </summary>
    public enum StampState { Hide, Display, Anime };

 
    public UILabel lblDay;                  // day label
    public UISprite imgBonus;              // bonus icon
    public UI2DSprite img2DBonus;          // bonus item image
    public UILabel lblBonus;                // bonus text
    public GameObject imgStamp;             // received stamp

    /// <summary>
    /// Expected to hold "day" and "item_id" as strings.
    /// </summary>
    IDictionary bonusData;

 
    public IDictionary BonusData {
        get { return bonusData; }
        set {
            bonusData = value;
         
            // The localized text must contain the %%DAY%% placeholder. For example, day "3"
            // replaces it with "3".
            lblDay.text = Localization.Get( "LoginBonus_Day", true ).Replace( "%%DAY%%",
                                            (string)bonusData["day"] );

            // The item_id must exist in ItemList or the indexer throws. The amount fields below
            // are read from this entry as strings.
            Dictionary<string, object> itemInfo = (Dictionary<string, object>)GameMaster.Instance.ItemList[(string)bonusData["item_id"]];
            // Only categories 9, 8, 2, 3 and 4 are handled. Any other category sets the day label
            // only and leaves both images and the bonus text as they were.
            switch ( Common.GetItemCategoryID( (string)bonusData["item_id"] ) ) {
                // coin
                case "9":
                    imgBonus.gameObject.SetActive( true );
                    imgBonus.GetComponent<UISprite>().spriteName = "coin";

                    // Only one of the two image widgets is active at a time.
                    img2DBonus.gameObject.SetActive( false );

                    imgBonus.spriteName = "coin";
                    // The coin amount comes from the item's "buy_coin" value.
                    int coin = int.Parse( (string)itemInfo["buy_coin"] );
                    lblBonus.text = Localization.Get( "LoginBonus_Coin", true ).ReplaceCoin( coin );
                    break;
                // gem
                case "8":
                    imgBonus.gameObject.SetActive( true );
                    imgBonus.GetComponent<UISprite>().spriteName = "icon_gem";

                    img2DBonus.gameObject.SetActive( false );

                    imgBonus.spriteName = "icon_gem";
                    // The gem amount comes from the item's "buy_dia" value.
                    int gem = int.Parse( (string)itemInfo["buy_dia"] );
                    lblBonus.text = Localization.Get( "LoginBonus_Gem", true ).ReplaceGem( gem );
                    break;
                // mascot/trap/decoration
                case "2":
                case "3":
                case "4":
                    // Parts items use the 2D sprite widget because their image comes from a Sprite
                    // rather than an atlas sprite name.
                    imgBonus.gameObject.SetActive( false );

                    img2DBonus.gameObject.SetActive( true );
                    // The part must already be in PartsManager's cache, since its sprite is read
                    // from the result.
                    img2DBonus.sprite2D = PartsManager.FindPartsFromCache( Common.GetItemPartsKeyByItemID( (string)bonusData["item_id"] ) ).sprite;

                    // The quantity granted comes from "add_count".
                    int count = int.Parse( (string)itemInfo["add_count"] );
                    lblBonus.text = Localization.Get( "LoginBonus_Item", true ).ReplaceItem( count );
                    break;
            }
        }
    }

    /// <summary>
    /// 取得状態Setting
    /// </summary>
    public void OnStamp( StampState state ) {
        // Anime is for the day being claimed now, and Display is for days claimed earlier.
        switch ( state ) {
            case StampState.Hide :
                imgStamp.SetActive( false );
                break;

            case StampState.Anime :
                imgStamp.SetActive( true );
                // The stamp starts fully transparent, and its TweenScale and TweenAlpha components
                // are enabled to animate it in.
                imgStamp.GetComponent<UISprite>().color = new Color( 1, 1, 1, 0 );
                imgStamp.GetComponent<TweenScale>().enabled = true;
                imgStamp.GetComponent<TweenAlpha>().enabled = true;
                break;

            // Display and any other value show the stamp at its current look with no animation.
            default :
                imgStamp.SetActive( true );
                break;
        }
    }
}
