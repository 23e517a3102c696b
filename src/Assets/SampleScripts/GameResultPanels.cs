/*
 * Drives the result screen shown after a stage. ShowStatus or ShowStageFailure activates one entry
 * of panels under mainPanel, chosen by the PanelStyle value, and sets the movie button from the
 * recording checks. Start hides everything and restores the follow and favorite state from
 * WorldManager's world data. The follow, like and bad handlers update that state after their
 * server calls. Share and next-stage clicks report a GRPBIndex through the delegate saved by
 * ShowStatus, while ShowStageFailure returns an observable of the player's choice instead.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Utilities.Jallerio;

public class GameResultPanels : MonoBehaviour
{
    public List<UIPanel> panels = new List<UIPanel>();
    [Header("共通")]
    public UIPanel mainPanel;
    public GameObject btnShare;
    public GameObject btnMovie;
    public UIButton btnReport;
    public UIButton btnFavorite;
    public UIButton btnFollow;
    //デリゲートのインスタンス
    private PanelDelegate panelDelegate;
    private PanelStyle style;
    private bool isBad;
    private bool isFavorite;
    private bool isFollow;


    void Start()
    {
        // Start hides the share and movie buttons and every style panel; a later ShowStatus or
        // ShowStageFailure shows the one needed.
        btnShare.SetActive(false);
        btnMovie.SetActive(false);
        //パネル（UI）をすべて非アクティブ化
        foreach (UIPanel panel in panels)
        {
            panel.gameObject.SetActive(false);
        }

        if (WorldManager.GetWorldData() != null
            && !string.IsNullOrEmpty(WorldManager.GetWorldData().follow))
        {
            // Follow is true only when the world data's flag is exactly "1". Missing data leaves
            // it false and the button's look unchanged.
            isFollow = WorldManager.GetWorldData().follow == "1";
        }

        if (isFollow)
        {
            WorldManager.SetFollowButtonOrange(isFollow, btnFollow);
        }

        if (WorldManager.GetWorldData() != null)
        {
            // Favorite is read whenever world data exists, and the star icon is set for both
            // states.
            isFavorite = WorldManager.GetWorldData().favorite == "1";
            SetFavoriteIcon();
        }
    }

    /// <summary>
    /// パネル（UI）表示
    /// </summary>
    /// <param name="style">パネルのstyle</param>
    public void ShowStatus(PanelStyle style, PanelDelegate selectedDelegate = null)
    {
        bool isUsed = ( true );
        mainPanel.enabled = isUsed;
        this.style = style;
        //スタイルのパネルを表示する
        panels[(int)this.style].enabled = isUsed;
        panels[(int)this.style].gameObject.SetActive(isUsed);

        // isUsed is true, so the movie button appears only when all three recording checks pass.
        btnMovie.SetActive(Movie.RecOn() && Movie.IsStageRecOn() && (Movie.IsRecOn () == isUsed));
        switch (this.style)
        {
            case PanelStyle.StageClear:
                break;
            case PanelStyle.StageFailure:
                break;
            // Game over hides the share, report, favorite and follow buttons; the other styles
            // leave them as they are.
            case PanelStyle.GameOver:
                btnShare.SetActive(false);
                btnReport.gameObject.SetActive(false);
                btnFavorite.gameObject.SetActive(false);
                btnFollow.gameObject.SetActive(false);
                break;
            default:
                break;
        }

        //デリゲートの実体化
        panelDelegate = selectedDelegate;
    }

    /// <summary>
    /// ステージ失敗パネルを表示するメソッド
    /// </summary>
    /// <param name="mode">ステージ失敗パネルの表示モード</param>
    public IObservable<bool> ShowStageFailure(
        StageFailurePanelMode mode
    )
    {
        // This path does not replace panelDelegate; the caller reacts to the returned observable
        // instead.
        UIPanel targetPanel = panels[(int)PanelStyle.StageFailure];
        StageFailurePanel stageFailurePanel = targetPanel.GetComponent<StageFailurePanel>();
        mainPanel.enabled = true;
        targetPanel.enabled = true;
        targetPanel.gameObject.SetActive(true);
        stageFailurePanel.Show(mode);
        this.style = PanelStyle.StageFailure;

        //動画マネージャに記録中かを問い合わせ、記録中でなければボタン非表示にする
        if (Movie.RecOn() && Movie.IsStageRecOn() && Movie.IsRecOn())
        {
            btnMovie.SetActive(true);
        }
        else
        {
            btnMovie.SetActive(false);
        }

        // 進む選択肢のボタン情報1
        IObservable<bool> okButtonSource = stageFailurePanel.ObserveOK ().Select (
            _ => true
        );

        // キャンセル選択肢のボタン情報2
        IObservable<bool> goCancelButtonSource = stageFailurePanel.ObserveCancel ().Select (
            _ => false
        );

        // OK emits true and cancel emits false. The merged stream completes once the failure
        // panel's GameObject is disabled, so subscribers get no clicks after it is hidden.
        return Observable.Merge(
            okButtonSource,
            goCancelButtonSource
        ).TakeUntilDisable(targetPanel.gameObject);
    }

    private void SetFavoriteIcon(){
        if (isFavorite)
        {
            // Both the current sprite and UIButton's normalSprite change, so the button does not
            // switch back to the old star when its hover or press state ends.
            btnFavorite.GetComponent<UISprite> ().spriteName = "icon_star";
            btnFavorite.normalSprite = "icon_star";
        }
        else
        {
            btnFavorite.GetComponent<UISprite> ().spriteName = "star_off";
            btnFavorite.normalSprite = "star_off";
        }
    }

    public void OnClickFollow(UIButton button)
    {
        // Clicks are ignored when the user is already followed. The callback therefore flips false
        // to true and writes "1" back so later screens read the new state.
        if (isFollow)
        {
            return;
        }

        // user_id is joined to an empty string, so it is sent as text whatever its type.
        string userID = string.Empty + WorldManager.GetWorldData().user_id;
        string userName = WorldManager.GetWorldData().user_name;

        WorldManager.UserFollow(
            this,
            true,
            button,
            userID,
            () =>
            {
                this.isFollow = ! this.isFollow;
                WorldManager.GetWorldData().follow = this.isFollow ? "1" : "0";
            },
            userName
        );
    }

    /// <summary>
    /// いいね!ボタンをクリックしたときの処理
    /// </summary>
    public void OnClickLike(){
        SoundManager.PlaySE("ButtonPositive");
        this.Evaluate(true);
    }

    /// <summary>
    /// 悪いね!ボタンをクリックしたときの処理
    /// </summary>
    public void OnClickBad(){
        // A first report asks for confirmation, and only the OK button sends Evaluate(false).
        // Otherwise an error dialog appears and the report button's collider is turned off so the
        // button stops taking clicks.
        if (!isBad)
        {
            SoundManager.PlaySE("ButtonPositive");
            string massage =  Localization.Get( "world_search_screen_user_world_tab_play_preparation_screen_notice_screen_1", true );
            DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, massage, Localization.Get( "world_search_screen_user_world_tab_play_preparation_screen_notice_screen_2", true ));
            dialog.AddCancelButton();
            dialog.AddOKButton(
                ()  =>
                {
                    Evaluate(false);
                }
            );
            dialog.Show();
        }
        else
        {
            Common.ShowErrorDialog("DialogMessage_AlreadyBad");
            btnReport.enabled = false;
            btnReport.GetComponent<Collider>().enabled = false;
            btnReport.enabled = true;
        }
    }

    /// <summary>
    /// ステージを評価する事象
    /// </summary>
    /// <param name="isLike">真であれば「いいね!」、偽であれば「悪いね!」とする</param>
    private void Evaluate(bool isLike = true)
    {
        Dictionary<string,string> dic = new Dictionary<string, string> ();
        dic.Add ("access_token", string.Empty + GameMaster.Instance.access_token);
        dic.Add ("game_id", string.Empty + WorldManager.GetWorldData().id);

        // Posts to /games/like or /games/bad with the access token and game id; isLike alone picks
        // the endpoint.
        ApiManager.Request (
            this, "/games/" + (isLike ? "like" : "bad"),
            dic,
            delegate(WWW response)
            {
                var dict = Json.Deserialize (response.text) as IDictionary;
                GameMaster.Instance.access_token = (string)dict ["access_token"];
                if(isLike){
                    // Like toggles the local favorite flag, copies it into the world data and the
                    // star icon, and sets GameMaster's cached favorite list to null. A newly added
                    // favorite then shows a 1.5-second notification with a title and message; a
                    // removed one shows a title-only notice.
                    this.isFavorite = ! this.isFavorite;
                    WorldManager.GetWorldData ().favorite = this.isFavorite ? "1" : "0";
                    Debug.Log("favorite_status=>" + this.isFavorite );
                    this.SetFavoriteIcon ();
                    GameMaster.WorldListFavorite = null;

                    // アラート表示
                    if (this.isFavorite)
                    {

                        DefaultDialog.ShowNotification(Localization.Get("Favorite_Comp_Title", true), Localization.Get("Favorite_Comp_Message", true), 1.5f, null);
                    }
                    else
                    {
                        DefaultDialog.ShowNotification(Localization.Get("DialogMessage_AlreadyFavorite", true), string.Empty);
                    }
                }else{
                    // After the report notice closes, the report button's collider is disabled and
                    // the world data's bad flag is set from isBad.
                    DefaultDialog.ShowNotification (Localization.Get ("Report_Comp_Title", true), string.Empty, 1.5f,
                        () =>
                        {
                            btnReport.enabled = false;
                            btnReport.GetComponent<Collider>().enabled = false;
                            btnReport.enabled = true;
                            WorldManager.GetWorldData ().bad = this.isBad ? "1" : "0";
                        }
                    );
                }
            }
        );
    }

    /// <summary>
    /// 動画シェア画面に移動する
    /// </summary>
    public void OnClickMoveShare()
    {
        SoundManager.PlaySE("ButtonPositive");
        // Without a delegate from ShowStatus, the click only plays the sound.
        if (panelDelegate != null)
        {
            //リザルトパネルの戻り値のアクションの値を引き渡す
            panelDelegate(GRPBIndex.MovieShare);
        }
    }

    /// <summary>
    /// シェア画面に移動する
    /// </summary>
    public void OnClickShare()
    {
        SoundManager.PlaySE("ButtonPositive");
        if (panelDelegate != null)
        {
            //リザルトパネルの戻り値のアクションの値を引き渡す
            panelDelegate(GRPBIndex.Share);
        }
    }

    /// <summary>
    /// 進むボタンを押したときの処理
    /// </summary>
    public void OnClickNextStage()
    {
        SoundManager.PlaySE("ButtonPositive");
        if (panelDelegate != null)
        {
            //リザルトパネルの戻り値のアクションの値を引き渡す
            panelDelegate(GRPBIndex.NextStage);
        }
    }
}
