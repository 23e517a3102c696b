/*
 * Fills one ranking row from a dictionary of rank, nickname and points each time RankData is
 * assigned.
 */
using System.Collections;

using UnityEngine;

public class EventRankingItem : MonoBehaviour
{
	public UISprite spCrown;
	public UILabel lblRank;
	public UILabel lblName;
	public UILabel lblPoint;

	private IDictionary rankData;
	public IDictionary RankData
	{
		get { return rankData; }
		set 
		{ 
			rankData = value;
			// Rank "1" enables the crown sprite and other ranks leave it as it is. An empty rank
			// shows "-.".
			string rank = rankData["rank"] as string;
			if(!string.IsNullOrEmpty(rank)){
				if(rank == "1"){
					spCrown.enabled = true;
				}
				lblRank.text = int.Parse(rank).ToString("#,0") + ".";
			}else{
				lblRank.text = "-.";
			}
			string name = rankData["nickname"] as string;
			lblName.text = !string.IsNullOrEmpty(name) ? name : string.Empty;
			string point = rankData["points"] as string;
			lblPoint.text = !string.IsNullOrEmpty(point) ? int.Parse(point).ToString("#,0") + " [sub]pt[/sub]" : "0 [sub]pt[/sub]";
		}
	}
}
