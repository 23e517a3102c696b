/*
 * Banner carousel built on BaseScrollView, in which each Banner gets a SlidePoint indicator cell.
 * OnStart selects the first banner, and ToLeft and ToRight step the selection one place without
 * wrapping. Selecting turns every point off and the chosen one on. It then shows that banner's
 * texture, or loads the image by ImageName when the banner has none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jallerio.Remake.UI
{
  public class SlideBanner : BaseScrollView<SlideBanner.Banner, SlidePoint>
  {
    private SlidePoint _latestSlidePoint;
    public UITexture bannerTexture;

    protected override void OnStart()
    {
      base.OnStart();
      // With no banners nothing is selected, so _latestSlidePoint stays null.
      if (this.Count == 0)
        return;
      this.SelectBanner(0);
    }

    private bool CanNextArrow(bool isLeft)
    {
      int index = this.IndexOf(this._latestSlidePoint);
      // Example: with 3 banners at index 2, right is refused and left is allowed.
      return isLeft ? index != 0 : index != this.Count - 1;
    }

    public void ToLeft()
    {
      if (!this.CanNextArrow(true))
        return;
      int index = this.IndexOf(this._latestSlidePoint);
      this.SelectBanner(index - 1);
    }

    public void ToRight()
    {
      if (!this.CanNextArrow(false))
        return;
      int index = this.IndexOf(this._latestSlidePoint);
      this.SelectBanner(index + 1);
    }
    private void SelectBanner(int index)
    {
      foreach (KeyValuePair<SlideBanner.Banner, SlidePoint> hasItem in this.HasItems)
        hasItem.Value.PointOff();
      SlidePoint slidePoint = this.GetHasItem(index);
      slidePoint.PointOn();
      if (slidePoint.Item.texture == null)
        ApiExtensions.LoadingBanner(this.bannerTexture, slidePoint.Item.ImageName, null);
      else
        this.bannerTexture.mainTexture = slidePoint.Item.texture.mainTexture;
      this._latestSlidePoint = slidePoint;
    }

    [Serializable]
    public class Banner
    {
      public string ImageName;
      public UITexture texture;
    }
  }
}
