/*
 * Draws one row of a zeni ranking from a string dictionary with the keys "rank", "nickname" and
 * "zenis". Assigning ZeniWeeklyRankingData fills all three labels at once, and first place is
 * drawn yellow with an outlined name. A click hands the same dictionary to the RankingSelected
 * callback.
 */
using System.Collections.Generic;
using Jallerio.Remake.UI;
using UnityEngine;
using Utilities.Nintsuku;

public class ZeniWeeklyRankingItem : MonoBehaviour
{
	public UILabel lblRank;
	public UILabel lblUserName;
	public UILabel lblZeni;

	
	private ZeniWeeklyRankingDataDelegate rankingSelected;

	private Dictionary<string, string> zeniWeeklyRankingData;
	public ZeniWeeklyRankingDataDelegate RankingSelected
	{
		set { rankingSelected = value; }
	}

	private string BBCodeYellow = "[FFFF00]";
	private string BBCodeBlack = "[000000]";
	private string BBCodeEnd = "[-]";

	public Dictionary<string, string> ZeniWeeklyRankingData
	{
		get { return zeniWeeklyRankingData; }
		set
		{
			zeniWeeklyRankingData = value;
			lblRank.text = setColorFiller(zeniWeeklyRankingData["rank"], zeniWeeklyRankingData["rank"] + Localization.Get("Ranking_Suffix"));
			// Rank "3" with nickname "abc" gives "[000000]abc[-]". Rank "1" gets the yellow code
			// instead of black.
			lblUserName.text = setColorFiller(zeniWeeklyRankingData["rank"], zeniWeeklyRankingData["nickname"], BBCodeBlack);
			if (zeniWeeklyRankingData["rank"] == "1")
			{
				lblUserName.effectStyle = UILabel.Effect.Outline;
			}
			lblZeni.text = zeniWeeklyRankingData["zenis"] + " " + Localization.Get("Zeni_Suffix");
		}
	}

	/// <summary>
	/// The rank test comes first, so first place is yellow whatever bb_code is passed. An empty
	/// bb_code returns the text untouched, which is why the rank label of other places has no
	/// colour code.
	/// </summary>
	private string setColorFiller(string rank, string text, string bb_code = "")
	{
		if (rank == "1")
		{
			return BBCodeYellow + text + BBCodeEnd;
		}
		if (bb_code != string.Empty)
		{
			return bb_code + text + BBCodeEnd;
		}
		return text;
	}



	public void OnClickRanking()
	{
		SoundManager.PlaySE("ButtonPositive");
		// The callback is optional; without it a click only plays the sound.
		if (rankingSelected != null)
		{
			rankingSelected(zeniWeeklyRankingData);
		}
	}
}
