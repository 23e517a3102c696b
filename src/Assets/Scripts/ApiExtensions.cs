/*
 * Extension methods that download an image into a UI texture, either from a path under the storage
 * bucket or from a banner id's URL, using the shared API timeout.
 */
using UniRx;
using UnityEngine;
using WWWKit;

public static class ApiExtensions
{
    public static void LoadingTexture(this UITexture self, string path, Utilities.Jallerio.VoidDelegate completion = null)
    {
        string url = S3Urls.GetBucket() + path;
		
		Debug.Log (url);

        var www = new WWWClient(self, url);
        www.Timeout = (float)ApiManager.DefaultTimeOut.TotalSeconds;
        // The texture is assigned before completion runs, so the callback already sees the new
        // image.
        www.OnDone = (w) =>
        {
            self.mainTexture = w.texture;
            if (completion != null)
            {
                completion();
            }
        };
        www.Request();
    }

    public static void LoadingBanner(this UITexture self, string bannerId, Utilities.Jallerio.VoidDelegate completion = null)
    {
        // Same flow as LoadingTexture; only the way the URL is built differs.
        string url = S3Urls.GetBannerURL(bannerId);
        
		Debug.Log (url);

        var www = new WWWClient(self, url);
        www.Timeout = (float)ApiManager.DefaultTimeOut.TotalSeconds;
        www.OnDone = (w) =>
        {
            self.mainTexture = w.texture;
            if (completion != null)
            {
                completion();
            }
        };
        www.Request();
    }
}
