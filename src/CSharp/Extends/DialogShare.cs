/*
 * Runs the share dialog for the current world from WorldManager, with favorite, follow, share and
 * report buttons. Show reads the world's follow, favorite and bad flags, stored as "1"/"0"
 * strings. It then decides whether the world is the player's own, refreshes the labels and hooks
 * up the four buttons. Follow and favorite go through server calls whose callbacks flip the local
 * flag, write it back to the world data and call SetLabel again. This keeps the buttons and the
 * cached world data in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogShare : MonoBehaviour
{
    public DefaultDialogButton buttonPref;

    [Header("ダイアログ")]
    public GameObject dialogBody;
    public UITexture background;
    public UIGrid gridButtonsContainer;

    [Header("ボタン")]
    public DefaultDialogButton btnFavorite;
    public DefaultDialogButton btnFollow;
    public DefaultDialogButton btnShare;
    public DefaultDialogButton btnBad;

    private bool isFinishShown = false;

    /// <summary>
    /// Local copies of the world's flags; each is changed only after its matching request succeeds.
    /// </summary>
    private bool isBad;
    private bool isFavorite;
    private bool isFollow;
    private bool isMyWorld;

    public void AddButton(DDButtonColor color = DDButtonColor.White, string title = "", Utilities.Nintsuku.VoidDelegate selected = null)
    {
        var btn = Instantiate<DefaultDialogButton>(buttonPref);
        Utilities.Nintsuku.VoidDelegate selectedSound = delegate
        {

            if (color == DDButtonColor.Blue)
            {
                SoundManager.PlaySE("ButtonNegative", 1f, 0f, false);
            }
            else
            {
                SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
            }

            if (selected != null)
            {
                selected();
            }
        };
        btn.SetValue(color, DDBIcon.Non, title, selectedSound);

        gridButtonsContainer.AddChild(btn.transform);
        btn.gameObject.ResetScale();
        btn.gameObject.ResetLocalPosition();

        gridButtonsContainer.repositionNow = true;
    }

    public void Show()
    {
        isFinishShown = true;

        dialogBody.GetComponent<TweenScale>().PlayForward();
        background.enabled = true;

        DialogManager.Show(gameObject);

        isFollow = WorldManager.GetWorldData().follow == "1";

        if (WorldManager.GetWorldData().favorite == "1") //お気に入りは公開中のみ操作できる。判定はサーバーで実施する。BAD押したときも同様。
        {
            isFavorite = true;
        }

        isBad = WorldManager.GetWorldData().bad == "1";

        // Compares the player id as text with the world's user_id string; a match marks the world
        // as the player's own.
        isMyWorld = GameMaster.Instance.id.ToString() == WorldManager.GetWorldData().user_id;
        SetLabel();

        // The delegates are assigned on every Show, replacing any set before.
        btnFavorite.SelectedDelegate = OnClickFavorite;
        btnFollow.SelectedDelegate = OnClickFollow;
        btnShare.SelectedDelegate = OnClickShare;
        btnBad.SelectedDelegate = OnClickBad;
    }

    public void SetLabel()
    {
        // Done states use SkyBlue and pending states use Blue; share and BAD stay Blue whatever
        // the flags.
        if (isFavorite) //お気に入り押した後
        {
            btnFavorite.lblButtonTitle.text = Localization.Get("Share_Text_Favorite_Done");
            btnFavorite.SetColor(DDButtonColor.SkyBlue);
        }
        else   
        {
            btnFavorite.lblButtonTitle.text = Localization.Get("Share_Text_Favorite");
            btnFavorite.SetColor(DDButtonColor.Blue);
        }

        // The player's own world always shows the plain follow label, since OnClickFollow refuses
        // to follow oneself.
        if (isMyWorld)　//自分のワールド
        {
            btnFollow.lblButtonTitle.text = Localization.Get("Share_Text_Follow");
            btnFollow.SetColor(DDButtonColor.Blue);
        }
        else if (isFollow)  //Follow押した後
        {
            btnFollow.lblButtonTitle.text = Localization.Get("Share_Text_Follow_Done");
            btnFollow.SetColor(DDButtonColor.SkyBlue);
        }
        else
        {
            //「フォロー」
            btnFollow.lblButtonTitle.text = Localization.Get("Share_Text_Follow");
            btnFollow.SetColor(DDButtonColor.Blue);
        }

        //「シェアする」
        btnShare.lblButtonTitle.text = Localization.Get("Share_Text_Sare");
        btnShare.SetColor(DDButtonColor.Blue);

        //「BAD」
        btnBad.lblButtonTitle.text = Localization.Get("Share_Text_Bad");
        btnBad.SetColor(DDButtonColor.Blue);
    }

    public void Dismiss()
    {
        isFinishShown = false;

        dialogBody.GetComponent<TweenScale>().PlayReverse();
    }

    public void ShowFinished()
    {
        if (!isFinishShown)
        {
            background.enabled = false;
            DialogManager.Dismiss(gameObject);
        }
    }

    public void OnClickFollow()
    {
        SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);

        // Passes isFollow == false, so a world already followed gets false. Only the success
        // callback flips isFollow, writes "1" or "0" back and redraws the labels.
        if (!isMyWorld)
        {
            // The world owner's user_id is the id that gets followed.
            string selectedWorldId = string.Empty + WorldManager.GetWorldData().user_id;
            string selectedWorldName = WorldManager.GetWorldData().user_name;

            WorldManager.UserFollow(this, (isFollow == false), null, selectedWorldId, delegate
            {
                isFollow = !isFollow;
                WorldManager.GetWorldData().follow = isFollow ? "1" : "0";
                SetLabel();

            }, selectedWorldName,null);
        }
        else
        {
            string text = Localization.Get("Follow_Can_Not_Myself");
            DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, text, string.Empty);
            dialog.AddOKButton(null, false);
            dialog.Show();
        }
    }

    public void OnClickShare()
    {
        SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);

        Utilities.Nintsuku.Common.ShareGame(null);
    }

    public void OnClickFavorite() //Favorite API→/games/like
    {
        SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
        // Favorite toggles with no confirmation, while reporting a world asks first.
        Evaluate(true);
    }

    public void OnClickBad() //報告API→/games/bad
    {
        // A world already reported shows an error instead. Otherwise a confirmation dialog calls
        // Evaluate(false), but only when OK is pressed.
        if (!isBad)
        {

            SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);

            DefaultDialog dialog;
            string text = Localization.Get("Report_Conf_Title");
            dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, text, Localization.Get("Report_Conf_Message"));
            dialog.AddCancelButton(null);

            dialog.AddOKButton(delegate
            {
                Evaluate(false);
            }, true);

            dialog.Show();
        }   
        else
        {
            Utilities.Nintsuku.Common.ShowErrorDialog("DialogMessage_AlreadyBad");
        }

    }

    private void Evaluate(bool isLike = true)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();

        // Both values are sent as strings. The response must carry a new access_token, which
        // replaces the stored one before anything else happens.
        param.Add("access_token", string.Empty + GameMaster.Instance.access_token);
        param.Add("game_id", string.Empty + WorldManager.GetWorldData().id);
        // Example: isLike true requests /games/like, and false requests /games/bad.
        string url = "/games/" + (isLike ? "like" : "bad");

        ApiManager.Request(this, url, param, delegate (WWW response)
        {
            var ret_json = (Json.Deserialize(response.text) as IDictionary);
            GameMaster.Instance.access_token = (string)ret_json["access_token"];

            if (isLike)
            {
                // A like response flips isFavorite and writes it back, and
                // GameMaster.WorldListFavorite is set to null. Which notice appears depends on the
                // new value.
                isFavorite = !isFavorite;
                WorldManager.GetWorldData().favorite = isFavorite ? "1" : "0";

                GameMaster.WorldListFavorite = null;

                if (isFavorite == true)
                {
                    DefaultDialog.ShowNotification(Localization.Get("Favorite_Comp_Title"), Localization.Get("Favorite_Comp_Message"), 1.5f, null);
                }
                else
                {
                    DefaultDialog.ShowNotification(Localization.Get("DialogMessage_AlreadyFavorite"), string.Empty, 1.5f, null);
                }
            }
            else
            {
                // isBad is set only inside the notification's callback, so it stays false until
                // that callback runs.
                DefaultDialog.ShowNotification(Localization.Get("Report_Comp_Title"), string.Empty, 1.5f, delegate
                {
                    isBad = true;
                    WorldManager.GetWorldData().bad = isBad ? "1" : "0";
                });
            }

            // Runs right after the response, before the BAD callback has set isBad; the BAD label
            // does not depend on isBad.
            SetLabel();
        }, null);
    }
}
