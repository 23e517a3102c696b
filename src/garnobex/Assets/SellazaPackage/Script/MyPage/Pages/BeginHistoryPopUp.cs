/*
 * Shows a popup listing one user's game history. Setting it up spawns a world-detail panel under
 * this object and connects it to the world-list panel on the same object. It then requests
 * /games/history and passes the returned games list to that list panel. Call SetParentPanel before
 * any game can start, because starting a game hides that parent panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeginHistoryPopUp : MonoBehaviour
{
	public GameObject WorldDetailPanelPrefab;

	MyPageWorldListPanel worldListPanel;
	GameObject parentPanel;

	IList rawDataList;

	void Start()
	{
	
	}

	public void SetParentPanel(GameObject parentPanel)
	{
		this.parentPanel = parentPanel;
	}

	public void SetBeginHistoryData(string userId)
	{
		GameObject worldDetail = Instantiate(WorldDetailPanelPrefab, gameObject.transform.position, Quaternion.identity);
		worldDetail.SetParent (this.gameObject);
        worldDetail.transform.localScale = new Vector3(  1, 1, 1  );
		worldListPanel = gameObject.GetComponent<MyPageWorldListPanel> ();
		// 遊ぶボタンタップ
		worldListPanel.OnStartGame = StartGamed;
		worldListPanel.detailPanel = worldDetail.GetComponent<WorldDetailPanel>();
		// The detail panel's depth is set five above this popup's own UIPanel depth, so it draws
		// over the list.
		worldDetail.GetComponent<WorldDetailPanel>().SetDepth(gameObject.GetComponent<UIPanel>().depth + 5);
		CommonLib.ChangeLayersRecursively(worldDetail.transform, "DefaultUI");

		var parameters = new Dictionary<string, string>();
		parameters.Add ("access_token", "" + GameMaster.Instance.access_token);
		parameters.Add ("user_id", userId);

		ApiManager.Request (this, "/games/history", parameters, response => {
			var result = (IDictionary)Json.Deserialize(response.text);
			// The response's access token replaces the stored one, so the next request sends it.
			GameMaster.Instance.access_token = (string)result["access_token"];

			// The response object is wrapped in brackets and parsed as a one-element list, so the
			// loop runs once and keeps that object's games list.
			var ilist = (IList)Json.Deserialize ("[" + response.text + "]");
			foreach( IDictionary dict in ilist ){
				rawDataList = (IList)dict ["games"];
			}

			SoundManager.PlaySE ("ButtonPositive");
			worldListPanel.Show(rawDataList);

		});
	}

	private void StartGamed()
	{
		worldListPanel.DissmissNotSound ();
		parentPanel.SetActive (false);
	}
}
