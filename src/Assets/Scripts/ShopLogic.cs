/*
 * Controls the shop scene. Start wires the close button to return to the scene the player came
 * from: Main after editing, Select if that was the previous scene, otherwise MyPage. It also plays
 * the shop music and, after 0.5, opens the tab named by the static DefaultShopLineupEnum. Other
 * code can set that value before loading the shop, and OpenShop resets it to None after use.
 * Update shows two buttons only while the language is Japanese. OnClickSelectArea unlocks an area
 * by spending coins.
 */
using System;
using UniRx;
using UnityEngine;

public class ShopLogic : MonoBehaviour
{
    public enum ShopLineupEnum {
        None,
        Money,
        GameCurrency,
        Ornament,
        Stamina,
        Stage,
    }


    [Header("別のシーンから強制的にウィンドウを開く際の挙動")]
    [SerializeField]UIButton _gameCurrencyButton;
    [SerializeField] UIButton _ornamentButton;
    [SerializeField] UIButton _staminaButton;
    [SerializeField] UIButton _stageButton;
    [SerializeField] UIButton _topButton;

    public GameObject tokushoButton;
    public GameObject shikinkessaiButton;

    public UIButton closeButton;
    public static ShopLineupEnum DefaultShopLineupEnum = ShopLineupEnum.None;

    private void Start()
    {
        // TakeUntilDestroy ends the subscription when this object is destroyed.
        closeButton.onClick.AsObservable().TakeUntilDestroy(gameObject).Subscribe(_ =>
        {
            SoundManager.PlaySE("ButtonNegative");
            if (GameMaster.Instance.isFromEdit) {
                SceneHelper.LoadScene("Main");
            }
            else if(GameMaster.Instance.fromSceneName == "Select") {
                SceneHelper.LoadScene("Select");
            }
            else {
                SceneHelper.LoadScene("MyPage");
            }
        });
        SoundManager.PlayBGM("Shop", 0.9f);
        // Invoked by method name, so renaming OpenShop breaks this call without a compile error.
        Invoke("OpenShop", 0.5f);
    }

    private void Update()
    {
        // Checked every frame, so switching language while in the shop shows or hides the buttons
        // at once.
        if (Localization.language == "Japanese")
        {
            tokushoButton.SetActive(true);
            shikinkessaiButton.SetActive(true);
        }
        else
        {
            tokushoButton.SetActive(false);
            shikinkessaiButton.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (Jallerio.Remake.Payment.PaymentManager.Instance == null)
        {
            return;
        }
    }

    private void OpenShop() {
        // Money and GameCurrency open the same tab, and a value outside the enum throws.
        switch (DefaultShopLineupEnum) {
            case ShopLineupEnum.None:
                EventDelegate.Execute(_topButton.onClick);
                break;
            case ShopLineupEnum.Money:
            case ShopLineupEnum.GameCurrency:
                EventDelegate.Execute(_gameCurrencyButton.onClick);
                break;
            case ShopLineupEnum.Ornament:
                EventDelegate.Execute(_ornamentButton.onClick);
                break;
            case ShopLineupEnum.Stamina:
                EventDelegate.Execute(_staminaButton.onClick);
                break;
            case ShopLineupEnum.Stage:
                EventDelegate.Execute(_stageButton.onClick);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // Reset so the next visit opens the top tab unless a caller sets a tab again.
        DefaultShopLineupEnum = ShopLineupEnum.None;
    }


    /// <summary>
    /// ステージ解放処理
    /// </summary>
    /// <param name="area_object"></param>
    public void OnClickSelectArea(GameObject area_object) {
        // An object named "AreaType3" gives 3, and a name whose remainder is not an integer makes
        // int.Parse throw.
        var area = int.Parse(area_object.name.Replace("AreaType", string.Empty));

        //解放対象のステージIDを取得
        if (area > 1) {
            const int LUPIN_BASE_START_ID = 923;
            // With area 3 this looks up part "925", and if the player already owns it nothing is
            // bought.
            if (PartsManager.GetMyParts((LUPIN_BASE_START_ID + area - 1).ToString()) != null) {
                return;
            }
        }
        else {
            return;
        }

        // Indexed from zero, so area 3 reads StageReleaseCoin[2].
        int price = GameMaster.StageReleaseCoin[area - 1];

        if (GameMaster.Coin < price) {
            StagePurchaseUtils.ShowNotEnoughCoinsAsync().Subscribe();
            return;
        }

        StagePurchaseUtils.PurchaseByCoinAsync(price, area).Subscribe();
    }

  
}
