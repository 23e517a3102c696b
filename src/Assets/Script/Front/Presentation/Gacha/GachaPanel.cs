/*
 * Runs the gacha screen. Start hides the result panel, turns off the home screen's overlay panel
 * and pick-up camera, and loads the gacha list from the server. A coin button maps to an item
 * number, and BuyCoinGacha asks the player to confirm, then makes three server calls in a chain.
 * The results go to a coroutine that plays a draw animation and then fills the result scroll view.
 * Dismiss fades out, destroys the panel and turns the overlay and camera back on. Each server
 * response carries a fresh access token, which replaces the stored one before the next request.
 */
using System.Collections;
using System.Collections.Generic;
using LPFramework.Scripts.Infrastructure.Managers.Analytics.Firebase;
using LPFramework.Scripts.Presentation.GameAssets.Gacha;
using Jallerio.Remake.Gacha;
using Jallerio.Remake.ItemDictionary;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.Nintsuku;
using Object = UnityEngine.Object;

public class GachaPanel : MonoBehaviour
{
    [Header("ガチャ確認")]
    [SerializeField] private BuyConfirmDialog _buyConfirmDialog;
    [SerializeField] private GameObject _resultPanel;
    [SerializeField] private ItemDictionaryScrollView _dictionaryScrollView;
    
	[Header("Main Page")]
	public GameObject mainFrame;
	public UITexture imgBunner;
	public UILabel cost1;
	public UILabel cost11;

	[Header("一覧表示")]
	public GameObject dropItemPref;
	public GameObject listPanel;		
	public UIScrollView listScrollView;
	public UIGrid listGridContents;

	[Header("新規獲得")]
	private NewPartsDetailPanel detailPanel;
	public NewPartsDetailPanel DetailPanelPref;
	public GameObject tuchBlock;
    
    [Header("宝玉購入、リワード広告のボタン")]
	public UISprite imgRewardButton;
	public UISprite imgGemButton;

	[Header("宝玉購入、リワード広告のボタン")]
	public UILabel lblRewardButton;
	public UILabel lblGemButton;

    public Script_SpriteStudio_Root gachaAnime;

	/// <summary>
	/// Not used by the purchase path, which builds its own local list of the same name.
	/// </summary>
	private IList gachaList = new List<GachaData>();
	public List<GachaDetail> gachaDetail = new List<GachaDetail>();

	/// <summary>
	/// Index into gachaDetail for the gacha being bought, so gachaDetail must already be filled by
	/// Start's response before any purchase.
	/// </summary>
	private int currentGachaIndex;

	static VoidDelegate ags;

	// Use this for initialization
	private void Start()
	{
        SoundManager.PlayBGM("GachaTop", 0.9f);

        this._resultPanel.SetActive(false);
		var overPanel = GameObject.Find("OverPanel").GetComponent<UIPanel>();
		if (overPanel != null) {
	        overPanel.enabled = false;
		}

		var pickUpCamera = GameObject.Find("MyPagePickUpCamera").GetComponent<Camera>();
		if (pickUpCamera != null) {
	        pickUpCamera.enabled = false;
		}

		mainFrame.SetActive(true);

        var param = new Dictionary<string, string> {
			{ "access_token", "" + GameMaster.Instance.access_token }
		};
        
		// The response's result list fills gachaDetail in server order. Only the first entry sets
		// the cost labels.
		ApiManager.Request(GameManager.Instance, "/gachas/get", param, response =>
		{
			var dictionary = (IDictionary)Json.Deserialize(response.text);

			GameMaster.Instance.access_token = (string)dictionary["access_token"];

			var result = dictionary["result"] as IList;

			int i = 0;
			foreach (IDictionary json in result) {
                if (i == 0) {
                    var cost = int.Parse ((string)json ["cost"]);
                    this.cost1.text = cost.ToString ();
					// The 11-draw label shows ten times the single cost, for example 300 and 3000,
					// which matches the coin charged in BuyCoinGacha.
					this.cost11.text = (cost * 10).ToString ();
				}
				gachaDetail.Add(new GachaDetail(int.Parse((string)json["gacha_id"]),
                                                int.Parse((string)json["cost"]),
                                                (string) json["banner"])); 
				i++;
			}
		});
	}
    
    public void OnClickRewardGem()
    {
        SoundManager.PlaySE("ButtonPositive");
        Invoke(nameof(DoReward), 1f);
    }

	public void ShowResultPanel(List<GachaData> datas) {
		StartCoroutine (SetResultItem (datas));
	}

