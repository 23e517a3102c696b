/*
 * Keeps the last shown search content, and the last user sort, in PlayerPrefs, so both survive
 * between scene loads and sessions.
 */
namespace Jallerio.Remake.StageSelect
{
  using UnityEngine;

  /// <summary>
  /// サーチ管理シーンの各種設定。
  /// </summary>
  public static class SearchManagementPrefs
  {
    public static StageSearchApi.SearchContentEnum LastSearchContent
    {
      // A key that was never saved reads as 0, cast to the enum.
      get => (StageSearchApi.SearchContentEnum)PlayerPrefs.GetInt("last_search_content");
      private set => PlayerPrefs.SetInt("last_search_content", (int)value);
    }

    public static StageSearchApi.SearchContentEnum LastUserSearchContent
    {
      get => (StageSearchApi.SearchContentEnum)PlayerPrefs.GetInt("last_user_search_content");
      private set => PlayerPrefs.SetInt("last_user_search_content", (int)value);
    }

    /// <summary>
    /// Every value is saved as the last content, but Official is not saved as the last user sort.
    /// So after New then Official, the last content is Official and the last user sort stays New.
    /// </summary>
    public static void UpdateSearchContent(StageSearchApi.SearchContentEnum searchContent)
    {
      SearchManagementPrefs.LastSearchContent = searchContent;
      if (searchContent != StageSearchApi.SearchContentEnum.Official)
      {
        SearchManagementPrefs.LastUserSearchContent = searchContent;
      }
    }
  }
}
