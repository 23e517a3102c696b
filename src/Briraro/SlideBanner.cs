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
      if (this.Count == 0)
        return;
      this.SelectBanner(0);
    }

    private bool CanNextArrow(bool isLeft)
    {
      int num1 = this.IndexOf(this._latestSlidePoint);
      int num2 = this.Count;
      return isLeft ? num1 != 0 : num1 != num2 - 1;
    }

    public void ToLeft()
    {
      if (!this.CanNextArrow(true))
        return;
      int index = this.IndexOf(this._latestSlidePoint);
      this.SelectBanner(index -= 1);
    }

    public void ToRight()
    {
      if (!this.CanNextArrow(false))
        return;
      int index = this.IndexOf(this._latestSlidePoint);
      this.SelectBanner(index += 1);
    }
    private void SelectBanner(int index)
    {
      foreach (KeyValuePair<SlideBanner.Banner, SlidePoint> hasItem in this.HasItems)
        hasItem.Value.PointOff();
      SlidePoint hasItem1 = this.GetHasItem(index);
      hasItem1.PointOn();
      if ((UnityEngine.Object)hasItem1.Item.texture == (UnityEngine.Object)null)
        ApiExtensions.LoadingBanner(this.bannerTexture, hasItem1.Item.ImageName, null);
      else
        this.bannerTexture.mainTexture = hasItem1.Item.texture.mainTexture;
      this._latestSlidePoint = hasItem1;
    }

    [Serializable]
    public class Banner
    {
      public string ImageName;
      public UITexture texture;
    }
  }
}
