/*
 * Shows a scrolling grid of games in a panel. Show either fetches one user's games from
 * /games/search or takes a ready list with an optional title, and both forms clear the grid first.
 * SetGameListItem builds one WorldSelectItem per entry and wires it to SelectedWorld.
 * SelectedWorld loads the chosen game's details and, after the player confirms, starts the Level
 * scene. Dissmiss and DissmissNotSound destroy the panel and raise OnDissmiss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FollowerWorldListPanel : MonoBehaviour
{
	public UIGrid gridContents;
	public GameObject worldSelectItemPref;
	
	public GameObject TitleItemPref;
	
	public WorldDetailPanel detailPanel;

	public Utilities.Nintsuku.VoidDelegate OnDissmiss;
	public Utilities.Nintsuku.VoidDelegate OnStartGame;
	
    public void Show(string user_id)
    {
        // This overload always hides the title item.
        if (TitleItemPref != null)
        {
            TitleItemPref.SetActive(false);
        }

        // 表示
		this.gameObject.SetActive(true);

        // リセットしてから取得
        foreach (Transform t in gridContents.GetChildList())
        {
            Destroy(t.gameObject);
        }
        gridContents.repositionNow = true;

		// ワールドリストを取得
        GetGames(user_id);
    }

    public void Show(IList list, string title = "")
    {
        if (TitleItemPref != null)
        {
            // title must not be null. An empty title hides the title item, and a non-empty one
            // shows it.
            if (title.Length > 0)
            {
                TitleItemPref.SetActive(true);
            }
            else
            {
                TitleItemPref.SetActive(false);
            }
        }

        // 表示
        this.gameObject.SetActive(true);

        // リセットしてから取得
        foreach (Transform t in gridContents.GetChildList())
        {
            Destroy(t.gameObject);
        }
        gridContents.repositionNow = true;

        // ワールドリストを取得
        StartCoroutine(SetGameDelay(list, title));
    }

    /// <summary>
    /// The 0.1-second wait adds the new items in a later frame than the one in which the old
    /// children were destroyed.
    /// </summary>
    IEnumerator SetGameDelay(IList list, string title = "")
    {
        yield return new WaitForSeconds(0.1f);
        SetGameListItem(list, title);
    }

	public void GetGames(string user_id)
	{
		var vars = new Dictionary<string, string>();
		vars.Add("access_token", ""+SingletonMonoBehaviour<GameMaster>.Instance.access_token);
		vars.Add("user_id", ""+user_id);

		ApiManager.Request(this, "/games/search", vars, ((response) => {
			IDictionary res = (IDictionary)Json.Deserialize(response.text);
			
			// The response carries a renewed access token, which replaces the stored one before
			// the list is read.
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)res ["access_token"];
			
			// Wrapping the text in brackets parses it as a one-element list, so gameList ends up
			// as that element's "games" entry.
			IList res2 = (IList)Json.Deserialize("["+response.text+"]");
			IList gameList = null;
			foreach (IDictionary d in res2) {
				gameList = (IList)d["games"];
			}

			SetGameListItem(gameList);
			
		}), null);
	}
	
	public void Dissmiss()
	{
        SoundManager.PlaySE("CloseWindow", 1, 0, false);
        GameObject.Destroy(this.gameObject);

        if (OnDissmiss != null) {
            OnDissmiss();
        }
    }

    public void DissmissNotSound()
    {
        GameObject.Destroy(this.gameObject);

        if (OnDissmiss != null)
        {
            OnDissmiss();
        }
    }

    public void SetGameListItem(IList listData, string title = "")
    {
        if (listData != null) {
            // An empty title leaves the label unchanged. A non-empty one needs an active object
            // named lbl_pickup_title in the scene.
            if (title.Length > 0)
            {
                GameObject.Find("lbl_pickup_title").GetComponent<UILabel>().text = title;
            }

            foreach (IDictionary game in listData) {
				GameObject uiItem = GameObject.Instantiate(worldSelectItemPref) as GameObject;
				WorldSelectItem wtem = uiItem.GetComponent<WorldSelectItem>();
				wtem.SetWorldData(game, WorldSelectItem.TypeEnum.Search);
				wtem.SelectedDelegate = SelectedWorld;
				
				if (uiItem) {
					uiItem.SetParent(this.gridContents.gameObject);
					uiItem.ResetScale();
					uiItem.ResetLocalPosition();
					// Dragging on an item scrolls the list only when there are more than four
					// entries: five enable it, four do not.
					wtem.GetComponent<UIDragScrollView>().enabled = ((ICollection)listData).Count > 4;
				}
				
			}
			
			this.gridContents.Reposition();
			this.gridContents.repositionNow = true;

            // The grid's parent must carry a UIScrollView, and resetting it returns the view to
            // its start position.
            this.gridContents.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        }
	}
	

	void SelectedWorld(WorldData data)
	{
		WorldManager.SetWorldData(data);
		WorldManager.SelectStageData(0);
		
		// Nothing more happens until the detail list arrives and the player confirms the dialog.
		// Only then is the list stored in GameMaster.GameDetail, OnStartGame raised and the Level
		// scene loaded.
		WorldDetailPanel.FetchGameDetailList(data.id, ((IList list) => {
			
			// 自動で移動
			WorldDetailPanel.ShowGotoStageDialog(() => {
				
				SingletonMonoBehaviour<GameMaster>.Instance.GameDetail = list;
				
				if (OnStartGame != null) OnStartGame();
				
				SceneHelper.LoadScene("Level", 0.3f, null, null);
				
			});
			
		}));
		
	}
}
