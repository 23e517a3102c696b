/*
 * Drives the game menu. Each button's object name is parsed as a Menu value, which picks the
 * sub-panel to open: web pages for credits, help and terms, coin balances, options, character
 * choice, an external site, returning to title, and the data takeover flow. Takeover chains a
 * caution dialog, a password check, a server passcode request and a result dialog. Character
 * changes are sent to the server before GameMaster is updated. OnClickClose reloads MyPage when
 * the character differs from the one captured at Start.
 */
using Remake.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using Utilities.Nintsuku;
using System.IO;
using Jallerio.Remake.DataMoving;
using UniRx;
using Jallerio.Remake.MenuPanel;
using UnityEngine;

public class MenuPanel : BaseLogic
{
    //メニューのIndex
    private enum Menu
    {
        /// <summary>
        /// These values must match both the numeric names of the menu button objects and the
        /// positions in menuDetailPanels, because OnClickMenu parses a name and uses the same
        /// number as the list index.
        /// </summary>
        DataTakeover = 0,
        PurchaseHistory = 1,
        Helps = 2,
        Credit = 3,
        Options = 4,
        PlayerChange = 5,
        Agreement = 6,
        OfficialSite = 7,
        Title = 8,
        Twitter = 9,
        YouTube = 10,
        DebugInfo = 11,
        DebugGift = 12,
        DebugItem = 13
    }

    [Header("サブメニュー")]
    public UILabel lblMenuTitle;
    public UIButton btnDefaultBack;
    /// <summary>
    /// Indexed by Menu value. OnCloseMenu skips null entries.
    /// </summary>
    public List<GameObject> menuDetailPanels = new List<GameObject>();
    public GameObject menuPanel;

    [Header("プレイヤー変更")]
    public PlayerControl ctrNindo;
    public PlayerControl ctrNazuna;
    public UIButton btnNindo;
    public UIButton btnNazuna;

    [Header("データ引き継ぎ")]
    public DialogExtends dialogTakeoverCodePref;
    /// <summary>
    /// Dialog prefabs that are instantiated again on each takeover attempt.
    /// </summary>
    [SerializeField] private CautionDialog _cautionDialog;
    /// <summary>
    /// Rebound at runtime to the input inside the instantiated caution dialog. IsPasswordSuccess
    /// and the passcode request both read it.
    /// </summary>
    [SerializeField] private UIInput _password;
    [SerializeField] private TakeOverPublishInputDialog _publishInputDialog;
    [SerializeField] private TakeOverResultDialog _takeOverResultDialog;

    [Header("招待コード")]
    public UILabel labelMyCode;
    public UIInput inputFriendCode;
    public UILabel lblFriendIDAbout;

    [Header("購入履歴")]
    //購入履歴
    public UILabel labelPaidGemCount;
    public UILabel labelFreeGemCount;
    public UILabel labelReturnCode;
    public UIInput inputReturnCode;
    public UILabel titleLabel;
    [Header("特典コード")]
    //特典コード
    public UIInput inputRewardsCode;
    public UILabel lblRewardCodeError;

    [Header("デバッグ")]
    public List<GameObject> debugObjects = new List<GameObject>();

    /// <summary>
    /// Character id captured at Start. OnClickClose compares it with the current one to detect a
    /// change made while the menu was open.
    /// </summary>
    private Menu menuIndex;
    private int characterID;


    /// <summary>
    /// 招待コードコピー
    /// </summary>
    public void OnClickMyCodeCopy()
    {
        SoundManager.PlaySE("ButtonPositive");
        ClipboardHelper.clipBoard = labelMyCode.text;
        // Shows the notification for 1.5 seconds.
        DefaultDialog.ShowNotification(Localization.Get("Menu_MyCodeCopy"), string.Empty, 1.5f);
    }

    public void OnClickFriendCodeRegister()
    {
    }

    public void OnClickTakeoverCodeRegister()
    {
    }

    private void Start()
    {
        characterID = GameMaster.CharacterId;

        // Debug-only objects stay active only in development builds.
        if (!Debug.isDebugBuild)
        {
            foreach (var debugObject in debugObjects)
            {
                debugObject.SetActive(false);
            }
        }
    }

