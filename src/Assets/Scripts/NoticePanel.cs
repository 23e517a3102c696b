/*
 * Displays two lists in one scrolling grid: news items loaded from a JSON file, and a game log
 * built from five API requests made one after another. ShowLog starts the chain SetFollowLog →
 * SetFollowerLog → SetNewGameLog → SetTrialGameLog → SetGamePlayCountLog → ShowLogList. Each step
 * adds entries to LogDataList through AddFilteringLog, and each response's access_token is stored
 * for the next request. Choosing a news item opens the detail panel and a help web view. The web
 * view is destroyed when the detail panel is disabled or this panel is destroyed.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Utilities.Jallerio;
using Utilities.Jallerio.Social;

using Analytics;

using WWWKit;

using UniRx;
using UniRx.Triggers;

public class NoticePanel : MonoBehaviour
{
	// Inspector
	
	public NoticeItem noticePref;
	public LogItem logPref;
	public NoticeTab tab;
	public UIGrid gridContents;
	public UIScrollView scrollView;
	/// <summary>
	/// Filled by all five log requests and drawn only once, in ShowLogList; ShowLog replaces it so
	/// entries from an earlier view are not shown again.
	/// </summary>
	List<LogData> LogDataList = new List<LogData>();
	/// <summary>
	/// Filled by SetFollowLog before SetNewGameLog runs, so a followed user's new games appear only
	/// because of this call order.
	/// </summary>
	List<string> FollowUserIds = new List<string>();
	double ShowLogTotalDays = 7L; // 表示するログの日数指定（7日以上前のものは、クライアントサイドのフィルタリングで表示しない）
	public NoticeDetailPanel noticeDetailPanel;
	public UIButton TabInformation;
	public UIButton TabLog;
	public WebViewSizeSource webViewSizeSource;
	/// <summary>
	/// Scratch values that each AddFilteringLog call overwrites; only the copy kept in LogData.ts
	/// outlives a call.
	/// </summary>
	private DateTime CreatedDateTime;
	private TimeSpan NowTimeSpan;

	public GameObject banner;
	
	/// <summary>
	/// Holds at most one web view: ShowDetailPanel creates it only while this is empty, and
	/// OnNoticeDetailPanelDisable and OnDestroy destroy it.
	/// </summary>
	private GameObject webView;

	
	void OnDestroy()
	{
		UnityEngine.Object.Destroy (webView);
    }
	
	/// <summary>
	/// Each time the detail panel is disabled, the web view is destroyed; the subscription ends
	/// when this object is destroyed.
	/// </summary>
	void Start()
	{
		noticeDetailPanel.OnDisableAsObservable()
			.TakeUntilDestroy(this.gameObject)
				.Subscribe(_ => { 
			OnNoticeDetailPanelDisable();
		});
	}
	
	/// <summary>
	/// Clears the item's news flag before Show rebuilds the news list, so the rebuilt item reads
	/// the cleared flag through Common.GetNewsFlag; the header badge is set to 0.
	/// </summary>
	private void ShowDetailPanel(Dictionary<string, string> value)
	{
		Common.SetNewsFlag(value["news_id"], 0);
		GameMaster.Header.Notice.SetNoticeBadge(0);

		noticeDetailPanel.Show(value);
		this.Show();

		// Unity's null check on a destroyed object makes this true again after the web view is
		// destroyed, so the next selection creates a new one.
		if (!webView) {
			webView = DialogManager.ShowHelpWebView(value["url"], transform.parent.gameObject, 0, null, webViewSizeSource).gameObject;
		}
	}
	
	// 表示
	public void Show()
	{
		gameObject.SetActive(true);
		GetOriginalNews ();
		// The tab is set right away, but the news list appears only when the request completes.
		tab = NoticeTab.Information;
	}

	// ゲームログを表示する
	public void ShowLog(){
		tab = NoticeTab.Log;
		
		// お知らせをリセット
		foreach(Transform child in gridContents.GetChildList()) {
			Destroy(child.gameObject);	
		}
		
		// データの初期化
		LogDataList = new List<LogData>();
		FollowUserIds = new List<string>();
		// Starts the request chain; nothing is drawn until the last request reaches ShowLogList.
		SetFollowLog();
	}
	
	// ログデータの作成
	void AddFilteringLog(string title, string created){
		// Keeps only entries whose age is under ShowLogTotalDays; for example, an entry created
		// 3.5 days ago has TotalDays 3.5 and is kept, and one 8 days old is dropped. The age is
		// stored so ShowLogList can sort by it.
		CreatedDateTime = DateTime.Parse(created);
		NowTimeSpan = DateTime.Now.Subtract(CreatedDateTime);
		
		// 指定日数以内のデータを取得 
		if (NowTimeSpan.TotalDays < ShowLogTotalDays) {
			LogData item = new LogData();
			item.title = title;
			item.created = created;
			item.ts = NowTimeSpan;
			LogDataList.Add(item);
		}
	}
	
	// Follow
	void SetFollowLog() {
		var postParams = new Dictionary<string, string>();
		// The token is read when each request is built, so it must already hold the value returned
		// by the previous step.
		postParams.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		ApiManager.Request(this, "/users/follow_list", postParams, delegate(WWW response) {
			IDictionary data = (IDictionary)Json.Deserialize(response.text);
			// The server returns a token with each response, and it replaces the stored one before
			// the next request is sent.
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)data["access_token"];
			IList follows = (IList)data["follows"];
			foreach (IDictionary d in follows) {
				// Follow中のユーザーのリスト
				FollowUserIds.Add((string)d["user_id"]);
				AddFilteringLog (Localization.Get("Log_Follow_Done").Replace("%%USERNAME%%", "" + (string)d["username"]), (string)d["created"]);
			}
			// Called only from the success callback, so the next request starts after this one's
			// entries are added.
			SetFollowerLog ();
		}, null);
	}
	
	// Follower
	void SetFollowerLog() {
		var postParams = new Dictionary<string, string>();
		postParams.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		ApiManager.Request(this, "/users/follower_list", postParams, delegate(WWW response) {
			IDictionary data = (IDictionary)Json.Deserialize(response.text);
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)data["access_token"];
			IList followers = (IList)data["followers"];
			foreach (IDictionary d in followers) {
				// Followを受けたユーザーのリスト
				AddFilteringLog (Localization.Get("Log_Follower_Done").Replace("%%USERNAME%%", "" + (string)d["username"]), (string)d["created"]);
			}
			SetNewGameLog ();
		}, null);
	}
	
	// Follow中ユーザーの新規ゲーム登録一覧
	void SetNewGameLog() {
		var postParams = new Dictionary<string, string>();
		postParams.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		postParams.Add("like_ranking", "0");
		ApiManager.Request(this, "/games/ranking", postParams, delegate(WWW response) {
			// Wrapping the body in brackets turns the single JSON object into a one-element list;
			// the loop below then takes that element's "ranking" entry.
			IList dataList = (IList)Json.Deserialize("["+response.text+"]");
			IDictionary data = (IDictionary)Json.Deserialize(response.text);
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)data["access_token"];
			
			Dictionary<string, object> rankingData = null;
			IList newRanking = null;
			
			foreach ( IDictionary item in dataList )
			{
				rankingData = item["ranking"] as Dictionary<string, object>;
			}
			
			// Picks the list stored under the "new" key of the ranking object.
			foreach ( KeyValuePair<string, object> item in rankingData )
			{
				if (item.Key == "new") {
					newRanking = (IList)item.Value;
				}
			}
			
			foreach (IDictionary d in newRanking) {
				// Adds a game only when its user_id was collected in SetFollowLog.
				if (Array.IndexOf (FollowUserIds.ToArray(), (string)d["user_id"]) >= 0) {
					AddFilteringLog (Localization.Get("Log_Follower_Game").Replace("%%USERNAME%%", "" + (string)d["username"]).Replace("%%NAME%%", "" + (string)d["name"]), (string)d["created"]);
				}
			}
			SetTrialGameLog ();
		}, null);
	}
	
	// 初めて遊んだゲーム
	void SetTrialGameLog() {
		var postParams = new Dictionary<string, string>();
		postParams.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		ApiManager.Request(this, "/logs/trial", postParams, delegate(WWW response) {
			IDictionary data = (IDictionary)Json.Deserialize(response.text);
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)data["access_token"];
			
			IList trials = (IList)data["trials"];
			foreach ( IDictionary d in trials )
			{
				AddFilteringLog (Localization.Get("Log_First_Clear").Replace("%%USERNAME%%", "" + (string)d["username"]).Replace("%%NAME%%", "" + (string)d["name"]), (string)d["created"]);
			}
			SetGamePlayCountLog ();
		}, null);
	}
	
	// ユーザーが遊んだゲームリスト
	void SetGamePlayCountLog() {
		var postParams = new Dictionary<string, string>();
		postParams.Add("access_token", "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		ApiManager.Request(this, "/boxes/history", postParams, delegate(WWW response) {
			IDictionary data = (IDictionary)Json.Deserialize(response.text);
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)data["access_token"];
			
			IList presents = (IList)data["presents"];
			string logTitle = string.Empty;
			foreach ( IDictionary d in presents)
			{
				logTitle = GetGamePlayCountTitle(d);
				if (logTitle.Length > 0) {
					AddFilteringLog (logTitle, (string)d["created"]);
				}
			}

			// Last step of the chain; only here are the collected entries drawn.
			ShowLogList();
		}, null);
	}
	
	// くずしメッセージ取得
	private string GetGamePlayCountTitle(IDictionary box){
		// Only these message keys produce a title. Any other key returns an empty string, which
		// the caller skips. Line breaks in the localized text are removed so the title fits on one
		// line.
		switch((string)box["message"]){
		case "UserPlay10":
		case "UserPlay50":
		case "UserPlay100":
		case "UserPlay250":
		case "UserPlay500":
		case "UserPlay1000":
		case "UserPlay2000":
		case "UserPlay5000":
		case "UserPlay10000":
		case "UserFavorite":
			return Localization.Get((string)box["message"]).Replace("%%NAME%%", "" + box["name"]).Replace("\n", "");
		}
		return string.Empty;
	}
	
	// ログリストの表示
	private void ShowLogList() {
		//ログの表示
		LogDataList.Sort((a,b) => (int)a.ts.TotalSeconds - (int)b.ts.TotalSeconds);
		foreach (LogData d in LogDataList) {
			LogItem item = Instantiate(logPref);
			item.LogData = new Dictionary<string, string> {
				{ "date", "" + DateTime.Parse(d.created).GetLastTime() },
				{ "title", "" + d.title }
			};
			NGUITools.AddChild(gridContents.gameObject, item.gameObject);
			item.gameObject.ResetScale();
			item.gameObject.ResetLocalPosition();
		}
		
		// The grid is flagged to lay out its new children, and the scroll view is reset; the
		// scrollbars are refreshed 0.1 seconds later.
		gridContents.repositionNow = true;
		scrollView.ResetPosition();
		scrollView.Invoke("UpdateScrollbars",0.1f);
	}
	
	// お知らせの取得
	public void GetOriginalNews() {
		// With no connection, an error dialog is shown that can call this method again.
		if (!ApiManager.CanConnectNetworlk()) {
			ApiManager.ShowConnectErrorDialog(() => GetOriginalNews());
			return;
		}
		
		// The URL is built from the current time in yyMMddhhmmss form, so it changes from call to
		// call.
		WWWClient client = new WWWClient(this, S3Urls.NewsJsonUrl(DateTime.Now.ToString("yyMMddhhmmss")));
		client.Timeout = (float)ApiManager.DefaultTimeOut.TotalSeconds;
		client.OnDone = delegate(WWW www) {
			// お知らせの初期化
			foreach(Transform child in gridContents.GetChildList()) {
				Destroy(child.gameObject);	
			}
			
			// Wrapping the body in brackets lets it hold one JSON object or several
			// comma-separated ones; each becomes one news item.
			IList news = (IList)Json.Deserialize("["+www.text+"]");
			foreach (IDictionary n in news) {
				// お知らせの追加
				NoticeItem o = Instantiate(noticePref);
				o.transform.SetParent(gridContents.transform);
				NoticeItem item = o;
				item.NoticeData = new Dictionary<string, string>
				{
					{ "message_id", "" },
					{ "message", (string)n["message"] },
					{ "news_id", "" + (string)n["news_id"] },
					{ "date", "" + (string)n["date"] },
					{ "title", "" + (string)n["title"] },
					{ "url", "" + (string)n["url"] },
					{ "new", "" + Common.GetNewsFlag((string)n["news_id"]) }
				};

				// Selecting the item goes to ShowDetailPanel with this dictionary.
				item.NoticeSelected += new NoticeDataDelegate(ShowDetailPanel);
				item.gameObject.ResetScale();
				item.gameObject.ResetLocalPosition();
				// Each new item is moved to the front, so items are shown in the reverse of their
				// order in the file.
				item.transform.SetSiblingIndex(0);
			}
			
			gridContents.repositionNow = true;
			scrollView.ResetPosition();
			scrollView.Invoke("UpdateScrollbars",0.1f);
			
		};
		
		// Both a failed request and a disposed client show the same retry dialog.
		client.OnFail = delegate(WWW www) {
			ApiManager.ShowConnectErrorDialog(() => GetOriginalNews());
		};
		client.OnDisposed = delegate() {
			ApiManager.ShowConnectErrorDialog(() => GetOriginalNews());
		};
		client.Request();
	}

	public void ReloadMessages()
	{
	}

	// ボタンコールバック
	public void OnClickClose()
	{
		SoundManager.PlaySE("CloseWindow");
		
		// Only hides the panel; the web view is not destroyed here.
		gameObject.SetActive(false);
	}
	
	void OnNoticeDetailPanelDisable()
	{	
		UnityEngine.Object.Destroy (webView);
	}

}