	/// <summary>
	/// Chooses an animation from the results, waits for it to end or for a tap, and then lists each
	/// drawn part with its new-item flag.
	/// </summary>
	IEnumerator SetResultItem(List<GachaData> datas) {

        SoundManager.StopBGM();
        SoundManager.PlaySE("Gacha");
        
		var time = 0f;
        
        var go = Instantiate(this.gachaAnime, DialogManager.Instance.loadingParent);
		var parts = datas [0].Parts;
		// More than two results plays track 2. Otherwise the first part's category picks the
		// track: "2" plays track 1 and "3" plays track 0. Any other category plays no animation,
		// but the wait below still runs.
		if (datas.Count > 2) {
			go.AnimationPlay (2, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
		} else if (parts.category == "2") {
			go.AnimationPlay (1, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
		} else if (parts.category == "3") {
			go.AnimationPlay (0, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
		}
        
		// Waits up to 6.7 seconds, one frame at a time. A click adds 10 to the timer, so the loop
		// ends on its next check.
		while (time < 6.7f) {
			time += Time.deltaTime;
			if (Input.GetMouseButtonDown (0))
				time += 10;
			yield return 0;
		}

		// The draw sound is stopped 0.3 seconds later, after the home music has restarted, so the
		// two overlap briefly.
		CoroutineCommon.CallWaitForSeconds(0.3f, () => { SoundManager.StopSE("Gacha"); });

		SoundManager.PlayBGM("GachaTop", 0.9f);

        GameObject.Destroy(go.gameObject);

		this._resultPanel.SetActive(true);

		yield return new WaitForSeconds(0.3f);

		// Clearing first stops a second draw from adding to the last draw's items.
		_dictionaryScrollView.Clear();
		
        SoundManager.PlaySE("GachaResult");
		
        datas.ForEach (data => {
			_dictionaryScrollView.Add(new ItemDictionaryItem()
			{
				PartsKey = data.Parts.key,
				Description = data.Parts.about,
				IsNewItem = data.IsNew,
				ItemName = data.Parts.title,
			});
		});
	}

	public void CloseResultPanel() {
		_dictionaryScrollView.Clear();		
		this._resultPanel.SetActive(false);
	}
    
	private void DoReward() {

		
	}

	public void OnClickBuyGem()
	{
		SoundManager.PlaySE("ButtonPositive");
		GameMaster.Header.OnClickAddGem(); 
	}

	public void OnClickCoinGachaPlay1()
	{
		SoundManager.PlaySE("ButtonPositive");
		this.BuyGacha(GachaType.Coin_1);
	}

	public void OnClickCoinGachaPlay11()
	{
		SoundManager.PlaySE("ButtonPositive");
		this.BuyGacha(GachaType.Coin_11);
	}

	public void OnClickGemGacha_1()
	{
		SoundManager.PlaySE("ButtonPositive");
		this.BuyGacha(GachaType.Gem_1);
	}

	public void OnClickClose( )
	{
		SoundManager.PlaySE("CloseWindow");
		this.Dismiss();
	}
    
	public void OnClickDetail()
	{
		var url = S3Urls.GachaPickupUrl();
		AsyncSubject<Unit> finished = new AsyncSubject<Unit>();
		var dialog = DialogManager.ShowWebView(url, finished);
		finished.Subscribe(_ => {
			Destroy(dialog);
		});
	}
	
	public void OnClickPickup()
	{
		var url = S3Urls.GachaProbabilityUrl();
		AsyncSubject<Unit> finished = new AsyncSubject<Unit>();
		var dialog = DialogManager.ShowWebView(url, finished);
		finished.Subscribe(_ => {
			Destroy(dialog);
		});
	}
	
    /// <summary>
    /// The restore steps run in the fade callback, so the overlay panel and camera turned off in
    /// Start only come back once the screen is faded.
    /// </summary>
    private void Dismiss()
    {
        FadeManager.TransFade(
			0.3f,
			() =>
			{
				SoundManager.PlayBGM("Home", 0.9f);
				Destroy(this.gameObject);
				GameObject.Find("OverPanel").GetComponent<UIPanel>().enabled = true;
				GameObject.Find("MyPagePickUpCamera").GetComponent<Camera>().enabled = true;

				GameMaster.SetHeader(true);
				var mp = GameObject.FindObjectOfType<MyPageLogic>();
				mp.GetAchievement(null);
			});
    }

    /// <summary>
    /// Maps the button type to an item number. The default branch returns early when the player
    /// holds no gems. Cancelling the purchase shows the main frame again.
    /// </summary>
    private void BuyGacha(GachaType type)
    {
        int item = -1;
        switch (type) {
        case GachaType.Coin_1:
            item = 274;
            break;
        case GachaType.Coin_11:
            item = 275;
            break;
        default:
            if (GameMaster.Gem < 1)
            {
                return;
            }
            item = 273;
            break;
        }	
			
		BuyGacha(item, value => {
			var datas = value as List<GachaData>;
			ShowResultPanel(datas);
		}, () => {
			this.mainFrame.SetActive(true);
        });
    }

    /// <summary>
    /// Only items 274 and 275 reach the coin purchase. Any other number does nothing, and neither
    /// callback runs.
    /// </summary>
    public void BuyGacha(int item, objectDelegate purchased = null, VoidDelegate canceled = null)
    {
        switch (item)
        {
            case 274:
            case 275:
                BuyCoinGacha(item, purchased, canceled);
                break;
        }
    }

    private void BuyCoinGacha(int item, objectDelegate purchased = null, VoidDelegate canceled = null)
    {
        // Item 274 charges the single cost and any other item charges ten times it. For example, a
        // cost of 300 charges 300 or 3000.
        var useCoin = item == 274 ? gachaDetail[currentGachaIndex].cost : gachaDetail[currentGachaIndex].cost * 10;

        if (useCoin <= GameMaster.Coin)
		{
            BuyConfirmDialog dialog = Instantiate(_buyConfirmDialog);
			dialog.Coin = useCoin;

			dialog.OnClickBackButtonEvent(() =>
            {
                FirebaseUtils.LogEvent ("btn_mypage_gacha_confirm_cancel");
                dialog.Dismiss();
				dialog.ShowFinished();
				if (canceled != null) {
					canceled();
				}
				return;
			});

			// On confirm, the requests go to can_exec, then lottery, then achievements progress,
			// each one started inside the previous response. This order is needed because each
			// request sends the token returned by the one before.
			dialog.OnClickNextButtonEvent(() =>
            {
                FirebaseUtils.LogEvent ("btn_mypage_gacha_confirm_ok");
                dialog.Dismiss();
				dialog.ShowFinished();

				// The draw count is 1 or 11, even though the coin charge is one or ten times the
				// cost.
				var gachaCount = item == 274 ? 1 : 11;

                var param = new Dictionary<string, string> {
                    { "access_token", "" + GameMaster.Instance.access_token },
                    { "gacha_id", "" + gachaDetail [currentGachaIndex].id },
					{ "count", "" + gachaCount }
                };

                ApiManager.Request(GameManager.Instance, "/gachas/can_exec", param, exec_response =>
                {
                    var dictionary = (IDictionary)Json.Deserialize(exec_response.text);
                    GameMaster.Instance.access_token = (string)dictionary["access_token"];

                    var param2 = new Dictionary<string, string> {
			            { "access_token", "" + GameMaster.Instance.access_token },
			            { "gacha_id", "" + gachaDetail [currentGachaIndex].id },
			            { "count", "" + gachaCount }
		            };

		            ApiManager.Request(GameManager.Instance, "/gachas/lottery", param2, response =>
		            {
			            var d = Json.Deserialize (response.text) as IDictionary;

			            GameMaster.Instance.access_token = (string) d ["access_token"];

                        IList list = d ["gacha_result"] as IList;

                        List<GachaData> gachaList = new List<GachaData>();

                        foreach (IDictionary json in list)
						{
							var id = json ["id"] as string;
							var partsKey = Common.GetItemPartsKeyByItemID (id);
							var parts = PartsManager.FindPartsFromCache (partsKey);

							// A result counts as new when the player had no copy of that part at
							// the time of the check.
							gachaList.Add(new GachaData(parts, PartsManager.GetMyParts(id) == null));
					    }

						GameMaster.Instance.header.AddPresentCount(gachaCount);
						// Coins are taken off the local total only after the lottery response
						// arrives, and the header is then refreshed to show the new total.
						GameMaster.Coin -= useCoin;
						GameMaster.Header.ResetStatus ();
							
						var param3 = new Dictionary<string, string> {	
							{ "access_token", "" + GameMaster.Instance.access_token },
							{ "num", gachaCount.ToString() },
							{ "achievement_type", "3" }
						};
	
						ApiManager.Request(this, "/achievements/progress", param3, achieveResponse =>
						{
							var ad = (IDictionary)Json.Deserialize(achieveResponse.text);
							GameMaster.Instance.access_token = (string)ad["access_token"];	
							// purchased gets the result list only after the achievement response,
							// so an earlier failure in the chain means no result is ever shown.
							if (purchased != null) {
								purchased(gachaList);
							}
						});
                    });
                });
            });

			dialog.Show();
        }
		else
		{
            DefaultDialog.ShowFixedStyleDialog(DefaultDialog.DialogFixedStyle.CoinNotEnoughConfirmation, yesSelected: () =>
            {
            });
		}
    }

	void StartGacha() {
		GameMaster.Header.EnableButtons(false);
	}

	void ShowDetailOpen(Parts parts) {

		// The detail panel is created and shown only once. Later calls do nothing while it exists,
		// even with different parts.
		if (detailPanel == null) {
			detailPanel = Instantiate (this.DetailPanelPref);
			detailPanel.ShowDetailOpen (parts);
			detailPanel.gameObject.SetParent(this.gameObject);
			detailPanel.gameObject.ResetScale ();
			detailPanel.gameObject.ResetLocalPosition ();
		}
	}

	public void OnClickCloseList()
	{
		SoundManager.PlaySE("CloseWindow");
		SoundManager.PlayBGM("Home", 0.9f);
		this.Dismiss();
		// Turns the header buttons back on, which StartGacha had turned off.
		GameMaster.Header.EnableButtons(true);
	}
}
