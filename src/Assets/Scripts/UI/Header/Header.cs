/*
 * Runs the top bar: gem, coin and stamina readouts, a stamina-recovery countdown, the present
 * badge, and shortcuts to the menu, my page, presents and shop. Start schedules
 * RecoveryTimeCountDown once a second. While stamina is below Config.MaxStamina, that method
 * derives the remaining time from StaminaLastRecover and adds one stamina per elapsed 30-minute
 * step. ResetStatus refreshes the currency labels and stamina icons from GameMaster.
 * FetchAllGiftsAsync updates the present badge and flags a daily evaluation bonus that has not yet
 * been seen on this device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Jallerio.Remake.UI.Header;
using Jallerio.Scripts.UI.Panel;
using Utilities.Nintsuku;

public class Header : BaseLogic
{
    #region Fields

    public UILabel lblGem;

    public UILabel lblCoin;

    public GameObject NextRecoverGameObject;

    public UILabel lblTime;

    /// <summary>
    /// Each child of this grid is one stamina icon. The child count is the number of icons shown
    /// before the "+N" overflow text.
    /// </summary>
    public UIGrid Staminas;

    public GameObject menuPanelPrefab;

    /// <summary>
    /// Holds the instantiated menu, so only one exists at a time.
    /// </summary>
    private GameObject menuPanel;

    public NewMyPagePanel NewMyPagePanelRef;

    public GameObject NewMyPageFrame;

    // プレゼント
    public GameObject presentFrame;

    public PresentPanel presentPanel;

    public UILabel lblPresentCount;

    [SerializeField]
    private UILabel _staminaValueLabel;

    public Notice Notice;

    /// <summary>
    /// Must be true for DissmissNewMyPage to close the frame.
    /// </summary>
    public bool IsEscapeMyPageShow = false;

    /// <summary>
    /// 現在のプレゼント数
    /// </summary>
    private int currentPresentCount;

    /// <summary>
    /// Bonus of the day acquired
    /// </summary>
    public bool isGetDailyEvaluate;
    #endregion

    #region Private Methods

    private void Start()
    {
        // First tick after 1 second, then every second. ResetStatus fills the labels right away.
        InvokeRepeating("RecoveryTimeCountDown", 1, 1);
        ResetStatus();
    }

    private void RecoveryTimeCountDown()
    {
        if (GameMaster.Instance.Stamina < Config.MaxStamina)
        {
            // Elapsed time since the last recovery point, measured on the local clock.
            var timeDiff = DateTime.Now - (GameMaster.Instance.StaminaLastRecover);
            // A recovery takes 30 minutes (1800 s). If the last recovery was 10 minutes ago, 1800
            // - 600 leaves 1200 s.
            GameMaster.Instance.RecoverTime = (int) (30 * 60 - timeDiff.TotalSeconds);
            // Only one stamina point is added per tick. After a long absence, the missed points
            // arrive one per second until stamina reaches the maximum or the timer turns positive.
            if (GameMaster.Instance.RecoverTime <= 0)
            {
                GameMaster.Instance.Stamina++;
                // The recovery point moves by exactly 30 minutes rather than to now, so extra time
                // carries over. At 35 minutes elapsed, 5 minutes remain counted and the next tick
                // shows 25 minutes left.
                GameMaster.Instance.StaminaLastRecover += new TimeSpan(0, 0, 0, 30 * 60);
                ResetStatus();
            }
            lblTime.text = GameManager.ExchangeTimeScore(GameMaster.Instance.RecoverTime,
                false,
                " ");

            // Activation is only changed when needed, so the per-second tick does not set it
            // again.
            if (NextRecoverGameObject.activeSelf == false)
            {
                NextRecoverGameObject.SetActive(true);
            }
        }
        else
        {
            if (NextRecoverGameObject.activeSelf)
            {
                NextRecoverGameObject.SetActive(false);
            }
            // At full stamina the timer is hidden and its text cleared, again only when it is not
            // already empty.
            if (lblTime.text != string.Empty)
            {
                lblTime.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// For example, with 5 icons, a stamina of 3 gives 3 white and 2 grey icons and an empty
    /// overflow label. A stamina of 7 gives all 5 white and "+2".
    /// </summary>
    public void SetStamina(int stamina, UIGrid grid)
    {
        var count = 0;
        foreach (var trans in grid.GetChildList())
        {
            // Icon i is lit when stamina > i, following the grid's child order.
            trans.GetComponent<UISprite>().color = stamina > count ? Color.white : Color.gray;
            count++;
        }
        // No overflow text appears when stamina is at or below the icon count.
        var diff = stamina - grid.GetChildList().Count;
        var additionalStaminaText = diff > 0 ? string.Format("+{0}", diff) : string.Empty;
        _staminaValueLabel.text = additionalStaminaText;
    }

    public void OnClickMenu()
    {
        // Unity's == null is also true once the menu object has been destroyed. A closed and
        // destroyed menu therefore lets the next click create a new one, while clicks on an open
        // menu do nothing.
        if (menuPanel == null)
        {
            menuPanel = Instantiate(menuPanelPrefab);
            menuPanel.SetParent(gameObject);
            menuPanel.ResetScale();
            SoundManager.PlaySE("ButtonPositive");
            menuPanel.SetActive(true);
        }
    }

    public void DissmissNewMyPageNotSound()
    {
        NewMyPageFrame.SetActive(false);
    }

    public void DissmissNewMyPage()
    {
        SoundManager.PlaySE("CloseWindow");
        // The close sound plays every time, but the frame only closes, and the flag only resets,
        // while IsEscapeMyPageShow is true.
        if (IsEscapeMyPageShow == true)
        {
            NewMyPageFrame.SetActive(false);
            IsEscapeMyPageShow = false;
        }
    }

    public void OnClickNewMyPage()
    {
        NewMyPageFrame.SetActive(true);
        NewMyPagePanelRef.Show();
    }

    /// <summary>
    /// プレゼント一覧表示
    /// </summary>
    public void OnClickPresent()
    {
        SoundManager.PlaySE("ButtonPositive");
        presentFrame.SetActive(true);
        presentPanel.Show();
    }

    /// <summary>
    /// Call this after gem, coin or stamina changes so the header matches GameMaster.
    /// </summary>
    public void ResetStatus()
    {
        lblGem.text = ((GameMaster.Gem)).ToString("#,0");
        lblCoin.text = ((GameMaster.Coin)).ToString("#,0");
        SetStamina(GameMaster.Instance.Stamina, Staminas);
    }

    public void OnClickAddGem()
    {
        SoundManager.PlaySE("ButtonPositive");
        ShopLogic.DefaultShopLineupEnum = ShopLogic.ShopLineupEnum.Money;
        myLoadLevel("Shop");
    }

    public void OnClickAddCoin()
    {
        SoundManager.PlaySE("ButtonPositive");
        ShopLogic.DefaultShopLineupEnum = ShopLogic.ShopLineupEnum.GameCurrency;
        myLoadLevel("Shop");
    }

    public void OnClickStaminaRecovery()
    {
        SoundManager.PlaySE("ButtonPositive");
        ShopLogic.DefaultShopLineupEnum = ShopLogic.ShopLineupEnum.Stamina;
        myLoadLevel("Shop");
    }

    /// <summary>
    /// プレゼント数設定
    /// </summary>
    public void SetPresentCount(int count)
    {
        currentPresentCount = count;
        // The badge's parent object shows only for a positive count, so zero or a negative count
        // hides it.
        if (count > 0)
        {
            lblPresentCount.text = count.ToString("D");
            lblPresentCount.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            lblPresentCount.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// プレゼント数加算
    /// </summary>
    public void AddPresentCount(int count)
    {
        // Adds a delta to the stored count. A negative delta can lower it, and the badge hides
        // once it is no longer positive.
        currentPresentCount += count;
        if (currentPresentCount > 0)
        {
            lblPresentCount.text = currentPresentCount.ToString("D");
            lblPresentCount.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            lblPresentCount.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ボタンON/OFF
    /// </summary>
    public void EnableButtons(bool isEnable)
    {
        // Toggling every BoxCollider under the header turns its touch input on or off.
        // GetComponentsInChildren with no argument skips inactive objects, so their colliders keep
        // their state.
        foreach (var btn in transform.GetComponentsInChildren<BoxCollider>())
        {
            btn.enabled = isEnable;
        }
    }

    /// <summary>
    /// 全プレゼントを取得
    /// </summary>
    public System.IObservable<Dictionary<string, object>> FetchAllGiftsAsync()
    {
        // API errors of type ApiErrorException are swallowed, so the sequence ends without a value
        // and the badge and flag stay unchanged. The side effects in Do run when the sequence
        // emits a result.
        return ObservableApis
            .FetchAllGifts(GameMaster.Instance)
            .CatchIgnore(((ApiErrorException e) =>
            {

            }))
            .Do(root =>
            {
                // The "presents" list in the response.
                var presents = root.GetList("presents");

                // Daily evaluation prize
                isGetDailyEvaluate = false;
                // The flag is reset first, so it ends true only when this fetch finds an unseen
                // daily evaluation bonus.
                foreach (IDictionary g in presents)
                {
                    if (g["message"].Equals("DailyEvaluateBonus"))
                    {
                        // not yet received
                        if (PlayerPrefs.GetString((string)g["created"], string.Empty).Equals(string.Empty))
                        {
                            // The present's "created" value is the PlayerPrefs key. Once it is
                            // stored as "1", the same present never sets the flag again on this
                            // device, and the loop stops at the first new one.
                            isGetDailyEvaluate = true;
                            PlayerPrefs.SetString((string)g["created"], "1");
                            PlayerPrefs.Save();
                            break;
                        }
                    }
                }

                // The badge shows the total number of presents returned, whatever their type.
                SetPresentCount(presents.Count);
            });
    }
    #endregion
}
