/*
 * Decides whether the seven-day login bonus panel should appear, then fills its stamps. ShowDay
 * runs first: it maps the server's consecutive-login count onto a day from 1 to 7. When that day
 * differs from the one saved in PlayerPrefs, it stores the day in the static ShowDayIndex. Show
 * saves that day and starts _Show, which gives each day's bonus entry to a stamp and picks the
 * stamp's state relative to that day. Closing goes through the position tween: a click reverses it
 * only once closing has been enabled and the tween is fully open, and the panel destroys itself
 * when the tween is back at its start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyBonusPanel : MonoBehaviour
{
    private const string ShowLoginBonusKey = "ShowLoginBonusKey";
    /// <summary>
    /// Day from 1 to 7 chosen by ShowDay. It stays -1 until ShowDay finds a new day, and Show saves
    /// whatever value it holds.
    /// </summary>
    public static int ShowDayIndex = -1;

    private List<Dictionary<string, string>> NormalBonusData = new List<Dictionary<string, string>>()
    {
        new Dictionary<string, string>(){ {"day","1"}, {"item_id", "147"} },
        new Dictionary<string, string>(){ {"day","2"}, {"item_id", "148"} },
        new Dictionary<string, string>(){ {"day","3"}, {"item_id", "149"} },
        new Dictionary<string, string>(){ {"day","4"}, {"item_id", "150"} },
        new Dictionary<string, string>(){ {"day","5"}, {"item_id", "151"} },
        new Dictionary<string, string>(){ {"day","6"}, {"item_id", "152"} },
        new Dictionary<string, string>(){ {"day","7"}, {"item_id", "153"} },
    };

    private Dictionary<string, string> EventDetailData = new Dictionary<string, string>()
    {
        {"event_title", "期間限定!ログインボーナス10倍!"},
        {"event_about", "開催期間3月27日(金)まで"},
    };
    private List<Dictionary<string, string>> EventBonusData = new List<Dictionary<string, string>>()
    {
        new Dictionary<string, string>(){ {"day","1"}, {"item_id", "159"} },
        new Dictionary<string, string>(){ {"day","2"}, {"item_id", "160"} },
        new Dictionary<string, string>(){ {"day","3"}, {"item_id", "161"} },
        new Dictionary<string, string>(){ {"day","4"}, {"item_id", "162"} },
        new Dictionary<string, string>(){ {"day","5"}, {"item_id", "163"} },
        new Dictionary<string, string>(){ {"day","6"}, {"item_id", "164"} },
        new Dictionary<string, string>(){ {"day","7"}, {"item_id", "165"} },
    };


    public static bool ShowDay()
    {
        var Login_serial_days = SingletonMonoBehaviour<GameMaster>.Instance.UserData["login_serial_days"] as string;

        int loginDay = 0;
        // A missing, non-numeric, zero or negative count keeps the panel hidden. The count wraps
        // every seven days: 9 gives 9 % 7 = 2, and 14 gives 0, which becomes 7.
        if (int.TryParse(Login_serial_days, out loginDay) && loginDay > 0) {
            loginDay = loginDay % 7;
            if (loginDay == 0) {
                loginDay = 7;
            }
            // GetInt returns 0 for an unset key, which never matches a day from 1 to 7, so the
            // first valid check always shows the panel.
            if (PlayerPrefs.GetInt(ShowLoginBonusKey) != loginDay) {
                ShowDayIndex = loginDay;
                return true;
            } else {
                return false;
            }
        }
        return false;
    }

    public TweenPosition twPosMain;

    public UILabel lblTitle;
    public UILabel lblTitleShadow;
    public UILabel lblAbout;
    public UILabel lblEventTitle;
    public UILabel lblEventTitleShadow;
    public UILabel lblEventAbout;
    public UILabel lblEventAboutShadow;

    public List<DailyBonusItem> imgStamps = new List<DailyBonusItem>();

    bool canClose = false;

    private bool isDebugEvent = false; 


    public void Show()
    {
        // Once the day is saved, ShowDay returns false until the login count moves to another day.
        PlayerPrefs.SetInt(ShowLoginBonusKey, ShowDayIndex);

        StartCoroutine(_Show( ((isDebugEvent)?EventBonusData:NormalBonusData)));
    }

    private IEnumerator _Show(IList bonusData)
    {
        // A processing dialog stays up for a tenth of a second before the stamps are laid out.
        var dialog = DefaultDialog.Instantiate(DialogStyle.Processing, string.Empty, string.Empty);
        dialog.Show();
        yield return new WaitForSeconds(0.1f);
        dialog.Dismiss();

        lblTitle.gameObject.SetActive(!isDebugEvent);
        lblAbout.gameObject.SetActive(!isDebugEvent);
        lblEventTitle.gameObject.SetActive(isDebugEvent);
        lblEventAbout.gameObject.SetActive(isDebugEvent);
        // Fix flickering
        yield return null;

        if (isDebugEvent)
        {
            lblEventTitle.text = EventDetailData["event_title"];
            lblEventTitleShadow.text = lblEventTitle.text;
            lblEventAbout.text = EventDetailData["event_about"];
            lblEventAboutShadow.text = lblEventAbout.text;
        }

        int index = 0;
        // imgStamps is indexed by position, so it needs at least as many entries as the bonus
        // list, which has seven. With ShowDayIndex 3, stamps 1 and 2 are displayed, stamp 3 plays
        // its animation and stamps 4 to 7 stay hidden.
        foreach (IDictionary data in bonusData)
        {
            imgStamps[index].BonusData = data;
            if (ShowDayIndex == index + 1)
            {
                imgStamps[index].OnStamp(DailyBonusItem.StampState.Anime);
            }
            else if (ShowDayIndex < index + 1)
            {
                imgStamps[index].OnStamp(DailyBonusItem.StampState.Hide);
            }
            else
            {
                imgStamps[index].OnStamp(DailyBonusItem.StampState.Display);

            }
            index += 1;
        }
        yield return null;
    }


    public void OnClickClose()
    {

        if (canClose == false) return;

        // Reversing only from a fully open tween means a click during the closing motion does
        // nothing.
        if (twPosMain.tweenFactor == 1f)
        {
            twPosMain.PlayReverse();
        }
    }

    public void OnFinishShowPanel()
    {
        // At factor 0 the panel has closed and is destroyed. Otherwise it has opened, and
        // ClosingOK enables closing 1.5 seconds later.
        if (twPosMain.tweenFactor == 0f)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            Invoke("ClosingOK", 1.5f);
        }
    }

    void ClosingOK()
    {
        canClose = true;
    }
}
