/*
 * Fills one reward row each time RewardData is assigned: an icon and name chosen by the item's
 * category, and the points the reward needs.
 */
using System.Collections;

using UnityEngine;
using Utilities.Jallerio;

public class EventRewardItem : MonoBehaviour
{
	public UISprite imgSpItem;
	public UI2DSprite imgSp2DItem;
	public UILabel lblItemName;
	public UILabel lblPoint;

	private IDictionary rewardData;
	public IDictionary RewardData
	{
		get { return rewardData; }
		set 
		{ 
			rewardData = value;
			var itemID = rewardData["item_id"] as string;
			var point = rewardData["point"] as string;
			if(!string.IsNullOrEmpty(itemID)){
				// Category "9" and "8" items get a fixed sprite on the UISprite and the
				// suffix-stripped name. Any other item is looked up through its parts key and
				// shown on the UI2DSprite instead. An empty item_id leaves the icon and name
				// untouched.
				if( Common.GetItemCategoryID(itemID) == "9" ){
					imgSp2DItem.enabled = false;
					imgSpItem.enabled = true;
					lblItemName.text = ItemNameNormalization (itemID);
					imgSpItem.spriteName = "coin";
				}else if( Common.GetItemCategoryID(itemID) == "8" ){
					imgSp2DItem.enabled = false;
					imgSpItem.enabled = true;
					lblItemName.text = ItemNameNormalization (itemID);
					imgSpItem.spriteName = "icon_gem";
				}else{
					ItemMaster item = PartsManager.ItemMasterByPartsKey(Common.GetItemPartsKeyByItemID(itemID));
					imgSp2DItem.enabled = true;
					imgSpItem.enabled = false;
					lblItemName.text = item.GetName();
					imgSp2DItem.sprite2D = PartsManager.GetSprite(item.PartsKey.ToString("D"));
					
				}
			}
			lblPoint.text = !string.IsNullOrEmpty(point) ? int.Parse(point).ToString("#,0") + " [sub]pt[/sub]" : "0 [sub]pt[/sub]";
		}
	}

	/// <summary>
	/// ご褒美アイテムの名称を正規化
	/// </summary>
	/// <returns>正規化されたアイテム名称</returns>
	/// <param name="itemID">アイテムID</param>
	private string ItemNameNormalization(string itemID){
		// Removes a fixed event-reward suffix from the looked-up item name.
		return Common.GetItemNameByItemID(itemID).Replace("（イベント報酬用）",string.Empty);
	}
}
