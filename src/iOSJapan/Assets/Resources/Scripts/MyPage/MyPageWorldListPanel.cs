/*
 * Fills a scrolling grid with world rows, either fetched from /games/search for a user id or
 * passed in directly as a list with an optional title. Both Show overloads clear the grid first,
 * and the list overload builds its rows 0.1 seconds later. Picking a row runs SelectedWorld, which
 * sets the world and offers to start play. The dismiss methods call OnDissmiss before destroying
 * the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities.Nintsuku;

public class MyPageWorldListPanel : BaseLogic {
    public UIGrid gridContents;

    public GameObject worldSelectItemPref;
    public GameObject TitleItemPref;

    public WorldDetailPanel detailPanel;

    public VoidDelegate OnDissmiss;
    public VoidDelegate OnStartGame;

    public    void Show(string user_id)
    {
        if (TitleItemPref != null)
            TitleItemPref.SetActive(false);
        gameObject.SetActive(true);
        // Destroy takes effect at the end of the frame, so the grid is flagged to reposition
        // afterwards.
        foreach(Transform child in gridContents.GetChildList())
        {
            Destroy(child.gameObject);
        }
        gridContents.repositionNow = true;
              GetGames(user_id);
    }

        public void Show(IList list,string title = "")
        {
        // The title row is shown only for a non-empty title.
        if (TitleItemPref != null)
            if (title.Length >0)
                TitleItemPref.SetActive(true);
            else
                TitleItemPref.SetActive(false);
        gameObject.SetActive(true);
        foreach(Transform child in gridContents.GetChildList())
        {
            Destroy(child.gameObject);
        }
        gridContents.repositionNow = true;
        // Rows are added after the 0.1 second wait in SetGameDelay, once the old children are
        // gone.
        StartCoroutine(SetGameDelay(list, title));
    }

IEnumerator SetGameDelay(IList list, string title = "")
{
    yield return new WaitForSeconds(0.1f);
    SetGameListItem(list, title);
}
    
    public    void GetGames(string user_id)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("access_token", "" + GameMaster.Instance.access_token);
        param.Add("user_id", "" + user_id);
        ApiManager.Request(this, "/games/search", param, (response) =>
        {
            // Brackets wrap the response object into a one-element array, and its games entry
            // becomes the list. A null list leaves the grid empty, because SetGameListItem does
            // nothing for null.
            IList respArray = (IList)Json.Deserialize("[" + response.text + "]");
            IList list = null;
            foreach(IDictionary content in respArray)
            {
                list = (IList)content["games"];
            }
            SetGameListItem(list);
            
        });
    }

    public    void Dissmiss()
    {
        SoundManager.PlaySE("CloseWindow");
        if (OnDissmiss != null)
            OnDissmiss();

        Destroy(gameObject);
    }
    /// <summary>
    /// Same as Dissmiss, but without the close sound.
    /// </summary>
    public    void DissmissNotSound()
    {
        if (OnDissmiss != null)
            OnDissmiss();

        Destroy(gameObject);
    }
        public void SetGameListItem(IList listData,string title ="")
        {
        if (listData != null)
        {
            if (title.Length>0)
            {
                // The title goes into a label found by name anywhere in the scene.
                GameObject.Find("lbl_pickup_title").GetComponent<UILabel>().text = title;                
            }
            foreach (IDictionary item in listData)
            {
                GameObject newObj = Instantiate(worldSelectItemPref);

                WorldSelectItem selectItem =newObj.GetComponent<WorldSelectItem>();
                selectItem.SetWorldData(item,WorldSelectItem.TypeEnum.Search);
                // Each row calls SelectedWorld when picked.
                selectItem.SelectedDelegate = new WorldSelectItem.SelectedDelegateEvent(SelectedWorld);

                if (newObj)
                {
                    newObj.SetParent(gridContents.gameObject);
                    newObj.ResetScale();
                    newObj.ResetLocalPosition();
                    // Rows can be drag-scrolled only when there are more than 4 entries. For
                    // example, 5 entries enable dragging and 4 do not.
                    selectItem.GetComponent<UIDragScrollView>().enabled = listData.Count>4;
                }
            }

        
        // After the rows are added, the grid is laid out and the parent scroll view is reset to
        // its start.
        gridContents.Reposition();
        gridContents.repositionNow = true;
        gridContents.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        
        }
    }

    /// <summary>
    /// Sets the world and its first stage, fetches the world's stage list, and then shows the
    /// go-to-stage dialog. Confirming switches to user play mode, fires OnStartGame, closes the
    /// header's new MyPage without sound, and loads the Level scene over 0.3 seconds.
    /// </summary>
    private  void SelectedWorld(WorldData data)
    {
        WorldManager.SetWorldData(data);
        WorldManager.SelectStageData(0);
        SoundManager.PlaySE("ButtonPositive");
        WorldDetailPanel.FetchGameDetailList(data.id, list =>
        {
            WorldDetailPanel.ShowGotoStageDialog(() =>
            {
                GameMaster.SetGameMode(GameMode.PlayUser);

                if (OnStartGame != null)
                    OnStartGame();

                GameMaster.Header.DissmissNewMyPageNotSound();
                myLoadLevel("Level", 0.3f);
            });
        });
    }
}
