/*
 * Runs the stage search scene: it wires the tab, sort, ID search and back buttons, then picks what
 * to show first from a static permission, the title-screen flag and the saved preferences.
 * Official content is built from StageSearchApi.OfficialStages, while user content comes from
 * asynchronous StageSearchApi calls; both are flattened into string dictionaries and handed to
 * SearchScrollView. Each item's SelectedDelegate ends in PlayWorld, which checks stamina and then
 * loads the Level scene. The offline flag on GameMaster is shared state: choosing an official item
 * sets it, showing user content clears it, and PlayWorld skips its stamina check while it is set.
 */
namespace Jallerio.Remake.StageSelect
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using Jallerio.Remake.StageSelect.Official;
  using UniRx;
  using UnityEngine;
  using UnityEngine.SceneManagement;
  using Utilities.Jallerio;

  public class SearchManagement : MonoBehaviour
  {
    public SearchScrollView scrollView;
    public SearchDialog searchDialog;
    public UIButton userTab;
    public UIButton officialTab;
    public UIButton searchButton;
    public UIButton newButton;
    public UIButton likeButton;
    public UIButton recommendedButton;
    public UIButton idSearchButton;
    public UILabel idsearchLabel;
    public UIButton backButton;

    public enum Permission
    {
      Full,
      OfficialContentOnly,
    }
    /// <summary>
    /// Start reads this once and then resets it to Full, so SetNextPermission only affects the next
    /// time the scene starts.
    /// </summary>
    private static Permission nextPermission = Permission.Full;

    public static void SetNextPermission(Permission permission)
    {
      nextPermission = permission;
    }

    private readonly StageSearchApi api = new StageSearchApi();

    private const string SPRITE_TAB_ACTIVE   = "Btn_Stage_Word_on";
    private const string SPRITE_TAB_INACTIVE = "Btn_Stage_Word_off";

    /// <summary>
    /// Records the current scene as the one being left and stops looping sounds before leaving. A
    /// time of zero or less loads at once with no fade and never calls completion.
    /// </summary>
    private static void LoadScene(string scene, float time = 0.3f, VoidDelegate completion = null)
    {
      SingletonMonoBehaviour<GameMaster>.Instance.fromSceneName = SceneManager.GetActiveScene().name;
      SoundManager.StopLoopSE();
      if (time <= 0)
      {
        SceneManager.LoadScene(scene);
        return;
      }
      FadeManager.LoadLevel(scene, time, completion);
    }

    /// <summary>
    /// Each element must be a Dictionary&lt;string, object&gt;, or the foreach cast throws. Any
    /// value that is not a string becomes an empty string, so a numeric or null field reads as ""
    /// downstream.
    /// </summary>
    private static List<System.Collections.IDictionary> FormatApiResult(List<object> apiResult)
    {
      var ret = new List<System.Collections.IDictionary>(apiResult.Count);
      foreach (Dictionary<string, object> t in apiResult)
      {
        ret.Add(t.ToDictionary(x => x.Key, x => ((x.Value as string) ?? string.Empty)));
      }

      return ret;
    }

    /// <summary>
    /// Unlike FormatApiResult, values that are not strings are kept as they are, so creator ranking
    /// items receive the raw numbers and nested objects.
    /// </summary>
    private static List<System.Collections.IDictionary> FormatCreatorApiResult(List<object> apiResult)
    {
      var ret = new List<System.Collections.IDictionary>(apiResult.Count);
      foreach (Dictionary<string, object> t in apiResult)
      {
        ret.Add(t.ToDictionary(x => x.Key, x => ((x.Value as string) ?? x.Value)));
      }

      return ret;
    }
    /// <summary>
    /// Start reads this but does not reset it, unlike nextPermission.
    /// </summary>
    public static bool fromTitle;
    public void ShowTutorial()
      {
        var tutorial = UnityEngine.Resources.Load<GameObject>("Nobo/Tutorial/Tutorial_World");
        UnityEngine.Object.Instantiate(tutorial);
      }

    /// <summary>
    /// Drops every entry whose user_id equals the given id, which keeps the player's own stages out
    /// of search results. The list is changed in place.
    /// </summary>
    private static void RemoveStagesFromApiResult(List<object> apiResult, string userId)
    {
      apiResult.RemoveAll(x => MiniJsonUtils.GetString((Dictionary<string, object>)x, "user_id") == userId);
    }

    public GameObject offlineLogo;
    public GameObject cantGetCoinText;

    /// <summary>
    /// Runs as a coroutine. All handlers are registered before the 0.1 second wait, and the first
    /// content is chosen after it.
    /// </summary>
    private IEnumerator Start()
    {
      this.cantGetCoinText.SetActive(false);
      // Take(1) means only the first back click calls Close; later clicks do nothing.
      backButton.onClick.AsObservable().Take(1).TakeUntilDestroy(this.gameObject).SubscribeWithState(this, (_, self) => self.Close());
      if (Everyplay.IsRecording())
      {
      Everyplay.StopRecording();
      }
      GameMaster.SetHeader(true);
      // Coming from the title saves Official as the last content, so the Full branch below reads
      // it back and opens the official list. For example, fromTitle true and permission Full ends
      // in ShowOfficialContent.
      if(fromTitle) {
        SearchManagementPrefs.UpdateSearchContent(StageSearchApi.SearchContentEnum.Official);
        offlineLogo.SetActive(true);
        cantGetCoinText.SetActive(true);
        userTab.enabled = false;
        GameMaster.SetHeader(false);
      }
      else if(PlayerPrefs.GetInt("WorldTutorial", 0) != 1)
      {
          ShowTutorial();
      }

      // Returns to the last user sort rather than the last overall content, because the prefs
      // never record Official as a user sort.
      userTab.onClick.Add(new EventDelegate(() =>
      {
        var searchContent = SearchManagementPrefs.LastUserSearchContent;
        if (searchContent == StageSearchApi.SearchContentEnum.Unknown)
        {
          searchContent = StageSearchApi.SearchContentEnum.New;
        }
        this.cantGetCoinText.SetActive(false);
        this.ShowUserContent(searchContent);
      }));
      officialTab.onClick.Add(new EventDelegate(() =>
      {
        // In offline mode the official tab ignores clicks.
        if (SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode) return;
        this.cantGetCoinText.SetActive(true);
        this.ShowOfficialContent(); 
        }));
      newButton.onClick.Add(new EventDelegate(() => this.ShowUserContent(StageSearchApi.SearchContentEnum.New)));
      likeButton.onClick.Add(new EventDelegate(() => this.ShowUserContent(StageSearchApi.SearchContentEnum.Like)));
      recommendedButton.onClick.Add(new EventDelegate(() => this.ShowUserContent(StageSearchApi.SearchContentEnum.Recommended)));
      idSearchButton.onClick.Add(new EventDelegate(() => ShowSearchContent(StageSearchApi.SearchContentEnum.IdSearch)));
      searchDialog.SearchButtonClick += (searchContent) =>
      {
        searchDialog.Hide();
        this.ShowUserContent(searchContent);
      };

      GameMaster.SetGameMode(GameMode.PlayUser);
      SoundManager.PlayBGM("Prepare", 0.9f);

      yield return new WaitForSeconds(0.1f);

      // With Full permission, the saved content decides the tab: Official opens the official list,
      // and any other value, Unknown included, goes to ShowUserContent as it is.
      if (nextPermission == Permission.Full)
      {
        var searchContent = SearchManagementPrefs.LastSearchContent;
        if (searchContent == StageSearchApi.SearchContentEnum.Official)
        {
          this.ShowOfficialContent();
          this.cantGetCoinText.SetActive(true);
        }
        else
        {
          this.cantGetCoinText.SetActive(false);
          this.ShowUserContent(searchContent);
        }
      }
      else if (nextPermission == Permission.OfficialContentOnly)
      {
        this.ShowOfficialContent();
        this.cantGetCoinText.SetActive(true);
        this.userTab.isEnabled = false;
      }
      else
      {
        throw new InvalidOperationException();
      }
      nextPermission = Permission.Full;
    }

    /// <summary>
    /// Runs synchronously from the locally available official stage table; no network call is made
    /// here.
    /// </summary>
    private void ShowOfficialContent()
    {
      SearchManagementPrefs.UpdateSearchContent(StageSearchApi.SearchContentEnum.Official);

      this.ActivateOfficialTab();
      this.SetSearchButtonsVisible(false);
      
      
      var stages = SearchManagement.FormatApiResult(StageSearchApi.OfficialStages().Values.ToList());
      this.scrollView.ApplyOfficialContent(stages, (go, dictionary) =>
      {
              var item = go.GetComponent<OfficialSelectItem>();
              item.SetWorldData(dictionary);
              item.SelectedDelegate = _ =>
              {
                          // Setting offline mode before PlayWorld makes it skip the stamina check
                          // for official stages.
                          SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode = true;
                          this.PlayWorld(new List<object>() { dictionary });
              };
      });
    }

    /// <summary>
    /// Clears offline mode, saves the sort, updates the tabs and buttons, then fetches
    /// asynchronously. The list is rebuilt only when the result arrives, and the "Sort" sound plays
    /// at that point.
    /// </summary>
    private void ShowUserContent(StageSearchApi.SearchContentEnum searchContent)
    {
      SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode = false;

      SearchManagementPrefs.UpdateSearchContent(searchContent);

      this.ActivateUserTab();
      this.SetSearchButtonsVisible(true);
      this.RefreshSearchButtonsEnabled(searchContent);

      this.api.StagesAsync(searchContent).Subscribe(apiResult =>
      {
        SoundManager.PlaySE("Sort");
        SearchManagement.RemoveStagesFromApiResult(apiResult, SingletonMonoBehaviour<GameMaster>.Instance.id.ToString());

        // Creator results use a separate prefab and formatter; every other content type is shown
        // as world items.
        if (searchContent == StageSearchApi.SearchContentEnum.Creator)
        {
          this.scrollView.ApplyCreatorRankingContent(
            SearchManagement.FormatCreatorApiResult(apiResult),
            (go, dictionary) =>
            {
              if (searchContent == StageSearchApi.SearchContentEnum.Creator)
              {
                var item = go.GetComponent<CreatorRankingItem>();
                item.RankingData = dictionary;
              }
            });

        }
        else
        {
          this.scrollView.ApplyUserContent(
            SearchManagement.FormatApiResult(apiResult),
            (go, dictionary) =>
            {
              var item = go.GetComponent<WorldSelectItem>();
              item.SetWorldData(dictionary, WorldSelectItem.TypeEnum.Search);
              item.SelectedDelegate = worldData =>
              {
                // The world item only carries the id, so the full detail list is fetched before
                // PlayWorld can run.
                WorldDetailPanel.FetchGameDetailList(worldData.id, list => this.PlayWorld(list));
              };
            });
        }
      });
    }

    /// <summary>
    /// Searches for stages by the ID typed into idsearchLabel. It saves IdSearch, which is not
    /// Official, so it also becomes the last user sort. No sort button matches IdSearch, so all
    /// three stay enabled.
    /// </summary>
    private void ShowSearchContent(StageSearchApi.SearchContentEnum searchContent)
    {
      // An empty label means there is nothing to search for, so the dialog stays open and nothing
      // changes.
      if (idsearchLabel.text.Length < 1)
        return;
      searchDialog.Hide();
      SearchManagementPrefs.UpdateSearchContent(searchContent);

      this.ActivateUserTab();
      this.SetSearchButtonsVisible(true);
      this.RefreshSearchButtonsEnabled(searchContent);

      this.api.SearchById(idsearchLabel.text).Subscribe(apiResult =>
      {
        SearchManagement.RemoveStagesFromApiResult(apiResult, SingletonMonoBehaviour<GameMaster>.Instance.id.ToString());
        this.scrollView.ApplyUserContent(
          SearchManagement.FormatApiResult(apiResult),
          (go, dictionary) =>
          {
            var item = go.GetComponent<WorldSelectItem>();
            item.SetWorldData(dictionary, WorldSelectItem.TypeEnum.Search);
            item.SelectedDelegate = worldData =>
            {
              WorldDetailPanel.FetchGameDetailList(worldData.id, list => this.PlayWorld(list));
            };
          });
      });
    }
    
    /// <summary>
    /// The worldData list must hold at least one dictionary, because element 0 is read as the world
    /// info. Official items pass a list with one entry.
    /// </summary>
    private void PlayWorld(IList worldData)
    {
      // For example, Stamina 0 while online plays the error sound and offers the shop; confirming
      // opens the Shop scene on the stamina lineup. Nothing is stored on GameMaster in that case.
      if (SingletonMonoBehaviour<GameMaster>.Instance.Stamina <= 0 && !SingletonMonoBehaviour<GameMaster>.Instance.isOfflineMode)
      {
        SoundManager.PlaySE("Error");
        DefaultDialog.ShowDialogAsync(Localization.Get("not_enought_stamina"), string.Empty, DialogButtons.YesNo).OK().TakeUntilDestroy(this.gameObject)
          .Subscribe(_ =>
          {
            ShopLogic.DefaultShopLineupEnum = ShopLogic.ShopLineupEnum.Stamina;
            SceneHelper.LoadScene("Shop");
          });

        return;
      }

      // The whole list is kept as the game detail, and stage 0 is selected before the confirm
      // dialog opens.
      SingletonMonoBehaviour<GameMaster>.Instance.GameDetail = worldData;
      WorldDetailPanel.SetWorldInfomations((System.Collections.IDictionary) worldData[0]);
      WorldManager.SelectStageData(0);
      if (!GameMaster.IsShowAtFailedWorld)
      {
        SoundManager.PlaySE("ButtonPositive");
      }

      WorldDetailPanel.ShowGotoStageDialog(() =>
      {
        SoundManager.PlaySE("ButtonPositive");
        LoadScene("Level");
      });
    }

    /// <summary>
    /// Sets both the current sprite and the button's normal sprite, so the highlight stays when the
    /// button's state changes.
    /// </summary>
    private void ActivateUserTab()
    {
      this.userTab.GetComponent<UISprite>().spriteName = SPRITE_TAB_ACTIVE;
      this.userTab.normalSprite = SPRITE_TAB_ACTIVE;

      this.officialTab.GetComponent<UISprite>().spriteName = SPRITE_TAB_INACTIVE;
      this.officialTab.normalSprite = SPRITE_TAB_INACTIVE;
    }

    private void ActivateOfficialTab()
    {
      this.userTab.GetComponent<UISprite>().spriteName = SPRITE_TAB_INACTIVE;
      this.userTab.normalSprite = SPRITE_TAB_INACTIVE;

      this.officialTab.GetComponent<UISprite>().spriteName = SPRITE_TAB_ACTIVE;
      this.officialTab.normalSprite = SPRITE_TAB_ACTIVE;
    }

    private void SetSearchButtonsVisible(bool visible)
    {
      this.searchButton.gameObject.SetActive(visible);
      this.newButton.gameObject.SetActive(visible);
      this.likeButton.gameObject.SetActive(visible);
      this.recommendedButton.gameObject.SetActive(visible);
    }

    /// <summary>
    /// First re-enables all three sort buttons, then disables the one for the current sort so it
    /// cannot be pressed again. For example, Like disables only likeButton; Creator or IdSearch
    /// disables none.
    /// </summary>
    private void RefreshSearchButtonsEnabled(StageSearchApi.SearchContentEnum searchContent)
    {
      this.newButton.isEnabled = true;
      this.recommendedButton.isEnabled = true;
      this.likeButton.isEnabled = true;

      var button = this.GetSearchButton(searchContent);
      if (button != null)
      {
        button.isEnabled = false;
      }

      this.searchDialog.RefreshSearchButtonsEnabled(searchContent);
    }

    /// <summary>
    /// Returns null for any content that has no sort button here.
    /// </summary>
    private UIButton GetSearchButton(StageSearchApi.SearchContentEnum searchContent)
    {
      switch (searchContent)
      {
        case StageSearchApi.SearchContentEnum.New:
          return this.newButton;
        case StageSearchApi.SearchContentEnum.Like:
          return this.likeButton;
        case StageSearchApi.SearchContentEnum.Recommended:
          return this.recommendedButton;
        default:
          return null;
      }
    }

    /// <summary>
    /// Leaves for MyPage.
    /// </summary>
    private void Close()
    {
      SoundManager.PlaySE("ButtonNegative");
      SceneHelper.LoadScene("MyPage");
    }

    /// <summary>
    /// Always reloads the Like sort, whatever was shown before.
    /// </summary>
    public void OnClickReloadButton()
    {
      this.ShowUserContent(StageSearchApi.SearchContentEnum.Like);
    }
  }
}
