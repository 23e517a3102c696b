/*
 * Shows a zeni ranking with two tabs, weekly and total. SwitchRanking records the tab, greys its
 * button and clears the grid. It then requests the matching ranking and, in the callback, fills
 * the player's own rank and zeni and builds one ZeniWeeklyRankingItem per entry. Clicking a row
 * forwards its user_id to OnSelectedUser. Both dismiss methods call OnDissmiss and destroy the
 * panel. DropPartsData pairs a Parts value with x and y coordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jallerio.Remake.UI;
using Utilities.Nintsuku;

public class ZeniWeeklyRankingPanel : BaseLogic
{
	public UIScrollView scrollView;
	public UIGrid gridContents;

	public ZeniWeeklyRankingItem rankingPref;

	public UILabel lblRanking;
	public UILabel lblMyRank;
	public UILabel lblMyZeni;
	public UILabel lblRankingEndDate;
	public StringDelegate OnSelectedUser;
	public VoidDelegate OnDissmiss;

	public List<UIButton> btnSwitches = new List<UIButton>();
	/// <summary>
	/// Starts as Weekly, the first enum value. Show reopens whichever tab was last chosen.
	/// </summary>
	ZeniWeeklyRankingPanel.RankingType displayType;

	enum RankingType
	{
		Weekly,
		Total
	}

	public void Show()
	{
		SwitchRanking(displayType);
	}

	void SetZeniWeeklyRankingEndDate()
	{
		lblRankingEndDate.gameObject.SetActive(true);

		DateTime today = DateTime.Today;
		// Gives the coming Sunday, since Sunday is 0. On a Wednesday (3), (7 - 3) % 7 = 4 days
		// ahead; on a Sunday, 7 % 7 = 0, so today.
		DateTime endOfWeek = today.AddDays((7 - (int)today.DayOfWeek) % 7);

		if (Config.IsLocalJapane)
		{
			// Japanese locale builds month and day with localized suffixes. Others use the "M"
			// month-day pattern of the current culture.
			lblRankingEndDate.text = endOfWeek.ToString("MM")+Localization.Get("Common_Month")+endOfWeek.ToString("dd") + Localization.Get("Common_Day") + Localization.Get("Zeni_Weekly_Ranking_End");
		}
		else
		{
			lblRankingEndDate.text = endOfWeek.ToString("M") + Localization.Get("Zeni_Weekly_Ranking_End");
		}
	}

	public void OnClickSwitch(UIButton btn)
	{
		SoundManager.PlaySE("ButtonPositive");
		// The tab is chosen by the button's position in btnSwitches: 0 is weekly, 1 is total, and
		// any other button is ignored.
		switch (btnSwitches.IndexOf(btn))
		{
			case 0:
				SwitchRanking(ZeniWeeklyRankingPanel.RankingType.Weekly);
				break;
			case 1:
				SwitchRanking(ZeniWeeklyRankingPanel.RankingType.Total);
				break;
			default:
				break;
		}
	}

	void SwitchRanking(ZeniWeeklyRankingPanel.RankingType type)
	{
		displayType = type;
		// The enum value doubles as the btnSwitches index: Weekly 0, Total 1.
		var index = (int)type;
		foreach (var btn in btnSwitches)
		{
			btn.defaultColor = btnSwitches.IndexOf(btn) == index ? Color.grey : Color.white;
			btn.GetComponent<UISprite>().color = btnSwitches.IndexOf(btn) == index ? Color.grey : Color.white;
		}

		// Old rows are destroyed before the request is sent. The grid is flagged for repositioning
		// because Destroy takes effect only at the end of the frame.
		foreach (Transform child in gridContents.GetChildList())
		{
			Destroy(child.gameObject);
		}
		gridContents.repositionNow = true;

		var parameters = new System.Collections.Generic.Dictionary<string, string>();

		parameters.Add("access_token", string.Empty + GameMaster.Instance.access_token);

		string request_string = string.Empty;

		switch (type)
		{
			case ZeniWeeklyRankingPanel.RankingType.Weekly:
				request_string += "/users/weekly_zenis_ranking";
				SetZeniWeeklyRankingEndDate();
				lblRanking.text = Localization.Get("Zeni_Weekly_Ranking_Title");
				break;
			case ZeniWeeklyRankingPanel.RankingType.Total:
				request_string += "/rankings/total_zenis";
				lblRankingEndDate.gameObject.SetActive(false);
				lblRanking.text = Localization.Get("Zeni_Total_Ranking_Title");
				break;
		}

		ApiManager.Request(this, request_string, parameters, response =>
		{
			var dataProvider = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)dataProvider["access_token"];

			// If "my_ranking" is missing or not a Dictionary<string, object>, the out-of-ranking
			// text is shown and the zeni label keeps its old text.
			var myInfo = dataProvider["my_ranking"] as Dictionary<string, object>;

			if (myInfo != null)
			{
				var myRank = (string)myInfo["rank"];

				switch (type)
				{
					case ZeniWeeklyRankingPanel.RankingType.Weekly:
						lblMyZeni.text = (string)myInfo["weekly_zenis"] + " " + Localization.Get("Zeni_Suffix");
						break;
					case ZeniWeeklyRankingPanel.RankingType.Total:
						lblMyZeni.text = (string)myInfo["zenis"] + " " + Localization.Get("Zeni_Suffix");
						break;
				}

				// An empty rank string means the player is not ranked.
				if (string.IsNullOrEmpty(myRank))
				{
					lblMyRank.text = Localization.Get("Zeni_Weekly_Ranking_Out");
				}
				else
				{
					lblMyRank.text = myRank + Localization.Get("Ranking_Suffix");
				}
			}
			else
			{
				lblMyRank.text = Localization.Get("Zeni_Weekly_Ranking_Out");
			}

			IList rankings = (IList)dataProvider["rankings"];
			SetRankingItem(rankings);
		});
	}

	public void Dissmiss()
	{
		if (OnDissmiss != null)
		{
			OnDissmiss();
		}
		SoundManager.PlaySE("CloseWindow");

		Destroy(gameObject);
	}

	public void DissmissNotSound()
	{
		if (OnDissmiss != null)
		{
			OnDissmiss();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Returns without changes for null. Each entry becomes a new row parented to the grid. The
	/// grid is then laid out and the scroll view, the grid's parent, is scrolled back to the start.
	/// </summary>
	public void SetRankingItem(IList listData)
	{
		if (listData != null)
		{
			foreach (IDictionary rankingData in listData)
			{
				var item = Instantiate(rankingPref);
				// The string.Empty + concatenation turns a null field into "". The zeni field
				// below is cast directly.
				var rankData = new System.Collections.Generic.Dictionary<string, string>
				{
					{"rank",string.Empty+rankingData["rank"]},
					{"user_id",string.Empty+rankingData["user_id"]},
					{"nickname",string.Empty+rankingData["nickname"]},
					{"superplayer_id",string.Empty+rankingData["superplayer_id"]},
				};
				// The zeni field is picked from the displayType field as it is when the response
				// arrives.
				switch (displayType)
				{
					case ZeniWeeklyRankingPanel.RankingType.Weekly:
						rankData.Add("zenis", (string)rankingData["weekly_zenis"]);
						break;
					case ZeniWeeklyRankingPanel.RankingType.Total:
						rankData.Add("zenis", (string)rankingData["zenis"]);
						break;
				}

				item.ZeniWeeklyRankingData = rankData;
				item.RankingSelected = SelectedUser;
				// Parenting with worldPositionStays false, followed by the scale and position
				// resets, places the row in grid space.
				item.transform.SetParent(gridContents.transform, false);
				GameObjectExtensions.ResetScale(item.gameObject);
				GameObjectExtensions.ResetLocalPosition(item.gameObject);
			}
			gridContents.Reposition();
			gridContents.repositionNow = true;
			gridContents.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
	}

	private void SelectedUser(Dictionary<string, string> value)
	{
		var user_id = value["user_id"];

		if (OnSelectedUser != null)
		{
			OnSelectedUser(user_id);
		}
	}

}


/// <summary>
/// Holds a Parts value with x and y coordinates. The constructor sets only parts, so x and y stay 0
/// until assigned.
/// </summary>
public class DropPartsData
{
    public Parts parts;
    public int x;
    public int y;

    public DropPartsData(Parts parts){
        this.parts = parts;
    }
}
