/*
 * Defines an integer grid point struct and a ScriptableObject for one placeable part. The part's
 * fields hold inspector defaults until JoinItemMaster overwrites most of them from an ItemMaster.
 * Its name and description come from localization keys built from the part key.
 */
using UnityEngine;

public struct MapPoint
{
	public int x;
	public int y;

	public void SetPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	public bool Equals(int x, int y)
	{
		return this.x == x && this.y == y;
	}
	public bool Equals(MapPoint point)
	{
		return this.x == point.x && this.y == point.y;
	}
	public bool Equals(Vector2 vec)
	{
		// The int casts truncate toward zero, so the Vector2 (2.9, -0.5) matches the point (2, 0).
		return (int)vec.x == this.x && (int)vec.y == this.y ;
	}
}
public class Parts : ScriptableObject
{
	public string key = "1";
	public string category = "1";
	public string title = "enemy name";
	public string about = "enemy about";
	public string weak = "enemy week point.";
	public int cost = 1;
	public int rare = 1;
	public int type = 1;
	public int sort = 1;
	public int dropstatus = 1;
	public int money = 1;
	public int addCount;//購入や交換などのパーツ所持数を指定する
	public int maxSize;//当パーツの最大所持数を設定する
	public bool isGacha;//ガチャで抽出する場合に追加する
	public bool isShow;//通常表示は非表示（未使用の為非表示画面へ追加）
	public Sprite sprite;//パーツ一覧に使用する画像
	public GameObject prefab;//ステージに設置するオブジェクト

	public void JoinItemMaster(ItemMaster itemMaster)
	{
		// about, weak, type, sprite and prefab are left untouched. key and category become the
		// integer master values written as strings.
		this.key = itemMaster.PartsKey.ToString();
		this.category = itemMaster.CategoryId.ToString();
		this.title = itemMaster.Name;
		this.cost = itemMaster.CostCoin;
		this.rare = itemMaster.Rare;
		// The bool is stored as 1 or 0 in dropstatus.
		this.dropstatus = itemMaster.IsDrop ? 1 : 0;
		this.sort = itemMaster.Sort;
		// money takes the master's sell price, not its buy price.
		this.money = itemMaster.SellCoin;
		this.addCount = itemMaster.AddCount;
		this.maxSize = itemMaster.MaxSize;
		this.isGacha = itemMaster.IsGacha;
		this.isShow = itemMaster.IsShow;
	}

	public string GetName()
	{
		// Unlike ItemMaster.GetName, this key does not depend on the category.
		string text = Localization.Get("Item_Name_" + key, true);
		return text;
	}

	public string GetDiscription()
	{
		return Localization.Get("Item_Desc_" + key, true);
	}
}
