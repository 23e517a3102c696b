/*
 * Renders search results into one shared scroll view with two grids. The user and creator lists
 * share the user grid with different prefabs, and the official list uses its own grid. Every call
 * clears both grids first, so only one list is ever populated.
 */
namespace Jallerio.Remake.StageSelect
{
  using System;
  using System.Collections.Generic;
  using UnityEngine;

  public class SearchScrollView : MonoBehaviour
  {
    public GameObject userItemPrefab;
    public GameObject officialItemPrefab;
    public GameObject creatorRankingItemPrefab;
    public UIScrollView scrollView;
    public UIScrollBar scrollBar;
    public DataScroller dataScroller;
    public UIGrid userGrid;
    public UIGrid officialGrid;

    public void ApplyUserContent(List<System.Collections.IDictionary> stages, Action<GameObject, System.Collections.IDictionary> callback)
    {
      this.ApplyContent(stages, this.userGrid, this.userItemPrefab, callback);
    }

    public void ApplyCreatorRankingContent(List<System.Collections.IDictionary> stages, Action<GameObject, System.Collections.IDictionary> callback)
    {
      this.ApplyContent(stages, this.userGrid, this.creatorRankingItemPrefab, callback);
    }

    public void ApplyOfficialContent(List<System.Collections.IDictionary> stages, Action<GameObject, System.Collections.IDictionary> callback)
    {
      this.ApplyContent(stages, this.officialGrid, this.officialItemPrefab, callback);
    }

    private void ApplyContent(List<System.Collections.IDictionary> stages, UIGrid grid, GameObject itemPrefab, Action<GameObject, System.Collections.IDictionary> callback)
    {
      // Both grids are cleared whichever one is being filled, so switching tabs leaves no items
      // from the other list behind.
      this.dataScroller.DeleteAllChildren(this.userGrid);
      this.dataScroller.DeleteAllChildren(this.officialGrid);
      this.dataScroller.Show(this.scrollView, this.scrollBar, grid, itemPrefab, stages, (go, dictionary) =>
      {
        // Passing false keeps the prefab's local layout instead of its world position.
        go.transform.SetParent(grid.transform, false);
        // Dragging is only enabled when there are more than four items: five items scroll, four do
        // not.
        go.GetComponent<UIDragScrollView>().enabled = stages.Count > 4;
        callback(go, dictionary);
      });
    }
  }
}