    public void OnClickClose()
    {
        // Reload MyPage only when it is the current scene and the character changed. For example,
        // opening with 33, switching to 34 and closing reloads it.
        if (Application.loadedLevelName == "MyPage" && characterID != GameMaster.CharacterId)
            FadeManager.LoadLevel("MyPage", 0.3f, null, null);

        SoundManager.PlaySE("CloseWindow");
        gameObject.SetActive(false);
        // Hidden at once, then destroyed 0.1 seconds later.
        Destroy(gameObject, 0.1f);
    }

    public void OnClickMenu(Transform t)
    {
        menuPanel.SetActive(true);
        SoundManager.PlaySE("ButtonPositive");
        // The Transform name must be a plain integer, such as "3" for Credit. Any other name makes
        // int.Parse throw a FormatException.
        int index = int.Parse(t.name);
        menuIndex = (Menu)index;
      

        // Every choice hides the main title and shows the sub-menu title and back button.
        // OnCloseMenu restores the main title.
        titleLabel.gameObject.SetActive(false);
        
        lblMenuTitle.transform.parent.gameObject.SetActive(true);
        btnDefaultBack.gameObject.SetActive(true);
        
        switch (menuIndex)
        {
            //タケオーバー
            case Menu.DataTakeover:
                {
                    // Takeover runs in its own dialogs, so the shared sub-menu panel is hidden.
                    menuPanel.SetActive(false);

                        // Back closes the dialog with no action. Next goes on only when
                        // IsPasswordSuccess holds; otherwise the dialog stays open.
                        var _dialog = Instantiate(_cautionDialog);
                        _dialog.OnClickBackButtonEvent( // 戻るボタンをクリック
                            () =>
                            {
                                _dialog.Dismiss();
                                _dialog.ShowFinished();
                                SoundManager.PlaySE("CloseWindow");
                            });

                        _dialog.OnClickNextButtonEvent( // 次へボタンをクリック
                            () =>
                            {
                                if (!IsPasswordSuccess)
                                {
                                    return;
                                }

                                _dialog.Dismiss();
                                _dialog.ShowFinished();
                                SoundManager.PlaySE("ButtonPositive");
                                OnClickShowTakeoverCode();
                            });

                        _dialog.Show();
                        // One frame after Show, _password is rebound to the dialog's input named
                        // input_takeoverPassword. From then on, the Next check and the passcode
                        // request use the text typed in this dialog.
                        CoroutineCommon.CallWaitForOneFrame(
                                () =>
                                {
                                    _password = GameObject.Find("input_takeoverPassword").GetComponent<UIInput>();
                                });

                    }

                    break;
            //クレジット
            case Menu.Credit:
                {
                    // Each web-page entry opens its detail panel and loads a page. When the web
                    // view closes, the observer calls OnCloseMenu to return to the menu.
                    lblMenuTitle.text = Localization.Get("menu_top_screen_7");
                    menuDetailPanels[index].SetActive(true);
                    menuDetailPanels[index].GetComponent<MenuWebViewPanel>().SetURL(
                      Utilities.Nintsuku.Config.WebURLCredit,
                     Observer.Create<Unit>( _=> {
                       OnCloseMenu();
                      }));
                    break;
                }

            //購入履歴（旧）
            case Menu.PurchaseHistory:
                {
                    lblMenuTitle.text = Localization.Get("menu_top_screen_4");
                    menuDetailPanels[index].SetActive(true);
                    // Coin counts arrive asynchronously, and the result is dropped if the menu is
                    // destroyed first.
                    ObservableApis.FetchCoins(GameMaster.Instance, Utilities.Nintsuku.Common.GetPlatform()).TakeUntilDestroy(gameObject).Subscribe((result) =>
                    {
                        labelPaidGemCount.text = result.PaidCoins.ToString();
                        labelFreeGemCount.text = result.FreeCoins.ToString();
                    });

                    //購入履歴
                    inputReturnCode.value = "" + GameMaster.Instance.device_id;
                    break;
                }

            //各変更
            case Menu.Options:
                {
                    lblMenuTitle.text = Localization.Get("menu_top_screen_3");
                    menuDetailPanels[index].SetActive(true);
                    // The options panel is shown through its own Show after its object is
                    // activated.
                    OptionsSettingPanel optionPanel = menuDetailPanels[index].GetComponent<OptionsSettingPanel>();
                    optionPanel.Show();
                    break;
                }
            //プレイヤー変更
            case Menu.PlayerChange:
                {
                    lblMenuTitle.text = Localization.Get("Menu_PlayerChange");
                    menuDetailPanels[index].SetActive(true);
                    ChangeSelect();
                    break;
                }
            //ヘルプ
            case Menu.Helps:
                {
                    lblMenuTitle.text = Localization.Get("menu_top_screen_6");
                    menuDetailPanels[index].SetActive(true);
                    menuDetailPanels[index].GetComponent<MenuWebViewPanel>().SetURL(
                       S3Urls.HelpUrl(string.Empty),
                       Observer.Create<Unit>(_ =>
                       {
                           OnCloseMenu();
                       }));
                    break;
                }
          
            //利用規約
            case Menu.Agreement:
                {
                    lblMenuTitle.text = Localization.Get("menu_top_screen_5");
                    menuDetailPanels[index].SetActive(true);
                    menuDetailPanels[index].GetComponent<MenuWebViewPanel>().SetURL(S3Urls.TermUrl(),
                     Observer.Create<Unit>(_ => {
                         OnCloseMenu();
                     }));
                    break;
                }
            //かぶりんクリエイター公式サイト
            case Menu.OfficialSite:
                {
                    menuPanel.SetActive(false);
                    // Japanese and Korean get dedicated pages. Every other language falls to the
                    // English page, so the initial value is always overwritten. The page opens in
                    // the platform browser.
                    string url = "http://www.miveno.com/works/kaburincreator/";
                    switch (Localization.language)
                    {
                        case "Japanese":
                            url = "http://www.miveno.com/works/kaburincreator/";
                            break;
                        case "Korean":
                            url = "http://www.miveno.com/works/kaburincreator/kr.php";
                            break;
                        default:
                            url = "http://www.miveno.com/works/kaburincreator/en.php";
                            break;
                    }

                    Application.OpenURL(url);
                    break;
                }
            case Menu.Title:
                {
                    // Returning to title is ignored while detail panel 4, the Options panel, is
                    // open.
                    if (menuDetailPanels[4].activeSelf)
                    {
                        return;
                    }

                    // Clears the selected world and the login flag, asks HomeKaburinManager to
                    // play its MyPage animation, and then removes the menu the same way
                    // OnClickClose does, without reloading the scene.
                    HomeKaburinManager homeKaburin = FindObjectOfType<HomeKaburinManager>();
                    menuPanel.SetActive(false);
                    WorldManager.SetWorldData(null);
                    GameMaster.IsLogin = false;
                    
                    homeKaburin.ChangeKaburinsAnimation("MyPage");

                    gameObject.SetActive(false);
                    Destroy(gameObject, 0.1f);

                }
                break;
            case Menu.Twitter:
                {
                    menuPanel.SetActive(false);
                    Application.OpenURL("");
                    break;
                }
            case Menu.YouTube:
                {
                    menuPanel.SetActive(false);
                    Application.OpenURL("");                    
                    break;
                }
            
            
        }
    }


