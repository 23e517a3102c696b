/*
 * Draws one gift entry and its remaining time. Setting PresentData picks the name and icon by item
 * category, fills the title, and shows the time left before expiry. OnClickGet passes the same
 * dictionary to the assigned delegate.
 */
using UnityEngine;

using System;
using Utilities.Jallerio;

using System.Collections.Generic;

public class PresentItem : MonoBehaviour
{	
	/// <summary>
	/// Number of seconds in one day, 86400.
	/// </summary>
	const double OneDaySeconds = 3600 * 24;
	const int LimitDay = 30;

	[SerializeField]
	UILabel _anotherDay;
	
	public UILabel lblName;
	public UILabel lblTitle;
	public UI2DSprite imgItem;
	public UIButton btnGet;

	private PresentDataDelegate presentGetSelected;
	public PresentDataDelegate PresentGetSelected
	{
		set { presentGetSelected = value; }
	}
	
	private Dictionary<string, string> presentData;
	public Dictionary<string, string> PresentData
	{
		get { return presentData; }
		set
		{
			presentData = value;
			
			// Category "9" is a coin and "8" uses the trap_8 name. Both show a UISprite and hide
			// the UI2DSprite on the same object; other items do the opposite and use the part's
			// sprite.
			if(Common.GetItemCategoryID(presentData["item_id"]) == "9"){
				lblName.text = Localization.Get("Coin");
				imgItem.GetComponent<UISprite>().enabled = true;
				imgItem.GetComponent<UISprite>().spriteName = "coin";
				imgItem.GetComponent<UI2DSprite>().enabled = false;
			}else if(Common.GetItemCategoryID(presentData["item_id"]) == "8"){
				lblName.text = Localization.Get("trap_8") + " x " + presentData["num"];
				imgItem.GetComponent<UISprite>().enabled = true;
				imgItem.GetComponent<UISprite>().spriteName = "Icon_Coin_small";
				imgItem.GetComponent<UI2DSprite>().enabled = false;
			}else{
				// 通常アイテムパーツ
				ItemMaster item = PartsManager.ItemMasterByPartsKey(Common.GetItemPartsKeyByItemID(presentData["item_id"]));
				lblName.text = item.GetName() + " x " + presentData["num"];
				string icon = "" + item.PartsKey;
				imgItem.GetComponent<UI2DSprite>().enabled = true;
				imgItem.GetComponent<UI2DSprite>().sprite2D = PartsManager.GetSprite(icon);
				imgItem.GetComponent<UISprite>().enabled = false;
			}
			
			lblTitle.text = Localization.Get(presentData["message"]).Replace("{0}", presentData["num"]);
			
			// Dots in the date are replaced with slashes before parsing, and the gift expires
			// LimitDay days after that date.
			string s = presentData["date"].Replace('.', '/');
			DateTime dt = Convert.ToDateTime(s);
			dt = dt.AddDays(LimitDay);
			
			TimeSpan ts = dt - DateTime.Now;

			// Under one day left, hours and minutes are shown; otherwise whole days. For example,
			// 5 h 7 min left shows "5:07", and 3 days 4 h left shows "3".
			string limits = IsToday(ts.TotalSeconds) ? string.Format("{0}:{1:00}", ts.Hours, ts.Minutes) : string.Format("{0}", ts.Days);
			_anotherDay.text = limits;
			
			// メッセージを未開封かどうか
			bool isGet = bool.Parse(presentData["is_get"]);
			// The get button is hidden once is_get is true; bool.Parse accepts only "True" or
			// "False" in any letter case.
			btnGet.gameObject.SetActive(!isGet);
		}
	}

    public void OnClickGet()
    {
		SoundManager.PlaySE("ButtonPositive");
		
		if(presentGetSelected != null)
			this.presentGetSelected(presentData);
    }
	
	static bool IsToday(double seconds)
	{
		return seconds < OneDaySeconds;
	}
}
