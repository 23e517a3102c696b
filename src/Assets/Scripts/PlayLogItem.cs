/*
 * Draws one play-log row: a player's icon, name and clear time. SetBestLogData copies the "best"
 * fields of a record into the keys SetLogData reads, so both kinds of record use the same display
 * code.
 */
using UnityEngine;

using Utilities.Jallerio;

using System.Collections;
using System.Collections.Generic;

public class PlayLogItem : MonoBehaviour
{
	public UISprite imgIcon;
	public UITexture texIcon;
	public UILabel lblName;
	public UILabel lblTime;
	
	public void SetBestLogData(IDictionary bestData)
	{
		
		Dictionary<string, string> logData = new Dictionary<string, string>();
		// Values that are not strings become null through "as"; a null cleartime is replaced with
		// an empty string.
		logData.Add("superplayer_id" ,bestData["best_superplayer_id"] as string);
		logData.Add("username", bestData["besttime_username"] as string);
		
		string movieID = bestData["besttime"] as string;
		logData.Add("cleartime", movieID!=null ? movieID : "");
		
		SetLogData(logData);
	}
	
	public void SetLogData(IDictionary logData)
	{
		int superplayerID = 0;
		// The icon texture is loaded only for an id that parses as a nonzero integer; otherwise
		// the sprite icon stays as it is.
		if (int.TryParse((string)logData["superplayer_id"], out superplayerID)) {
			if (superplayerID != 0) {
				imgIcon.gameObject.SetActive(false);
				texIcon.LoadingTexture("/superplayer_icon/"+superplayerID+".png");
			}
		}
		
		lblName.text = (string)logData["username"];
		
		string movieID = (string)logData["cleartime"];
		// A null or empty time shows the placeholder "--:--:--.--".
		if (!string.IsNullOrEmpty(movieID)) {
			lblTime.text = movieID;
		} else {
			lblTime.text = "--:--:--.--";
		}
	}

}
