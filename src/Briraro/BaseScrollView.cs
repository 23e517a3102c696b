/*
 * Turns each entry of List into a cell cloned from Prefab under the NGUI grid, and records the
 * cell's THasItem component in HasItems keyed by that entry. It then lays out the grid and resets
 * the scroll view. Start runs Clear, the Prepare hook, Add for every entry, the reposition
 * coroutine, and then OnStart about 0.1 seconds later. A subclass can therefore fill List in
 * Prepare and use the cells in OnStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jallerio.Remake.Shop;
using UnityEngine;

namespace Jallerio.Remake.UI
{
  public abstract class BaseScrollView<TItem, THasItem> : MonoBehaviour where THasItem : IHasItem<TItem>
  {
    public GameObject Prefab;
    public UIGrid UiGrid;
    public List<TItem> List = new List<TItem>();
    public Dictionary<TItem, THasItem> HasItems = new Dictionary<TItem, THasItem>();

    private void Start()
    {
      this.Clear();
      this.Prepare();
      // Entries become dictionary keys, so a duplicate entry makes HasItems.Add throw and stops
      // the loop.
      this.List.ForEach(new Action<TItem>(this.Add));
      this.StartCoroutine(this.ResetPosisiton());
      this.Invoke("OnStart", 0.1f);
    }

    protected virtual void Prepare()
    {
    }

    protected virtual void OnStart()
    {
    }

    public IEnumerator ResetPosisiton()
    {
      // Waiting a frame lets the Destroy calls from Clear finish before the grid repositions,
      // since Unity defers Destroy to the end of the frame.
      yield return null;
      this.UiGrid.repositionNow = true;
      this.UiGrid.Reposition();
      yield return null;
      UIScrollView component = this.gameObject.GetComponent<UIScrollView>();

      if (component == null)
      {
        Debug.LogError("baseScrollViewは、ScrollViewと同じ場所に配置してください:" + this.gameObject.name);
      }
      else
      {
        component.ResetPosition();
        component.UpdateScrollbars();
        component.UpdatePosition();
      }
    }

    public void Add(TItem item)
    {
      GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.Prefab, this.transform.position, this.transform.rotation);
      gameObject.gameObject.SetActive(true);
      gameObject.transform.parent = this.UiGrid.gameObject.transform;
      gameObject.ResetScale();
      THasItem component = gameObject.gameObject.GetComponent<THasItem>();
      component.Item = item;
      component.Initialize();
      this.HasItems.Add(item, component);
      this.UiGrid.repositionNow = true;
    }

    public void Clear()
    {
      foreach (object child in this.UiGrid.gameObject.transform)
      {
        UnityEngine.Object.Destroy((child as Transform).gameObject);
      }
    }

    public int IndexOf(THasItem hasItem) => this.List.IndexOf(hasItem.Item);

    public int Count => this.List.Count;

    public THasItem GetHasItem(int index)
    {
      TItem key = this.List[index];
      return this.HasItems[key];
    }
  }
}
