/*
 * Opens and closes the notice frame with sound effects. It sets the header badge by fetching the
 * news JSON and adding one to a starting count for each news item whose stored flag is 1. An
 * offline check or a failed or disposed request shows a connect error dialog, and its retry
 * repeats the whole fetch with the same starting count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Nintsuku;

namespace Jallerio.Remake.UI.Header
{
  public class Notice : MonoBehaviour
  {
    public GameObject NoticeBadgeFrame;
    public GameObject NoticeFrame;
    public NoticePanel NoticePanel;
    public UILabel NoticeCountLabel;

    private void SetMailCount(int count)
    {
      // Only counts above zero show the label's parent; for example 12 is shown as "12".
      if (count > 0)
      {
        this.NoticeCountLabel.text = count.ToString("D");
        this.NoticeCountLabel.transform.parent.gameObject.SetActive(true);
      }
      else
        this.NoticeCountLabel.transform.parent.gameObject.SetActive(false);
    }

    public void OnClickPanelClose()
    {
      SoundManager.PlaySE("CloseWindow");
      this.NoticeFrame.SetActive(false);
    }

    public void OnClickShowNoticePanel()
    {
      SoundManager.PlaySE("ButtonPositive");
      this.NoticeFrame.SetActive(true);
      this.NoticePanel.Show();
    }

    public void ReloadNotice() => this.NoticePanel.GetOriginalNews();

    public void OnCloseNotice()
    {
      SoundManager.PlaySE("CloseWindow");
      this.NoticeFrame.SetActive(false);
    }

    public void SetNoticeBadge(int badge) => this.GetOriginalNewsCount(badge);

    private void GetOriginalNewsCount(int badge)
    {
      if (!ApiManager.CanConnectNetworlk())
      {
        ApiManager.ShowConnectErrorDialog(() => this.GetOriginalNewsCount(badge));
      }
      else
      {
        WWWKit.WWWClient wwwClient = new WWWKit.WWWClient(SingletonMonoBehaviour<GameMaster>.Instance, S3Urls.NewsJsonUrl(System.DateTime.Now.ToString("yyMMddhhmmss")));
        wwwClient.Timeout = (float) ApiManager.DefaultTimeOut.TotalSeconds;
        wwwClient.OnDone = www =>
        {
          // The body is wrapped in brackets before parsing, so comma-separated objects parse as
          // one list; each element must be a dictionary with a string news_id.
          IList<object> newsList = (IList<object>) Json.Deserialize("[" + www.text + "]");
          foreach (IDictionary<string, object> news in newsList)
          {
            // Example: a starting badge of 2 and three items with one flagged 1 gives 3, so the
            // badge frame and count label are shown.
            if (Utilities.Nintsuku.Common.GetNewsFlag((string) news["news_id"]) == 1)
              ++badge;
          }
          if (badge > 0)
          {
            this.NoticeBadgeFrame.SetActive(true);
            this.SetMailCount(badge);
          }
          else
          {
            this.NoticeBadgeFrame.SetActive(false);
          }
        };
        wwwClient.OnFail = www =>
        {
          ApiManager.ShowConnectErrorDialog(() => this.GetOriginalNewsCount(badge));
        };
        wwwClient.OnDisposed = () =>
        {
          ApiManager.ShowConnectErrorDialog(() => this.GetOriginalNewsCount(badge));
        };
        wwwClient.Request();
      }
    }
  }
}
