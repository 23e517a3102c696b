/*
 * One purchase row with two uses: buying gems, shown by the BuyGem setter, and exchanging gems for
 * coins, shown by the BuyCoin setter. Setting either amount rewrites the row's labels, and the
 * matching Payment method passes that amount to SelectedDelegate.
 */
using UnityEngine;

using Utilities.Jallerio;

public class PaymentItem : MonoBehaviour
{
	[UnityEngine.Header("宝玉購入")]
	public UILabel lblGemValue;
	public UILabel lblGemDesc;
	public UILabel lblGemBonusDesc;
	public UILabel lblGemPrice;
	
	[UnityEngine.Header("小判購入")]
	public UILabel lblCoin;
	public UILabel lblGem;

	public IntegerDelegate SelectedDelegate;

	private int buyGem;
	public int BuyGem
	{
		get { return this.buyGem; }
		set
		{
			// For an amount of zero or less, "(s)" is removed from the value label, the first
			// description is shown and the bonus text is cleared. The price label is set for every
			// amount and uses thousands separators, so 1200 is shown as 1,200.
			buyGem = value;
			if (buyGem > 0) {
			}
			else {
				lblGemValue.text = lblGemValue.text.Replace("(s)", "");
				lblGemDesc.text = Localization.Get("BuyGemDescription1");
				lblGemBonusDesc.text = "";
			}
			
			lblGemPrice.text = Localization.Get("PriceMark")+Common.GetProductPrice(buyGem).ToString("#,0");
		}
	}

	private int buyCoin;
	public int BuyCoin
	{
		get { return this.buyCoin; }
		set
		{
			buyCoin = value;
			// The gem count is the key into CoinItemID; the item found there gives the coin amount
			// shown.
			string itemID = SingletonMonoBehaviour<GameManager>.Instance.CoinItemID[buyCoin].ToString("D");
			ItemMaster item = ItemMaster.Parse(SingletonMonoBehaviour<GameMaster>.Instance.ItemList[itemID] as System.Collections.Generic.Dictionary<string, object>);
			lblCoin.text = Localization.Get("Coin_Count").Replace("%%COIN%%", item.BuyCoin.ToString("#,0"));
			// Outside Japanese system language the count is prefixed with "x ", as in "x 5".
			lblGem.text = (Application.systemLanguage==SystemLanguage.Japanese?"":"x ") + buyCoin.ToString("D") + Localization.Get("GemNumber");
		}
	}
	
	public void PaymentGem()
	{
		// With no delegate assigned, a click does nothing.
		if(SelectedDelegate != null)
		{	
			SelectedDelegate(buyGem);
		}
	}
	
	public void PaymentCoin()
	{
		if(SelectedDelegate != null)
		{
			SelectedDelegate(buyCoin);
		}
	}
}
