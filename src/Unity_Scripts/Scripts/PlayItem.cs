using UnityEngine;

[System.Serializable]
/// <summary>
/// 持たせられるアイテム
/// </summary>
public class PlayItem
{
	// アイテム名
	public string name;
	// 消費魔力
	public int cost;
	// 使用可能か
	public bool isActive;
	// 状態
	public State state;
	// イメージ
	public Sprite itemImage;

	// 取得可能（未使用）, 管理画面に見えてる, 魔力を消費して取得可能,ステージをクリアして取得可能
	public enum State
	{
		/// <summary>
		/// Values are explicit so serialized states keep their meaning if members are reordered.
		/// </summary>
		UnSet=0,
		Stay = 1,
		CoinGet = 2,
		StageGet=3,
		Unusable=4,
	}
}