    /// <summary>
    /// Undoes OnClickMenu's panel changes. It deactivates each non-null detail panel, shows the
    /// main title again and hides the sub-menu panel.
    /// </summary>
    public void OnCloseMenu()
    {
        foreach (var item in menuDetailPanels)
        {
            if (item != null)
                item.SetActive(false);
        }

        titleLabel.gameObject.SetActive(true);
        
        menuPanel.SetActive(false);
        SoundManager.PlaySE("CloseWindow");
    }

    private void ChangeSelect()
    {
    }

    public void OnClickChangeCharacter(Transform t)
    {
        SoundManager.PlaySE("ButtonPositive");
        // Maps the tapped object's name to a character id: Nindo gives 33, Nazuna gives 34, and
        // any other name defaults to 33.
        int characterID = 33;
        if (t.name == "Nindo")
        {
            characterID = 33;
        }
        else if (t.name == "Nazuna")
        {
            characterID = 34;
        }

        // Nothing is sent when the chosen character is already active.
        if (GameMaster.CharacterId != characterID)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("access_token", "" + GameMaster.Instance.access_token);
            param.Add("nickname", "" + GameMaster.Instance.user_name);
            param.Add("character_id", "" + characterID);
            // The response carries a new access token that replaces the stored one. The local
            // character id changes only after the server answers, and then the header status is
            // refreshed.
            ApiManager.Request(this, "/users/update", param, (response) =>
            {
                IDictionary dict = (IDictionary)Json.Deserialize(response.text);
                GameMaster.Instance.access_token = (string)dict["access_token"];
                GameMaster.CharacterId = characterID;

                ChangeSelect();

                GameMaster.Header.ResetStatus();
            });
        }
    }

    /// <summary>
    /// Requests a takeover passcode using the device id, the secret key and the typed password.
    /// </summary>
    public void OnClickShowTakeoverCode()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("device_id", "" + GameMaster.Instance.device_id);
        param.Add("secret_key", "" + GameMaster.Instance.secret_key);
        param.Add("password", _password.value); //パスワードを渡すようにする

        ApiManager.Request(this, "/users/passcode", param, (WWW resp)=>
        {
            IDictionary dict = (IDictionary)Json.Deserialize(resp.text);
            // The access token from the response replaces the stored one before anything else is
            // read.
            GameMaster.Instance.access_token = (string) dict["access_token"];
            // Wrapping the text in brackets turns the single JSON object into a one-element array,
            // so the loop runs once and reads passcode and expires_in. The cast needs the parser
            // to return the number as a long.
            IList respArray = (IList)Json.Deserialize("[" + resp.text + "]");
            string passcode = string.Empty;
            long expires_in = 0;
            // The stored takeover code input count is reset to 0 once a passcode is issued.
            PlayerPrefs.SetInt(Utilities.Nintsuku.Config.TakeoverCodeInputTimes,0);
            foreach (IDictionary content in respArray)
            {
                passcode = (string)content["passcode"]; 
                expires_in = (long)content["expires_in"];
            }

            SoundManager.PlaySE("ButtonPositive");

                // The result dialog gets both the passcode and the password. Its Back and Next
                // buttons both just close it and differ only in sound.
                var _dialog = Instantiate(_publishInputDialog);
                _dialog.PassCode = passcode;
                _dialog.PassWord = _password.value;
                _dialog.OnClickBackButtonEvent( // 戻るボタンをクリック
                    () =>
                    {
                        _dialog.Dismiss();
                        _dialog.ShowFinished();
                        SoundManager.PlaySE("CloseWindow");
                    });

                _dialog.OnClickNextButtonEvent( // 次へボタンをクリック
                    () =>
                    {                        
                        _dialog.Dismiss();
                        _dialog.ShowFinished();
                        SoundManager.PlaySE("ButtonPositive");
                    });

                _dialog.Show();

        });

    }

    /// <summary>
    /// アイテム初期化
    /// </summary>
    private void OnClickInitItem()
    {
        // Asks for confirmation first. On OK, the saved parts list becomes empty, the game setup
        // runs again, and a second dialog reports completion.
        DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, "アイテムを初期化しますか？", "");
        dialog.AddCancelButton();
        dialog.AddOKButton(()=>
        {
        GameMaster.GetMySaveData().MyPartsDatas = new List<MyParts>();
        GameMaster.GameSetUp();
        DefaultDialog dialog2 = DefaultDialog.Instantiate(DialogStyle.Buttons, "アイテムを初期化しました。");
        dialog2.AddButton(DDButtonColor.White, DDBIcon.Non, "OK");
        dialog2.Show();
        });
        dialog.Show();
    }

    /// <summary>
    /// True when the current _password text passes TakeoverPanel.IsPasswordRegexOk. It gates the
    /// caution dialog's Next button.
    /// </summary>
    public bool IsPasswordSuccess
    {
        get
        {
            return TakeoverPanel.IsPasswordRegexOk(_password.value);
        }
    }
}
