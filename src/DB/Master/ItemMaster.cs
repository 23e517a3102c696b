/*
 * Holds one item master record and builds it from a dictionary of decoded values. Most values
 * arrive as strings and are converted by the ToInt, ToString and ToBool helpers. Keys read without
 * a check must be present, while four later keys are optional. GetName and GetDiscription build
 * localization keys from the category and the parts key.
 */
using System.Collections.Generic;
public class ItemMaster
{
	#region Propaties

	public int Id;
	public int ItemId;
	public int CategoryId;
	public int EnemyType;
	public int PartsKey;
	public string Name;
	public int CostCoin;
	public int Rare;
	public bool IsDrop;
	public int BuyCoin;
	public int BuyDia;
	public int SellCoin;
	public int IsAssetBundle;
	public int AssetBundleVersion;
	public string Created;
	public string Updated;
	public int Sort;
	public int AddCount;
	public int MaxSize;
	public bool IsGacha;
	public bool IsKobanGacha;
	public bool IsShow;
	public bool AvailableInDecorationShop;
	public int PartExtraCount;
	public bool FesSwapFlag;
	public List<object> DictionaryAnimations;//辞書表示の為、パーツの動きなどに使用するアニメーションデータ

	#endregion

	#region Function

	public ItemMaster()
	{

	}

	public static ItemMaster Parse(Dictionary<string, object> item)
	{
		ItemMaster master = new ItemMaster();

		// A missing key throws KeyNotFoundException. A non-string value turns into null through
		// "as string", and ToInt then passes that null to int.Parse, which throws.
		master.Id = ToInt(item["id"] as string);
		master.ItemId = ToInt(item["item_id"] as string);
		master.CategoryId = ToInt(item["category_id"] as string);
		master.EnemyType = ToInt(item["enemy_type"] as string);
		master.PartsKey = ToInt(item["parts_key"] as string);
		master.Name = ToString(item["name"] as string);
		master.CostCoin = ToInt(item["cost_coin"] as string);
		master.Rare = ToInt(item["rare"] as string);
		master.IsDrop = ToBool(item["is_drop"] as string);
		master.BuyCoin = ToInt(item["buy_coin"] as string);
		master.BuyDia = ToInt(item["buy_dia"] as string);
		master.SellCoin = ToInt(item["sell_coin"] as string);
		master.IsAssetBundle = ToInt(item["is_asset_bundle"] as string);
		master.AssetBundleVersion = ToInt(item["asset_bundle_version"] as string);
		master.Created = ToString(item["created"] as string);
		master.Updated = ToString(item["updated"] as string);
		master.Sort = ToInt(item["sort"] as string);
		master.AddCount = ToInt(item["add_count"] as string);
		master.MaxSize = ToInt(item["max_size"] as string);
		master.IsGacha = ToBool(item["is_gacha"] as string);
		master.IsKobanGacha = ToBool(item["is_koban_gacha"] as string);
		master.IsShow = ToBool(item["is_show"] as string);
		// Each optional key that is absent leaves the field at its default, so
		// AvailableInDecorationShop stays false and PartExtraCount stays 0.
		if (item.ContainsKey("available_in_decoration_shop"))
		{
			master.AvailableInDecorationShop = ToBool(item["available_in_decoration_shop"] as string);
		}
		if (item.ContainsKey("part_extra_count"))
		{
			// Unlike the other fields, this value is unboxed as a long, so it must arrive as a
			// boxed 64-bit integer and not as a string.
			master.PartExtraCount = (int)((long)item["part_extra_count"]);
		}
		if (item.ContainsKey("fes_swap_flag"))
		{
			master.FesSwapFlag = ToBool(item["fes_swap_flag"] as string);
		}
		else
		{
			master.FesSwapFlag = false;
		}
		// パーツアニメーションデータ
		if (item.ContainsKey("dictionary_animations"))
		{
			// The cast copies only the reference, so the master shares the same list object with
			// the source dictionary.
			master.DictionaryAnimations = (List<object>)item["dictionary_animations"];
		}
		return master;
	}

	/// <summary>
	/// Maps an empty string to 0 and parses anything else, so "12" gives 12, while "1.5" or null
	/// makes int.Parse throw.
	/// </summary>
	public static int ToInt(string value)
	{
		return value == string.Empty ? 0 : int.Parse(value);
	}

	/// <summary>
	/// Null and non-string inputs collapse to string.Empty, so this method never returns null.
	/// </summary>
	public static string ToString(object value)
	{
		string text = value as string;
		return text == null || text == string.Empty ? string.Empty : text;
	}

	/// <summary>
	/// Null or empty input reads as false through 0. "0" is false, and any other integer such as
	/// "2" or "-1" is true.
	/// </summary>
	public static bool ToBool(object value)
	{
		return ToInt(ToString(value)) == 0 ? false : true;
	}

	public string GetName()
	{
		string text = string.Empty;
		// For example, CategoryId 3 and PartsKey 12 give "trap_12". An unlisted category leaves
		// text empty, so Localization.Get receives an empty key.
		switch (CategoryId.ToString())
		{
			case "2": // mascot
				text = "mascot_" + PartsKey;
				break;
			case "3": // trap
				text = "trap_" + PartsKey;
				break;
			case "1": // ground
				text = "ground_" + PartsKey;
				break;
			case "4": // etc
				text = "decoration_" + PartsKey;
				break;
		}
		return Localization.Get(text, true);
	}

	/// <summary>
	/// Only PartsKey is used here, with no category prefix, so items in different categories that
	/// share a PartsKey share one description.
	/// </summary>
	public string GetDiscription()
	{
		return Localization.Get("Item_Desc_" + PartsKey, true);
	}

	#endregion
}
