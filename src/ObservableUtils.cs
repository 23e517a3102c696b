/*
 * Indicator cell for SlideBanner that holds its Banner as Item. PointOn and PointOff show or hide
 * the linked object, and Initialize does nothing.
 */
using System;
using UnityEngine;
using Jallerio.Remake.Shop;

namespace Jallerio.Remake.UI {
[Serializable]
public class SlidePoint : MonoBehaviour, IHasItem<SlideBanner.Banner>
{
  [SerializeField]
  private GameObject _enableGameObject; //オンオフの接続ゲームオブジェクト

  public SlideBanner.Banner Item { get; set; }

  public void Initialize()
  {
  }

  /// <summary>
  /// ポイントオフにします
  /// </summary>
  public void PointOff()
  {
    this._enableGameObject.SetActive(false);
  }

  /// <summary>
  /// ポイントオンにします
  /// </summary>
  public void PointOn()
  {
    this._enableGameObject.SetActive(true);
  }
}
}
