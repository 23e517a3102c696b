/*
 * Fetches the current event summary on start and fills a drop-event detail view from it, or
 * destroys itself when the response has no usable events dictionary. Show chooses between two
 * paths: it fills the detail view, or, when the event's view status is not "1", it opens the final
 * ranking straight away. Button handlers then request rewards or rankings for eventID or
 * beforeEventID and build scrollable lists from the JSON. rankingType is shared state:
 * ShowRankings sets it before its request, and the list builder and the close handler read it.
 * Every response handler also stores the returned access token back on GameMaster.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Jallerio;

public class EventDetailPanel : MonoBehaviour
{
	/// <summary>
	/// カテゴリ（0:なし 1:ドロップイベント)
	/// </summary>
	private enum Category{
		Empty,
		Drop
	}
    /// <summary>
    /// ランキング計算方法（0:イベント開催中のランキング, 1:イベントの最終ランキング, 2:前回のイベント結果）
    /// </summary>
    private enum RankingType{
        InSession = 0,
        Exit      = 1,
        Previous  = 2,
    }
    /// <summary>
    /// 現在のランキング計算方法
    /// </summary>
    private RankingType rankingType;
    /// <summary>
    /// カテゴリ
    /// </summary>
	private Category eventCategory = Category.Drop;
    /// <summary>
    /// 今表示しているイベントのID
    /// </summary>
    private string eventID;
    /// <summary>
    /// 前回のイベントID
    /// </summary>
    private string beforeEventID;
	/// <summary>
	/// カテゴリID
	/// </summary>
	private string eventCategoryID;
	/// <summary>
	/// その他情報
	/// </summary>
	private string rewardDetail;
	[Header("ドロップイベント")]
    public UILabel lblEventName;
    public UILabel lblLimitTime;
    public UITexture texMainBanner;
    public UILabel lblEventDetail;
    public UILabel lblNowPoint;
    public UILabel lblNextPoint;
    public UIButton btnPrevious;
	public List<UIPanel> typePanels = new List<UIPanel>();

	[Header("ドロップイベント/報酬画面")]
	public UIPanel panelReward;
	public UILabel lblRewardTitle;
	public UILabel lblRewardDetail;
	public EventRewardItem EventRewardItemPrefab;
	public UIScrollView svReward;
	public UIGrid gridReaward;

	[Header("ドロップイベント/ランキング")]
	public UIPanel panelRanking;
	public UILabel lblRankingName;
    public UILabel lblRankingTitle;
    public UILabel lblEventHeldPeriod;
    public UILabel lblEndEventMessage;// イベント終了時のメッセージ表示用
	public EventRankingItem EventRankingItemPrefab;
	public GameObject DotLinePrefab;
	public UIScrollView svRanking;

    void Start ()
    {
		// The panel and every type panel stay disabled until the summary response arrives, so
		// nothing appears half-filled.
		gameObject.GetComponent<UIPanel>().enabled = false;
		foreach(UIPanel panel in typePanels){
			panel.enabled = false;
		}

		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("access_token", GameMaster.Instance.access_token);

		// The summary request sends only the stored access token, and the callback replaces that
		// token with the one in the response before it checks the payload.
		ApiManager.Request(
			this, "/events/summary", dic, delegate( WWW response )
			{				
				IDictionary dict = Json.Deserialize( response.text ) as IDictionary;
				GameMaster.Instance.access_token = (string)dict[ "access_token" ];
                // events must be exactly Dictionary<string,object>, because the type is compared
                // with GetType. Any other IDictionary, or a missing key, leads to Dismiss.
                if (dict != null
                    && dict.Contains("events")
                    && dict["events"].GetType () == typeof(Dictionary<string,object>))
                {
					Show(dict);
				}else{
					Dismiss ();
				}
			} );
    }

	private void Show(IDictionary eventData){
		bool isUsed = true;
		// The panel moves to the DefaultUI layer and the player object moves to UI; Dismiss moves
		// the player back to DefaultUI.
		gameObject.GetComponent<UIPanel>().enabled = true;
		gameObject.ChangeLayer("DefaultUI");
		FindObjectOfType<PlayerControl>().gameObject.ChangeLayer("UI");
		IDictionary eventDic = eventData["events"] as IDictionary;
        IDictionary eventPointDic = eventData["event_point"] as IDictionary;
		eventID = eventDic["id"] as string;
		eventCategoryID = eventDic["event_category_id"] as string;
		// An empty category ID counts as 0 (Empty); otherwise it is parsed as an integer, and a
		// non-numeric ID throws FormatException. For Empty nothing more is filled in and no type
		// panel is enabled.
		eventCategory = (Category)(string.IsNullOrEmpty ( eventCategoryID )? 0 : int.Parse ( eventCategoryID ));
		if(eventCategory != Category.Empty){
			beforeEventID = eventDic ["before_event_id"] as string;
			// isUsed is always true here, so the previous-result button is visible exactly when
			// before_event_id is non-empty.
			btnPrevious.gameObject.SetActive(!string.IsNullOrEmpty( beforeEventID ) == isUsed);

			// Builds one "key : value" line for each non-null entry of both the event and point
			// dictionaries, then writes them all to the log in a single call.
			string debugString = string.Empty;
			foreach(object key in eventDic.Keys){
                if (eventDic[key] != null)
                {
                    debugString = debugString + key.ToString() + " : " + eventDic[key].ToString() + "\n";
                }
            }
			foreach(object key in eventPointDic.Keys){
                if (eventPointDic[key] != null)
                {
                    debugString = debugString + key.ToString() + " : " + eventPointDic[key].ToString() + "\n";
                }
            }
			Debug.Log (debugString);
			var viewStatus = eventDic ["view_status"] as string;
			// Only view status "1" fills the detail view. Any other value, including a missing
			// one, goes straight to the final ranking, and closing that ranking dismisses this
			// panel.
			if(viewStatus == "1"){
				var eventName = eventDic ["name"] as string;
				var eventDetail = eventDic ["detail"] as string;
				var eventImageName = eventDic ["image_path"] as string;
				var strLimitTime = eventDic ["event_limit"] as string;
				var rewardDetail = eventDic ["reward_detail"] as string;

				var strNowPoint = eventPointDic ["now_point"] as string;
				var strNextPoint = eventPointDic ["next_point"] as string;

				// Type panel 0 holds the drop-event detail layout.
				typePanels[0].enabled = true;
				lblEventName.text = !string.IsNullOrEmpty(eventName) ? eventName : string.Empty;
				lblEventDetail.text = !string.IsNullOrEmpty(eventDetail) ? eventDetail : string.Empty;

				// The banner texture is cleared first so the old image does not show while the new
				// one loads; the completion callback does nothing.
				texMainBanner.mainTexture = null;
				texMainBanner.LoadingTexture(
					eventImageName, delegate(){
					});

				// event_limit is a count of minutes; an empty value shows the ended label instead
				// of a remaining time.
				lblLimitTime.text = !string.IsNullOrEmpty(strLimitTime) ? LimitTime(strLimitTime) : "終了";
				// The "#,0" format adds group separators, so "12345" becomes "12,345" followed by
				// a subscript pt suffix; a missing value shows 0.
				lblNowPoint.text = !string.IsNullOrEmpty(strNowPoint) ? int.Parse(strNowPoint).ToString("#,0") + " [sub]pt[/sub]" : "0 [sub]pt[/sub]";
				// With no next threshold the line is blank instead of showing a goal.
				lblNextPoint.text = !string.IsNullOrEmpty(strNextPoint) ? "NEXT" + int.Parse(strNextPoint).ToString("#,0") + " [sub]pt[/sub]で\n報酬獲得！" : string.Empty;
				lblRewardDetail.text = !string.IsNullOrEmpty(rewardDetail) ? rewardDetail : string.Empty;
			}else{
                // 終了イベントは強制的に終了イベントランキングを表示
                ShowRankings(RankingType.Exit);
			}
		}
	}

    void Update ()
    {
			
    }

	/// <summary>
	/// Dismiss this instance.
	/// </summary>
	private void Dismiss(){
		// Destroy takes effect at the end of the frame, so the layer reset below still runs. Start
		// also reaches this when the summary was unusable, before Show ever changed the player's
		// layer.
		Destroy(gameObject);
		FindObjectOfType<PlayerControl>().gameObject.ChangeLayer("DefaultUI");
	}

	/// <summary>
	/// Raises the close button click event.
	/// </summary>
	public void OnClickClose(){
        SoundManager.PlaySE("CloseWindow");
		Dismiss ();
	}

	#region "初回クリアボーナス"
	/// <summary>
	/// Shows the rewards list.
	/// </summary>
	/// <param name="rewardsData">Rewards data.</param>
	private void ShowRewardsList(IList rewardsData){
		// Removes earlier rows and repositions the empty grid, adds one EventRewardItem per entry,
		// then repositions again and resets the scroll view position.
		panelReward.gameObject.SetActive(true);
		panelReward.ChangeLayer("DefaultUI");
		gridReaward.gameObject.DestroyChild();
		gridReaward.Reposition();

		foreach(IDictionary data in rewardsData){
			EventRewardItem reward = Instantiate(EventRewardItemPrefab);
			reward.RewardData = data;
			// Each row is reparented under the grid and given unit scale and zero local position,
			// so only the grid's Reposition decides where it sits.
			NGUITools.AddChild(gridReaward.gameObject, reward.gameObject);
			reward.gameObject.ResetScale();
			reward.gameObject.ResetLocalPosition();
		}

		gridReaward.Reposition();
		svReward.ResetPosition();
	}

	public void OnClickRewardsList(){
        SoundManager.PlaySE("ButtonPositive");
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		// Rewards are requested for the event now shown; the list opens only if the response
		// contains a rewards key.
		dic.Add ("event_id", eventID);

		ApiManager.Request(
			this, "/events/rewards", dic, delegate( WWW response )
			{
				IDictionary dict = Json.Deserialize( response.text ) as IDictionary;
				GameMaster.Instance.access_token = (string)dict[ "access_token" ];
				if (dict != null
					&& dict.Contains("rewards"))
				{
					ShowRewardsList (dict["rewards"] as IList);
				}
			} );
	}

	public void OnClickDismissRewardsList(){
		SoundManager.PlaySE("CloseWindow");
		panelReward.gameObject.SetActive(false);
	}
	#endregion

	#region "ランキング"
    /// <summary>
    /// ランキングリストを閉じたときの処理
    /// </summary>
    public void OnClickDismissRankingsList()
    {
        SoundManager.PlaySE("CloseWindow");
        panelRanking.gameObject.SetActive(false);
        // Show opens the final ranking only when it skipped the detail view, so closing that
        // ranking also closes this whole panel. The other two ranking types close back to the
        // detail view.
        if (this.rankingType == RankingType.Exit)
        {
            // 終了イベントランキングの場合は、EventDetailPanelを削除
            Dismiss();
        }
    }

	/// <summary>
	/// Places one row at posY and returns the y for the next row. A ranking row uses 50 units. A
	/// null rankData instead adds a dotted separator 10 units higher and moves 30 down in total.
	/// Starting from 0: own rank at 0, separator at -40, first ranking at -80, next at -130.
	/// </summary>
	private float AddRankData(float posY, IDictionary rankData = null){
		if (rankData != null) {
			EventRankingItem ranking = Instantiate (EventRankingItemPrefab);
			ranking.RankData = rankData;
			NGUITools.AddChild (svRanking.gameObject, ranking.gameObject);
			ranking.gameObject.ResetScale ();
			ranking.gameObject.ResetLocalPosition ();
			Vector2 position = ranking.transform.localPosition;
			position.y = posY;
			ranking.transform.localPosition = position;
			posY -= 50;
		} else {
			GameObject dotLineObject = Instantiate (DotLinePrefab);
			dotLineObject.gameObject.ChangeLayer ("DefaultUI");
			NGUITools.AddChild (svRanking.gameObject, dotLineObject.gameObject);
			dotLineObject.gameObject.ResetScale ();
			dotLineObject.gameObject.ResetLocalPosition ();
			posY += 10;
			Vector2 position = dotLineObject.transform.localPosition;
			position.y = posY;
			dotLineObject.transform.localPosition = position;
			posY -= 40;
		}
		return posY;
	}

	private void ShowRankingsList(IDictionary rankingData){
		panelRanking.gameObject.SetActive(true);
		panelRanking.ChangeLayer("DefaultUI");
        // The in-session ranking hides the ended message and the held period and centres the
        // title. The final and previous rankings show both and left-align the title.
        switch (rankingType)
        {
            case RankingType.InSession:
                this.lblEndEventMessage.enabled = false;
                this.lblEventHeldPeriod.enabled = false;
                this.lblRankingTitle.alignment = NGUIText.Alignment.Center;
                break;
            default:
                this.lblEndEventMessage.enabled = true;
                this.lblEventHeldPeriod.enabled = true;
                this.lblRankingTitle.alignment = NGUIText.Alignment.Left;
                break;
        }
		// Old rows are removed and the y counter restarts at 0 on every call, so opening the list
		// again never stacks rows.
		svRanking.gameObject.DestroyChild();
		svRanking.ResetPosition();
		float posY = 0f;

		// The player's own row comes first, with a separator under it, but only when it is present
		// and non-empty.
		if (rankingData.Contains ("my_ranking")) {
			IDictionary myRank = rankingData ["my_ranking"] as IDictionary;
			if (myRank != null && myRank.Count > 0) {
				posY = AddRankData (posY, myRank);
				posY = AddRankData (posY);
			}
		}

		if (rankingData.Contains ("rankings")) {
			IList ranks = rankingData ["rankings"] as IList;
			if (ranks != null && ranks.Count > 0) {
				foreach (IDictionary data in ranks) {
					posY = AddRankData (posY, data);
				}
			}
			svRanking.ResetPosition ();
		}

		// The period line changes only when both dates are present. Each date is parsed, formatted
		// with the "M" month-and-day pattern of Common.GetCultureInfo, and the two are joined with
		// a wave dash; otherwise the earlier text stays.
		if (rankingData.Contains ("events")) {
			IDictionary eventData = rankingData ["events"] as IDictionary;
			if (eventData != null && eventData.Count > 0) {
				string eventName = eventData ["name"] as string;
				string startDate = eventData ["start_date"] as string;
				string endDate = eventData ["end_date"] as string;
				lblRankingName.text = !string.IsNullOrEmpty(eventName) ? eventName : string.Empty;
				if (!string.IsNullOrEmpty (startDate) && !string.IsNullOrEmpty (endDate)) {
					startDate = DateTime.Parse (startDate).ToString ("M", Common.GetCultureInfo ());
					endDate = DateTime.Parse (endDate).ToString ("M", Common.GetCultureInfo ());
					lblEventHeldPeriod.text = startDate + "〜" + endDate;
				}
			}
		}
	}

	/// <summary>
	/// ランキングを表示するメソッド
	/// </summary>
	/// <param name="type">表示種類</param>
	private void ShowRankings(RankingType type){

		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic.Add ("access_token", GameMaster.Instance.access_token);
        string targetEventID = string.Empty;
		// The type is stored before the request so the response handler and the close handler know
		// which ranking is open. Previous targets beforeEventID; InSession and Exit both use the
		// current eventID.
		this.rankingType = type;
		switch (this.rankingType) {
            case RankingType.Previous:
                targetEventID = this.beforeEventID;
                break;
            default:
                targetEventID = this.eventID;
                break;
		}
		dic.Add ("event_id", targetEventID);

		ApiManager.Request(
			this, "/events/user_ranking", dic, delegate( WWW response )
			{
				IDictionary dict = Json.Deserialize( response.text ) as IDictionary;
				GameMaster.Instance.access_token = (string)dict[ "access_token" ];
				if (dict != null)
				{
					ShowRankingsList (dict);
				}
			} );
	}

	/// <summary>
	/// Raises the click acquisition ranking event.
	/// </summary>
	public void OnClickAcquisitionRanking(){
		SoundManager.PlaySE("ButtonPositive");
		ShowRankings (RankingType.InSession);
	}

	/// <summary>
	/// Raises the on click previous event result event.
	/// </summary>
	public void OnClickPreviousEventResult(){
		SoundManager.PlaySE("ButtonPositive");
		ShowRankings (RankingType.Previous);
	}
	#endregion

	/// <summary>
	/// プレイ画面へ推移する
	/// </summary>
	public void OnClickMovePlay(){
		SoundManager.PlaySE("ButtonPositive");
		FadeManager.LoadLevel ("Select");
	}

	/// <summary>
	/// 冒険マップに移動する
	/// </summary>
	public void OnClickMoveJourney(){
		SoundManager.PlaySE("ButtonPositive");
	}

	/// <summary>
	/// Converts a count of minutes into one truncated unit: "1500" (1 day 1 hour) shows 1 day, "90"
	/// shows 1 hour, and "30" shows 30 minutes. A value of minus one minute or less passes no
	/// branch, so only the prefix is returned; a non-numeric string throws.
	/// </summary>
	private string LimitTime(string strMinutesTime){
		TimeSpan limitTime = TimeSpan.FromMinutes(double.Parse(strMinutesTime));
		string time = "残り ";

		if(limitTime.Days > 0){
			time = time + limitTime.Days + "日";
		}
		else if(limitTime.Hours > 0){
			time = time + limitTime.Hours + "時間";
		}
		else if(limitTime.Minutes >= 0){
			int minute = 0;
			if(limitTime.Minutes >= 0){
				 minute = limitTime.Minutes;
			}

			time = time + minute + "分";
		}
		return time;
	}
}
