/*
 * Shows the users that a given user follows, or the users following them, in a scrolling grid with
 * two tab buttons. SetFollowingData stores the user id, requests /games/search and then opens the
 * follow tab. SetFollow and SetFollower each clear the grid, request the matching list from the
 * server, turn every entry into a string dictionary and add one item per entry. Both tabs read the
 * stored selectedUserId, so they use whichever id SetFollowingData last set, or an empty string
 * before it has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FollowFollowerPopUp : MonoBehaviour
{

	public UIGrid  ScrollView;
	public GameObject  FollowSelectItemPrefab;
	public GameObject  FollowerSelectItemPrefab;
	public GameObject WorldDetailPanelPrefab;

	public UIButton  FollowButton;
	public UIButton  FollowerButton;

	public GameObject PublicStagePanelPrefab;

	MyPageWorldListPanel worldListPanel;
	GameObject parentPanel;
	List<Dictionary<string,string>> worldListFollow;
	IList rawDataList;
	public enum ListType
	{
		Follow,
		Follower
	}
	string  selectedUserId = string.Empty;

    public void SetParentPanel(GameObject parentPanel)
	{
		this.parentPanel = parentPanel;
	}

	public void SetFollowingData(string userId)
	{
		worldListPanel = gameObject.GetComponent<MyPageWorldListPanel> ();

		var parameters = new Dictionary<string, string>();
		parameters.Add ("access_token", "" + GameMaster.Instance.access_token);
		parameters.Add ("user_id", userId);
		// The id is stored before the request, so later taps on either tab reuse it.
		selectedUserId = userId;

		ApiManager.Request (this, "/games/search", parameters, response => {

			var result = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)result["access_token"];

			// The response is wrapped in brackets to parse it as a one-element list; the loop runs
			// once and keeps its games list.
			var ilist = (IList)Json.Deserialize ("[" + response.text + "]");
			foreach( IDictionary dict in ilist ){
				rawDataList = (IList)dict ["games"];
			}

			SoundManager.PlaySE ("ButtonPositive");
			SetFollow();
		});
	}

	public void SetFollow()
	{
		SoundManager.PlaySE ("ButtonPositive");
		ClearScrollItem ();
		SetItem(selectedUserId, ListType.Follow);
		SetButtonColor (ListType.Follow);
	}

	public void SetFollower()
	{
		SoundManager.PlaySE ("ButtonPositive");
		ClearScrollItem ();
		SetItem (selectedUserId, ListType.Follower);
		SetButtonColor (ListType.Follower);
	}

	private void ClearScrollItem()
	{
		foreach (Transform child in ScrollView.gameObject.transform) {
			GameObject.Destroy(child.gameObject);
		}
        ScrollView.Reposition();
	}

	private void SetItem(string userId, ListType type)
	{
		// The display step is held in a delegate and run only from the request callback, after
		// worldListFollow has been rebuilt from that response.
		Utilities.Nintsuku.VoidDelegate ShowFollowList = () => {
			foreach (Dictionary<string,string> dictionary in worldListFollow) 
	        {
				GameObject obj = (GameObject)Instantiate(FollowSelectItemPrefab);
				MyPageFollowingSelectItem item = obj.GetComponent<MyPageFollowingSelectItem>();
				obj.SetParent(ScrollView.gameObject);
				// Both tabs use the same prefab; this flag tells each item whether it came from
				// the follower list.
				item.IsFollower = (type == ListType.Follower);
				// Server keys are renamed for the item: username becomes name and game_count
				// becomes stage_count, while the rest keep their names. A missing key throws, and
				// a null value becomes an empty string through the concatenation.
				item.FollowerData =  new Dictionary<string,string>(){
					{  "name","" + dictionary["username"] },
					{  "user_id","" + dictionary["user_id"] },
					{  "stage_count","" + dictionary["game_count"] },
					{  "follow_count","" + dictionary["follow_count"] },
					{  "superplayer_id","" + dictionary["superplayer_id"] },
					{  "follow","" + dictionary["follow"] }
				};
				item.gameObject.ResetScale();
				item.gameObject.ResetLocalPosition();
			}
			ScrollView.Reposition();
			ScrollView.repositionNow = true;
			ScrollView.transform.parent.GetComponent<UIScrollView> ().ResetPosition ();
		};

		var parameters = new Dictionary<string, string>(){
			{ "access_token", "" + GameMaster.Instance.access_token },
			{ "user_id", userId }
		};
		var url = string.Empty;
		var jsonTag = string.Empty;
		// Follow reads the follows array from /users/follow_list, and Follower reads the followers
		// array from /users/follower_list.
		switch(type)
        {
            case ListType.Follow:
                url = "/users/follow_list";
                jsonTag = "follows";
                break;
            case ListType.Follower:
                url = "/users/follower_list";
                jsonTag = "followers";
                break;
        }
		
		ApiManager.Request (this, url, parameters, response => {
			var result = (IDictionary)Json.Deserialize(response.text);
			GameMaster.Instance.access_token = (string)result["access_token"];
			var ilist = (IList)result[jsonTag];
			// A fresh list is built for each response, so entries from the previous tab are not
			// carried over.
			worldListFollow = new List<Dictionary<string,string>>();
			IListExchangeToList (ilist, worldListFollow);

			ShowFollowList();
		});
	}

	/// <summary>
	/// Copies each entry key by key. Any key or value that is not a string becomes null through the
	/// as cast, and a null key makes Add throw.
	/// </summary>
	private void IListExchangeToList(IList ilist, List<Dictionary<string,string>> list)
	{
		foreach( IDictionary dict in ilist )
        {
			Dictionary<string, string> worldData = new Dictionary<string, string>();
			foreach( var str in dict.Keys)
			{
				worldData.Add( str as string, dict[str] as string);
			}
			list.Add (worldData);
		}
	}

	private void ShowFollowerWorldList(string user_id)
	{
		SoundManager.PlaySE ("ButtonPositive");
		worldListPanel.DissmissNotSound ();
	}

	private void SetButtonColor(ListType type)
	{
		Color normalColor = new Color (1.0f, 1.0f, 1.0f);
		// 0.7529412 is 192/255, a light grey.
		Color unselectedColor = new Color (0.7529412f, 0.7529412f, 0.7529412f);
		// The button of the tab just chosen gets the grey colour and the other button gets white.
		// For example, choosing Follow greys FollowButton.
		if (type == ListType.Follow) {
			FollowButton.defaultColor = unselectedColor;
			FollowerButton.defaultColor = normalColor;
		} else {
			FollowButton.defaultColor = normalColor;
			FollowerButton.defaultColor = unselectedColor;
		}
	}
}
