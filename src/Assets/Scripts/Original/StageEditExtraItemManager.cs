/*
 * Holds one instance that survives scene loads and keeps a count of extra items for each part key.
 * Only the first count stored for a key is kept. CanAddExtraItems runs the same key check as
 * AddExtraItems without storing anything, and GetExtraItems returns 0 for keys never stored.
 */
using System.Collections.Generic;
using Jallerio.Remake.Payment;
using UnityEngine;

/// <summary>
/// ステージ編集画面で、パーツが追加される現象で追加されたアイテム管理
/// </summary>
public class StageEditExtraItemManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Awake by the first instance, and null until one has woken.
    /// </summary>
    public static StageEditExtraItemManager current;
    public static StageEditExtraItemManager Current {
        get { return current; }
    }
    //key: パーツ管理ID
    //value: 追加されたアイテム数
    public Dictionary<string, int> extraItems = new Dictionary<string, int>();

    /// <summary>
    /// 追加されたアイテム数を取得
    /// </summary>
    /// <param name="partsKey"></param>
    /// <returns></returns>
    public int GetExtraItems(string partsKey)
    {
        if (extraItems.TryGetValue(partsKey, out int count))
        {
            return count;
        }

        return 0;
    }

    /// <summary>
    /// パーツの編集直後のポップアップで、チェックボタンを押せるか
    /// </summary>
    /// <param name="partsKey"></param>
    /// <returns></returns>
    public bool CanAddExtraItems(string partsKey) {
        return AddExtraItems(partsKey, 0, true);
    }

    /// <summary>
    /// 追加されるアイテム数を保存。アイテム数が確定した時だけ実行。
    /// </summary>
    /// <param name="partsKey">パーツ管理ID</param>
    /// <param name="count">追加されるアイテム数</param>
    /// <param name="dryRun"></param>
    /// <returns>成功時はtrue</returns>
    public bool AddExtraItems(string partsKey, int count, bool dryRun = false) {
        // Existing keys are never overwritten. For example, AddExtraItems("a", 3) returns true,
        // then AddExtraItems("a", 5) returns false, and GetExtraItems("a") still returns 3.
        if (!extraItems.ContainsKey(partsKey))
        {
            if (!dryRun)
            {
                extraItems[partsKey] = count;
            }

            return true;
        }

        return false;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);//次のシーンに残す

        // A later duplicate destroys itself, so the first instance and its stored counts stay in
        // use across scenes.
        if (current != null)
        {
            Destroy(gameObject);
            return;
        }

        current = this;
    }
}
