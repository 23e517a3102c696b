/*
 * Drives the world selection screen: it fetches world lists from the game API, stores them in
 * GameMaster's shared lists, and fills per-tab UIGrid containers with item prefabs. Tab changes go
 * through ChangeTab and GetList. These reset page numbers and, on refresh, clear the cached lists,
 * so the matching Get method requests fresh data before starting the ShowWorldList coroutine.
 * Every request sends the stored access token, and each response callback writes the returned
 * token back, so a later request depends on the earlier callback having run. Search buttons fetch
 * named lists once, remember them with cache flags and pass them to the world list panel, most of
 * them trimmed to a few shuffled entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities.Nintsuku;

/// <summary>
/// Screen logic for the select scene. Its grids are indexed by the integer value of
/// GameMaster.SelectedSelectTab, so gridContents must be ordered to match that enum.
/// </summary>
public class SelectLogic : BaseLogic
{    
    public UIScrollView mainScrollView;
    public UIScrollBar scrollBar;

    /// <summary>
    /// One grid per tab, indexed by (int)SelectLogicTab. ShowWorldList and the follow list add
    /// items under the grid of the current tab.
    /// </summary>
    public List<UIGrid> gridContents = new List<UIGrid>();
    public GameObject worldSelectItemPref;

    public GameObject followerSelectItemPref;

    public UIGrid gridTabOn; 
    public UIGrid gridTabOff; 

    public WorldDetailPanel detailPanel;

    public FollowerWorldListPanel worldListPanel;

    public UIButton btnCreatorRanking;
    public CreatorRankingPanel creatorRankingPanel;

    /// <summary>
    /// When true, world lists are shown in pages of 30 that grow as the scroll bar reaches its end.
    /// When false, the whole list is built in one coroutine.
    /// </summary>
    public bool isNewType = true;

    public UILabel searchIdLabel;
    
    /// <summary>
    /// Set while a paging pass of ShowWorldList runs, so ChangeScrollValue cannot start a second
    /// pass over the same grid.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// The cache flags below mark which search lists have already been fetched. GetList(true) on
    /// the Search tab clears them all, which forces a new request on the next button press.
    /// </summary>
    [HideInInspector]
    public bool SearchEasyCache = false;
    [HideInInspector]
    public bool SearchNomalCache = false;
    [HideInInspector]
    public bool SearchDifficultCache = false;
    [HideInInspector]
    public bool NotclearCache = false;
    [HideInInspector]
    public bool RandomCache = false;
    [HideInInspector]
    public bool HistoryCache = false;
    [HideInInspector]
    public bool PickupCache = false;
    [HideInInspector]
    public bool CreatorCache = false;

    /// <summary>
    /// Raw lists from the search endpoints. GetRandomList shuffles these in place, so their order
    /// changes on each display.
    /// </summary>
    private IList listEasy;
    private IList listNomal;
    private IList listDifficult;
    private IList listNotclear;
    private IList listRandom;
    private IList listHistory;
    private IList listPickup;
    private string PickupTitle = string.Empty;
    /// <summary>
    /// Largest number of entries GetRandomList returns.
    /// </summary>
    private int RandomLimit = 5;

    void Start()
    {
        // BGM
        SoundManager.PlayBGM( "Prepare", 0.9f);

        worldListPanel.gameObject.SetActive(false);

		GameMaster.SetHeader(true);

        // The scene load is requested, but Start keeps running the rest of the setup in the same
        // frame.
        if (!GameMaster.IsRegistedUser())
        {
            myLoadLevel("Profile");
        }
        // ゲームモード初期化
        GameMaster.SetGameMode(GameMode.PlayUser);

        // Refreshes the entry for the current world in the cached lists. The completion callback
        // does nothing here.
        UpdatePlayedWorldData(() =>
        {
            return;
        });

        // At bundle version 1.13 or below, the creator ranking button and panel are destroyed.
        // ShowCreator checks the same threshold, so it never touches the destroyed panel.
        if (SingletonMonoBehaviour<GameMaster>.Instance.BundleVersion <= 1.13f)
        {
            Destroy(btnCreatorRanking.gameObject);
            Destroy(creatorRankingPanel.gameObject);
        }
        else
        {
            creatorRankingPanel.OnSelectedUser = value =>
            {
                GameMaster.Header.IsEscapeMyPageShow = true;
            };
        }

        // Runs GetList(true) for the tab stored in GameMaster, so each visit to the scene starts
        // with freshly fetched data.
        OnClickRefresh();
    }

    public void OnclickStoryMode()
    {
    }

    void OnApplicationPause(bool pauseState)
    {
        // pauseState is false when the app resumes, so a pending shared search is picked up on
        // return to the foreground.
        if (!pauseState)
        {
            GetShareSearch();
        }
    }

	/// <summary>
	/// If no world is selected, completion runs at once. Otherwise it runs only inside the response
	/// callback, after that world's fresh data has replaced any entry with the same game_id in the
	/// New, Popular and Favorite lists. The Follow list is left as it is.
	/// </summary>
	private void UpdatePlayedWorldData(VoidDelegate completion = null)
	{
		if (WorldManager.GetWorldData () == null)
		{
			if (completion != null)
				completion ();
		}
		else
		{
			var fields = new Dictionary<string, string>();
			fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
			fields.Add("game_ids",        "" + WorldManager.GetWorldData().id);
			ApiManager.Request(this, "/games/search", fields, response => 
			{
				IDictionary responseJson = (IDictionary)Json.Deserialize (response.text);

				SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

				// The body is wrapped in brackets so it deserializes as a one-element list. The
				// loop then takes the games array from that single object.
				var responseList = (IList)Json.Deserialize ("[" + response.text + "]");
				IList rankingDict = null;
				foreach (IDictionary json in responseList)
				{
					rankingDict = (IList)json["games"];
				}

				var hoge = new List<Dictionary<string, string>>();
				IListExchangeToList(rankingDict, hoge);
				// Only the first returned game is used, because only one id was sent.
				Dictionary<string, string> worldData = hoge[0];

				if (GameMaster.WorldListNew != null)
				{
					// The match is by game_id string, and only the first matching index in each
					// list is replaced.
					var target = GameMaster.WorldListNew.FindIndex((obj)=> { return obj["game_id"] == worldData["game_id"];});
					if (target != -1) GameMaster.WorldListNew[target] = worldData;
				}
				if (GameMaster.WorldListPopular != null)
				{
					var target = GameMaster.WorldListPopular.FindIndex((obj)=> { return obj["game_id"] == worldData["game_id"];});
					if (target != -1) GameMaster.WorldListPopular[target] = worldData;
				}
				if (GameMaster.WorldListFavorite != null)
				{
					var target = GameMaster.WorldListFavorite.FindIndex((obj)=> { return obj["game_id"] == worldData["game_id"];});
					if (target != -1) GameMaster.WorldListFavorite[target] = worldData;
				}

				if (completion != null)
					completion ();
			});
		}
	}

    // カテゴリ切替
    public void OnClickTab(SelectLogicTab category)
    {
        SoundManager.PlaySE( "ButtonPositive");
        ChangeTab(category);
    }

    /// <summary>
    /// All five page counters are reset to 1, not just the one for the new tab, so every tab
    /// restarts from its first page after a switch.
    /// </summary>
    private void ChangeTab(SelectLogicTab tab)
    {
        GameMaster.SelectedSelectTab = tab;
        var selectedNum = (int)GameMaster.SelectedSelectTab;

        GameMaster.ListPageNumbers[0] = 1;
        GameMaster.ListPageNumbers[1] = 1;
        GameMaster.ListPageNumbers[2] = 1;
        GameMaster.ListPageNumbers[3] = 1;
        GameMaster.ListPageNumbers[4] = 1;

        GetList();
        GetShareSearch();
    }

    /// <summary>
    /// A pending shared search string is consumed once: it is deleted before use, so a later resume
    /// does not reopen the same world.
    /// </summary>
    private void GetShareSearch()
    {
        string search_world_id = Common.GetSearchString();
        if (search_world_id.Length > 0)
        {
            Common.DeleteSearchString(); // 使用したら空にする
            WorldData worldData = new WorldData();
            worldData.id = search_world_id;

            WorldManager.SetWorldData(worldData);

            string search_user_id = Common.GetShareUserID();

            // With a non-empty user id other than that literal, the string overload runs, which
            // only plays a sound. In every other case the WorldData overload selects the world and
            // its first stage.
            if (search_user_id != "nintsuku" && search_user_id != string.Empty)
            {
                SelectedWorld(search_user_id);
            }
            else
            {
                SelectedWorld(worldData);
            }
        }
    }

    /// <summary>
    /// Only the first two grids are toggled, each made active only when its index equals the
    /// current tab.
    /// </summary>
    public void GetList(bool isResetList = false)
    {
        // PC操作時にトグル、タブ切替用に設定。
        for (int i = 0; i < 2; i++)
        {
            gridContents[i].gameObject.SetActive((int)GameMaster.SelectedSelectTab == i);
        }

        // A reset sets the current tab to page 1 and destroys the grid's existing items. The
        // Search tab keeps its grid, and only its cached lists and flags are cleared below.
        if (isResetList)
        {
            GameMaster.ListPageNumbers[(int)GameMaster.SelectedSelectTab] = 1;
            if (GameMaster.SelectedSelectTab != SelectLogicTab.Search)
            {
                foreach (var tran in gridContents[(int)GameMaster.SelectedSelectTab].GetChildList())
                {
                    Destroy(tran.gameObject);
                }
                gridContents[(int)GameMaster.SelectedSelectTab].repositionNow = true;
            }

        }

        mainScrollView.ResetPosition();

        switch (GameMaster.SelectedSelectTab)
        {
            // New and Popular come from one ranking request, and that request runs only when
            // WorldListNew is null. Resetting Popular therefore clears WorldListNew to force the
            // fetch, and the response rebuilds both lists.
            case SelectLogicTab.New:
                if (isResetList) {
					GameMaster.WorldListNew = null;
					GameMaster.WorldListPopular = null;
				}
                GetNewRankingList();
                break;
            case SelectLogicTab.Popular:
				if (isResetList) {
					GameMaster.WorldListNew = null;
				}
                GetNewRankingList();
                break;
            case SelectLogicTab.Follow:
                if (isResetList) GameMaster.WorldListFollow = null;
                GetNewFollowList();
                break;
            case SelectLogicTab.Star:
                if (isResetList) GameMaster.WorldListFavorite = null;
                GetNewFavoriteList();
                break;
            // Nothing is fetched here. The Search tab's lists load through OnClickSearchSelect or
            // GetListByGameID.
            case SelectLogicTab.Search:
                if (isResetList)
                {
                    GameMaster.WorldListSearchDifficult = null;
                    SearchEasyCache = false;
                    SearchNomalCache = false;
                    SearchDifficultCache = false;
                    NotclearCache = false;
                    RandomCache = false;
                    HistoryCache = false;
                    PickupCache = false;
                    PickupTitle = string.Empty;
                }
                break;
        }
    }

    public void OnClickRefresh()
    {
        GetList(true);
    }

	/// <summary>
	/// Returns the cached list for the tabs that use ShowWorldList. Follow falls through to null,
	/// so ShowWorldList draws nothing for it, and the follow tab builds its items in
	/// GetNewFollowList instead.
	/// </summary>
	private List<Dictionary<string, string>> SelectedList()
	{
		switch (GameMaster.SelectedSelectTab)
		{
			case SelectLogicTab.New:
				return GameMaster.WorldListNew;
			case SelectLogicTab.Popular:
				return GameMaster.WorldListPopular;
			case SelectLogicTab.Star:
				return GameMaster.WorldListFavorite;
			case SelectLogicTab.Search:
				return GameMaster.WorldListSearchDifficult;
			default:
				break;
		}
		return null;
	}

    /// <summary>
    /// Coroutine that adds item prefabs for the current tab's list to that tab's grid. In paged
    /// mode it adds one page per call; otherwise it fills an empty grid with the whole list.
    /// </summary>
    [HideInInspector]
    public IEnumerator ShowWorldList()
    {
		var listData = SelectedList();

		var gridContant = gridContents [(int)GameMaster.SelectedSelectTab];
		var showPage = GameMaster.ListPageNumbers [(int)GameMaster.SelectedSelectTab];

		if (listData != null)
		{
			if (isNewType)
			{
				// A page is added only while the grid holds fewer items than the list and fewer
				// than showPage × 30. This makes a repeated call for the same page a no-op.
				if (gridContant.transform.childCount < listData.Count
					&& gridContant.transform.childCount < showPage * 30 )
				{
                    isLoading = true;

                    // The updating dialog stays up until the grid has had two frames to
                    // reposition, then it is dismissed.
                    DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Updating, string.Empty, string.Empty);
                    
                    dialog.Show();

					// Normally the end index is showPage × 30. When fewer than 30 items would
					// remain after that page, the end index is the whole list. Example with 75
					// items: page 1 adds 0–29; page 2 gets 75 − 60 = 15 < 30, so it adds 30–74.
					var limit = listData.Count - showPage * 30 < 30 ? listData.Count : 30 + (showPage - 1) * 30;

					for (int i = (showPage - 1) * 30; i < limit; i++)
					{
						Dictionary<string, string> detailData = listData[i];
						int game_id = int.Parse(detailData["game_id"]);
						GameObject worldItem = Instantiate(worldSelectItemPref) as GameObject;
						WorldSelectItem selectItem = worldItem.GetComponent<WorldSelectItem>();
						selectItem.SetWorldData(detailData, WorldSelectItem.TypeEnum.Search);
						selectItem.SelectedDelegate = new WorldSelectItem.SelectedDelegateEvent(SelectedWorld);
						if (worldItem)
						{
							worldItem.SetParent(gridContents[(int)GameMaster.SelectedSelectTab].gameObject);
							worldItem.ResetScale();
							worldItem.ResetLocalPosition();
							// 4つ以下の場合スクロールを動かないようにする
							worldItem.GetComponent<UIDragScrollView>().enabled = listData.Count > 4;
						}
					}

					// Waits one frame so the new children exist before the grid repositions.
					yield return null;

					gridContents[(int)GameMaster.SelectedSelectTab].repositionNow = true;
					if (showPage == 1)
					{
						mainScrollView.ResetPosition();
						mainScrollView.Invoke("UpdateScrollbars", 0.1f);
					}
					else
					{
						// Moves the scroll bar to where the previous content ended. For page 2
						// that is 1/2, and for page 3 it is 2/3.
						var b = (float)(showPage - 1) / (float)showPage;
						scrollBar.value = b;

						mainScrollView.Invoke("UpdatePosition", 0.1f);
					}
					// reposition wait
					yield return null;
					dialog.Dismiss(false);
                    isLoading = false;
				}
			}
			else
			{
				// This mode builds items only into an empty grid, so a grid that already has items
				// is just repositioned.
				if (gridContents[(int)GameMaster.SelectedSelectTab].transform.childCount == 0)
				{
					for (int count = 0; count < listData.Count; count++)
					{
						Dictionary<string, string> detailData = listData[count];
						int game_id = int.Parse(detailData["game_id"]);
						GameObject worldItem = Instantiate(worldSelectItemPref) as GameObject;
						WorldSelectItem selectItem = worldItem.GetComponent<WorldSelectItem>();
						selectItem.SetWorldData(detailData, WorldSelectItem.TypeEnum.Search);
						selectItem.SelectedDelegate = new WorldSelectItem.SelectedDelegateEvent(SelectedWorld);

						if (worldItem)
						{
							worldItem.SetParent(gridContents[(int)GameMaster.SelectedSelectTab].gameObject);
							worldItem.ResetScale();
							worldItem.ResetLocalPosition();
							// 4つ以下の場合スクロールを動かないようにする
							worldItem.GetComponent<UIDragScrollView>().enabled = listData.Count > 4;
						}
						// count / 25 equals 1 only for indices 25 through 49. For those, the grid
						// repositions and yields one frame after each item, and index 25 also
						// resets the scroll position. Items below 25 or from 50 upward are added
						// without yielding.
						if (count / 25 == 1)
						{
							gridContents[(int)GameMaster.SelectedSelectTab].repositionNow = true;
							gridContents[(int)GameMaster.SelectedSelectTab].Reposition();
							if (count == 25)
							{
								mainScrollView.ResetPosition();
							}
							yield return null;
						}
					}
				}
				mainScrollView.ResetPosition();

				gridContents[(int)GameMaster.SelectedSelectTab].repositionNow = true;
				mainScrollView.Invoke("UpdateScrollbars", 1.0f);
			}
		}
	}

    /// <summary>
    /// Requests the ranking only when the New list is missing. The response fills both WorldListNew
    /// and WorldListPopular from its "new" and "popular" keys, and then the current tab is shown.
    /// </summary>
    [HideInInspector]
    public void GetNewRankingList()
    {
        if (GameMaster.WorldListNew == null)
        {

			var fields = new Dictionary<string, string>();
			fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
			fields.Add("like_ranking",   "0");
			ApiManager.Request(this, "/games/ranking", fields, response => 
			{
				IDictionary responseJson = (IDictionary)Json.Deserialize (response.text);

				SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];


				var responseList = (IList)Json.Deserialize("[" + response.text + "]");

				Dictionary<string, object> rankingDict = null;

				foreach (IDictionary json in responseList) {
					// The ranking object is read with an as-cast to a string-keyed dictionary of
					// objects, from the single wrapped response element.
					rankingDict = json["ranking"] as Dictionary<string, object> ;
				}

				foreach (KeyValuePair<string,object> ranking in rankingDict)
				{
					if (ranking.Key == "new")
					{
						GameMaster.WorldListNew = new List<Dictionary<string, string>>();
						IListExchangeToList((IList)ranking.Value,GameMaster.WorldListNew);
					}
					else if (ranking.Key == "popular")
					{
						GameMaster.WorldListPopular = new List<Dictionary<string, string>>();
						IListExchangeToList((IList)ranking.Value,GameMaster.WorldListPopular);
					}
				}
				StartCoroutine(ShowWorldList());
			});
        }
        else
        {
            StartCoroutine(ShowWorldList());
        }
    }

	/// <summary>
	/// Appends one string-to-string dictionary per entry of ilist to list, without clearing it.
	/// Keys and values are converted with as string, so any non-string value becomes null.
	/// </summary>
	private void IListExchangeToList(IList ilist,List<Dictionary<string, string>> list)
	{
		foreach(IDictionary dic in ilist)
		{
			Dictionary<string , string> data = new Dictionary<string , string>();

			foreach(object key in dic.Keys){
				data.Add(key as string,dic[key] as string);
			}
			list.Add(data);
		}
	}

    public void GetNewFollowList()
    {
        // Builds follower items only when the grid is empty, then repositions and resets the
        // scroll view in both cases. The "" + concatenation turns a null field into an empty
        // string.
        VoidDelegate ShowFollowList = () =>
        {
            if (gridContents[(int)GameMaster.SelectedSelectTab].transform.childCount == 0)
            {
                Debug.Log("ShowFollowList");
                foreach (var detailData in GameMaster.WorldListFollow )
                {
                    GameObject worldItem = Instantiate(followerSelectItemPref) as GameObject;
                    FollowerSelectItem selectItem = worldItem.GetComponent<FollowerSelectItem>() as FollowerSelectItem;

                    worldItem.ChangeLayer("UI");
                    worldItem.SetParent(gridContents[(int)GameMaster.SelectedSelectTab].gameObject);
                    selectItem.FollowerData = new Dictionary<string, string>()
                    {
                        { "name", "" + detailData["username"] },
                        { "user_id", "" + detailData["user_id"] },
                        { "stage_count", "" + detailData["game_count"] },
                        { "follow_count", "" + detailData["follow_count"] },
                        { "superplayer_id", "" + detailData["superplayer_id"] },
                    };
                    // Selecting a follower's stage list opens the world list panel for that user
                    // id.
                    selectItem.StageListSelected = new StringDelegate(ShowFollowerWorldList);
                    selectItem.gameObject.ResetScale();
                    selectItem.gameObject.ResetLocalPosition();
                    selectItem.GetComponent<UIDragScrollView>().enabled = GameMaster.WorldListFollow.Count > 4;
                }
            }
            // reposition
            gridContents[(int)GameMaster.SelectedSelectTab].repositionNow = true;
            mainScrollView.ResetPosition();
            mainScrollView.Invoke("UpdateScrollbars", 1.0f);
        };


        if (GameMaster.WorldListFollow == null)
        {
			var fields = new Dictionary<string, string>();
			fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
			ApiManager.Request(this, "/users/follow_list", fields, response => 
			{
				IDictionary responseJson = (IDictionary)Json.Deserialize (response.text);

				SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

				IList followArray = (IList)responseJson["follows"];
				GameMaster.WorldListFollow = new List<Dictionary<string, string>>();

				IListExchangeToList(followArray,GameMaster.WorldListFollow);

				ShowFollowList();
			});
        }
        else
        {
            ShowFollowList();
        }
    }

    private void ShowFollowerWorldList(string user_id)
    {
        SoundManager.PlaySE( "ButtonPositive");
        worldListPanel.Show(user_id);
    }

    /// <summary>
    /// Dispatches on the clicked button's GameObject name. A name not listed here does nothing.
    /// </summary>
    public void OnClickSearchSelect(Transform transform)
    {
        if (transform.name == "easy" || transform.name == "nomal" || transform.name == "difficult")
        {
            ShowDifficult(transform.name);
        }
        else if (transform.name == "notclear")
        {
            ShowNotclear();
        }
        else if (transform.name == "random")
        {
            ShowRandom();
        }
        else if (transform.name == "history")
        {
            ShowHistory();
        }
        else if (transform.name == "pickup")
        {
            ShowPickup();
        }
        else if (transform.name == "creator")
        {
            ShowCreator();
        }
    }
        
    /// <summary>
    /// Always includes the access token. The three difficulty names add a range pair; easy covers
    /// 80.00–100.00, nomal 50.00–79.99 and difficult 0.01–49.99. Any other name gets no range
    /// fields.
    /// </summary>
    public Dictionary<string,string> GetSearchParam(string search_name)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
        if (search_name == "easy")
        {
            fields.Add("range_start",       "80.00");
            fields.Add("range_end",         "100.00");
        }
        else if(search_name == "nomal")
        {
            fields.Add("range_start",       "50.00");
            fields.Add("range_end",         "79.99");
        }
        else if(search_name == "difficult")
        {
            fields.Add("range_start",       "0.01");
            fields.Add("range_end",         "49.99");
        }

        return fields;
    }

    /// <summary>
    /// Fetches the named difficulty list on its first use and marks its cache flag. Both paths end
    /// in ShowDifficultRandom, which shows up to RandomLimit shuffled entries.
    /// </summary>
    public void ShowDifficult(string name)
    {
        if (ValidDifficultCache(name) == false)
        {
            ApiManager.Request(this, "/games/difficult", GetSearchParam(name), response =>
            {
                IList responseList = (IList)Json.Deserialize("[" + response.text + "]");
                IDictionary responseJson = (IDictionary)Json.Deserialize(response.text);
                SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

                foreach (IDictionary json in responseList)
                {
                    if (name == "easy")
                    {
                        listEasy = (IList)json["games"];
                        SearchEasyCache = true;
                    }
                    else if (name == "nomal")
                    {
                        listNomal = (IList)json["games"];
                        SearchNomalCache = true;
                    }
                    else if (name == "difficult")
                    {
                        listDifficult = (IList)json["games"];
                        SearchDifficultCache = true;
                    }
                }
                ShowDifficultRandom(name);
            });
        }
        else
        {
            ShowDifficultRandom(name);
        }
    }

    /// <summary>
    /// Unknown names return false, so ShowDifficult would request again for them.
    /// </summary>
    public bool ValidDifficultCache(string name)
    {
        if (name == "easy")
        {
            return SearchEasyCache;
        }
        else if (name == "nomal")
        {
            return SearchNomalCache;
        }
        else if (name == "difficult")
        {
            return SearchDifficultCache;
        }
        return false;
    }

    /// <summary>
    /// A name other than the three difficulties only plays the sound and opens no panel.
    /// </summary>
    public void ShowDifficultRandom(string name)
    {
        SoundManager.PlaySE("ButtonPositive");
        if (name == "easy")
        {
            worldListPanel.Show(GetRandomList(listEasy), string.Empty);
        }
        else if(name == "nomal")
        {
            worldListPanel.Show(GetRandomList(listNomal), string.Empty);
        }
        else if(name == "difficult")
        {
            worldListPanel.Show(GetRandomList(listDifficult), string.Empty);
        }
    }

    /// <summary>
    /// The random and not-cleared lists are cached like the difficulty lists, and each display
    /// reshuffles the cached list and shows up to five entries.
    /// </summary>
    public void ShowRandom()
    {
        if (RandomCache == false)
        {
            var fields = new Dictionary<string, string>();
            fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
            ApiManager.Request(this, "/games/random", fields, response =>
            {
                IDictionary responseJson = (IDictionary)Json.Deserialize(response.text);
                SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

                IList responseList = (IList)Json.Deserialize("[" + response.text + "]");
                foreach (IDictionary json in responseList)
				{
					listRandom = (IList)json["randoms"];
				}
                RandomCache = true;
                SoundManager.PlaySE("ButtonPositive");
                worldListPanel.Show(GetRandomList(listRandom), string.Empty);
            });
        }
        else
        {
            SoundManager.PlaySE("ButtonPositive");
            worldListPanel.Show(GetRandomList(listRandom), string.Empty);
        }
    }

    public void ShowNotclear()
    {
        if (NotclearCache == false)
        {
            var fields = new Dictionary<string, string>();
            fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
            ApiManager.Request(this, "/games/notclear", fields, response =>
            {
                IDictionary responseJson = (IDictionary)Json.Deserialize(response.text);
                SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

                IList responseList = (IList)Json.Deserialize("[" + response.text + "]");
                foreach (IDictionary json in responseList)
				{
					listNotclear = (IList)json["games"];
				}
                NotclearCache = true;
                SoundManager.PlaySE("ButtonPositive");
                worldListPanel.Show(GetRandomList(listNotclear), string.Empty);
            });
        }
        else
        {
            SoundManager.PlaySE("ButtonPositive");
            worldListPanel.Show(GetRandomList(listNotclear), string.Empty);
        }
    }

    /// <summary>
    /// History and pickup are shown whole and unshuffled. Pickup also passes the title from its
    /// response, which is kept in PickupTitle for cached displays.
    /// </summary>
    public void ShowHistory()
    {
        if (HistoryCache == false)
        {
            var fields = new Dictionary<string, string>();
            fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
            ApiManager.Request(this, "/games/history", fields, response =>
            {
                IDictionary responseJson = (IDictionary)Json.Deserialize(response.text);
                SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

                IList responseList = (IList)Json.Deserialize("[" + response.text + "]");
                foreach (IDictionary json in responseList)
				{
					listHistory = (IList)json["games"];
				}
                HistoryCache = true;
                SoundManager.PlaySE("ButtonPositive");
                worldListPanel.Show(listHistory, string.Empty);
            });
        }
        else
        {
            SoundManager.PlaySE("ButtonPositive");
            worldListPanel.Show(listHistory, string.Empty);
        }
    }

    public void ShowPickup()
    {
        if (PickupCache == false)
        {
            var fields = new Dictionary<string, string>();
            fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
            ApiManager.Request(this, "/games/pickup", fields, response =>
            {
                IDictionary responseJson = (IDictionary)Json.Deserialize(response.text);
                SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

                IList responseList = (IList)Json.Deserialize("[" + response.text + "]");
                string title = string.Empty;

                foreach (IDictionary json in responseList)
				{
					listPickup = (IList)json["games"];
					title = (string)json["title"];
				}
                PickupCache = true;
                PickupTitle = title;
                SoundManager.PlaySE("ButtonPositive");
                worldListPanel.Show(listPickup,title);
            });
        }
        else
        {
            SoundManager.PlaySE("ButtonPositive");
            worldListPanel.Show(listPickup, PickupTitle);
        }
    }

    /// <summary>
    /// Opens the creator ranking only on bundle versions above 1.13, the same case in which Start
    /// kept the panel.
    /// </summary>
    public void ShowCreator()
    {
        if (SingletonMonoBehaviour<GameMaster>.Instance.BundleVersion > 1.13f)
        {
            creatorRankingPanel.Show();
        }
    }

    /// <summary>
    /// Shuffles the given list in place, then copies up to RandomLimit entries into a new list.
    /// Each step swaps position n with an index k drawn from 0 to n − 1. Example with 3 items: n =
    /// 2 swaps index 2 with index 0 or 1, then n = 1 swaps index 1 with index 0. A list with 0 or 1
    /// items is returned without swaps.
    /// </summary>
    public IList GetRandomList(IList all_list)
    {
        var list = all_list;

        //リストのシャッフル
        IList<IDictionary> shuffledList = new List<IDictionary>();
        // The seed is the tick count, so two calls within the same tick produce the same order.
        System.Random rng = new System.Random(System.Environment.TickCount);
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }

        for (int i = 0; i < RandomLimit && i < list.Count; i++)
        {
            shuffledList.Add((IDictionary)list[i]);

            if (all_list.Count == i + 1) break;
        }

        return shuffledList as IList;
    }

    /// <summary>
    /// Logs in before reading the user's favorites. An empty favorites string gives an empty list
    /// without starting ShowWorldList. Otherwise the favorite ids are sent to the search endpoint
    /// and the result is shown.
    /// </summary>
    [HideInInspector]
    public void GetNewFavoriteList()
    {
        if (GameMaster.WorldListFavorite == null)
        {
            GameMaster.Login(this, () =>
            {
                if (SingletonMonoBehaviour<GameMaster>.Instance.UserData["favorites"].ToString().Length > 0)
                {
					var fields = new Dictionary<string, string>();
					fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
					fields.Add("game_ids",        "" + SingletonMonoBehaviour<GameMaster>.Instance.UserData["favorites"]);

					ApiManager.Request(this, "/games/search", fields, response => 
					{
						IDictionary responseJson = (IDictionary)Json.Deserialize (response.text);

						SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

						IList responseList = (IList)Json.Deserialize ("[" + response.text + "]");

						IList rankingDict = null;
						foreach (IDictionary json in responseList)
						{
							rankingDict = (IList)json["games"];
						}
						GameMaster.WorldListFavorite = new List<Dictionary<string, string>>();
						IListExchangeToList(rankingDict,GameMaster.WorldListFavorite);

						StartCoroutine(ShowWorldList());
					});
                }
                else
                {
                    GameMaster.WorldListFavorite = new List<Dictionary<string, string>>();
                }
            });
        }
        else
        {
            StartCoroutine(ShowWorldList());
        }
    }

    /// <summary>
    /// Searches for the ids typed into the label. The result is stored as WorldListGameId and also
    /// as WorldListSearchDifficult, which is the list SelectedList returns for the Search tab.
    /// </summary>
    public void GetListByGameID()
    {
		var fields = new Dictionary<string, string>();
		fields.Add("access_token",   "" + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		fields.Add("game_ids",        searchIdLabel.text);

		ApiManager.Request(this, "/games/search", fields, response => 
		{
			IDictionary responseJson = (IDictionary)Json.Deserialize (response.text);

			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)responseJson["access_token"];

			IList responseList = (IList)Json.Deserialize ("[" + response.text + "]");

			IList rankingDict = null;
			foreach (IDictionary json in responseList)
			{
				rankingDict = (IList)json["games"];
			}
			GameMaster.WorldListGameId = new List<Dictionary<string, string>>();
			IListExchangeToList(rankingDict,GameMaster.WorldListGameId);
			GameMaster.WorldListSearchDifficult = GameMaster.WorldListGameId;
			StartCoroutine(ShowWorldList());
		});
    }

    /// <summary>
    /// Advances to the next page when the scroll bar is at its end, no page is loading, and more
    /// data remains. The last condition holds while page ≤ (count − 1) / 30, and the page number is
    /// also kept below 5 before each increment. Example: with 75 items, (75 − 1) / 30 = 2, so pages
    /// 1 and 2 can advance.
    /// </summary>
    public void ChangeScrollValue()
    {
        if (isNewType && !isLoading )
        {
			var list = SelectedList();
            if (list != null && GameMaster.ListPageNumbers[(int)GameMaster.SelectedSelectTab] <= (SelectedList().Count - 1) / 30 && GameMaster.ListPageNumbers[(int)GameMaster.SelectedSelectTab] < 5 && scrollBar.value >= 1.0f)
            {
                GameMaster.ListPageNumbers[(int)GameMaster.SelectedSelectTab]++;

                StartCoroutine(ShowWorldList());
            }
        }
    }

    /// <summary>
    /// Sets the chosen world and selects its first stage. The selection sound is skipped when
    /// GameMaster.IsShowAtFailedWorld is set.
    /// </summary>
    private void SelectedWorld(WorldData data)
    {
        WorldManager.SetWorldData(data);
        WorldManager.SelectStageData(0);

        if (!GameMaster.IsShowAtFailedWorld)
        {
            SoundManager.PlaySE( "ButtonPositive");
        }
    }

    /// <summary>
    /// This overload only plays the selection sound, under the same condition as the WorldData
    /// overload.
    /// </summary>
    private void SelectedWorld(string share_user_id)
    {
        if (!GameMaster.IsShowAtFailedWorld)
        {
            SoundManager.PlaySE( "ButtonPositive");
        }
    }

    //ゼニ・ランキングを表示したページからマイページに戻ったときに、元のページに戻れるように制御
    public void OnClickZeniRanking()
    {
        SoundManager.PlaySE("ButtonPositive");
        GameMaster.Header.IsEscapeMyPageShow = true;
    }

    /// <summary>
    /// Forwards to the movie utility's presentation call and changes no screen state.
    /// </summary>
    public void OnClickMovieLobi()
    {
        Utilities.Nintsuku.Movie.PresentLobiPlay();
    }
}
