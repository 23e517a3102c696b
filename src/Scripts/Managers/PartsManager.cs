/*
 * Keeps the item master in memory keyed by parts key, builds and caches Parts assets from it on
 * demand, and answers questions about owned parts and stage contents. LoadMaster fills the master
 * once from GameMaster's item list, and most other methods read itemMasterList, so they need it
 * loaded first. Stage text is read with rows split on newline and cells on comma, each cell
 * holding a parts key. Owned counts live in the save data list from GetMyPartsList. The two
 * request methods send changes through ApiManager and store the access token each reply returns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class PartsManager : SingletonMonoBehaviour<PartsManager>
{
    /// <summary>
    /// Resources folder paths: a part's normal sprite, prefab and swap sprite are each loaded from
    /// one of these folders joined with "/" and the part's key.
    /// </summary>
    const string PathPartsMasterImage = "PartsMasterImage";
    const string PathPartsMasterObject = "Parts";
    const string PathPartsHinaFesSwapImage = "HinaFesSwapImage";

    public GameObject DropItem;//< story modeの拾いアイテム

    /// <summary>
    /// Item master entries keyed by the decimal string of PartsKey; filled by SampleLoad and
    /// emptied by ReleaseMaster.
    /// </summary>
    private Dictionary<string, ItemMaster> itemMasterList = new Dictionary<string, ItemMaster>();
    /// <summary>
    /// Parts built lazily by FindPartsFromCache; once ClearCache or ReleaseMaster empties it,
    /// entries are rebuilt from the master on the next lookup.
    /// </summary>
    public Dictionary<string, Parts> partsMasterCache = new Dictionary<string, Parts>();
    /// <summary>
    /// Parts key to CostCoin, rebuilt by GetPartsCostList whenever its entry count differs from the
    /// master's.
    /// </summary>
    SortedList<string, int> partsCostList = new SortedList<string, int>();


    /// <summary>
    /// Guards LoadMaster so the master is filled only once until ReleaseMaster resets it.
    /// </summary>
    bool isLoadedMaster = false;
    const string OldMyPartsSystem = "OldMyPartsSystem";
    /// <summary>
    /// Adds a minimal master entry with only PartsKey and CategoryId set; Dictionary.Add throws if
    /// that key is already present.
    /// </summary>
    private static void ManuallyAddItemMaster(int id, int categoryId, bool show = true)
    {
        ItemMaster item = new ItemMaster();
        item.PartsKey = id;
        item.CategoryId = categoryId;
        Instance.itemMasterList.Add(item.PartsKey.ToString(), item);
    }
    /// <summary>
    /// Rebuilds the master from GameMaster.Instance.ItemList; does nothing when value is false.
    /// </summary>
    static void SampleLoad(bool value = true)
    {
        Debug.Log("Call SampleLoad....");
        if (value)
        {
            // Drops cached Parts first so none built from the previous master survive the rebuild.
            ClearCache();
            Instance.itemMasterList.Clear();
            foreach (KeyValuePair<string, object> data in GameMaster.Instance.ItemList)
            {
                var master = ItemMaster.Parse(data.Value as Dictionary<string, object>);
                // Entries with PartsKey 0 are skipped and duplicates keep the first one seen, so
                // the manual key 0 entry added next cannot collide.
                if (master.PartsKey != 0 && !Instance.itemMasterList.ContainsKey(master.PartsKey.ToString()))
                    Instance.itemMasterList.Add(master.PartsKey.ToString(), master);
            }

            //none
            ManuallyAddItemMaster(0,1,false);
            // Removes owned entries whose key is not in the master. It runs after key 0 is added,
            // so owned "0" entries stay, but before the debug entry, so owned "300" entries go
            // unless ItemList supplies that key. Nothing happens for an unregistered user, whose
            // list is null.
            GetMyPartsList()?.RemoveAll((MyParts obj) =>
            {
                var item = ItemMasterByPartsKey(obj.partsKey);
                return item == null;
            });


            if (Debug.isDebugBuild)
            {
                // In debug builds adds one test entry with key 300 and category 3; if key 300
                // already exists, Add throws and the empty catch keeps the existing entry.
                try
                {
                    for (int i = 300; i <= 300; i++)
                    {
                        ItemMaster item = new ItemMaster();
                        item.PartsKey = i;
                        item.CategoryId = 3;
                        item.Sort = 9999 + i;
                        item.Name = "none";
                        item.Id = 1000 + i;
                        item.IsShow = true;
                        Instance.itemMasterList.Add(item.PartsKey.ToString(), item);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// パーツマスタを展開し始める
    /// </summary>
    public static void LoadMaster()
    {
        Debug.Log("LoadMaster....");
        // Repeated calls are no-ops until ReleaseMaster clears the flag.
        if (!Instance.isLoadedMaster)
        {
            Instance.isLoadedMaster = true;
            SampleLoad();
        }
    }
    /// <summary>
    /// Empties the master and Parts cache so the next LoadMaster runs again; partsCostList stays
    /// and is rebuilt once its count no longer matches.
    /// </summary>
    public static void ReleaseMaster()
    {
        if (Instance.isLoadedMaster)
        {
            Instance.itemMasterList.Clear();
            Instance.partsMasterCache.Clear();
            Instance.isLoadedMaster = false;
        }
    }

    //パーツキーに応じたアイテムマスターを返す
    public static ItemMaster ItemMasterByPartsKey(string partsKey)
    {
        // Null for an unknown key; IsEnableMyParts, SellingMyParts, CountStageUsedParts and
        // CanAdditionalParts use the result without a null check, so their key must be in the
        // master.
        ItemMaster ret;
        if (Instance.itemMasterList.TryGetValue(partsKey, out ret))
        {
            return ret;
        }
        return null;
    }

    public static Dictionary<string, ItemMaster> ItemMasters
    {
        get { return Instance.itemMasterList; }
    }

    //キャッシュからクリアする
    public static void ClearCache()
    {
        Instance.partsMasterCache.Clear();
        // Runs after the cache is cleared so assets held only by the dropped Parts can be freed;
        // Unity performs the unload asynchronously.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Returns the cached Parts, or builds one from the master entry: a new ScriptableObject joined
    /// with the ItemMaster, its prefab from the Parts folder and a sprite chosen below, then cached
    /// under ret.key. Null when the key is neither cached nor in the master.
    /// </summary>
    public static Parts FindPartsFromCache(string partsKey)
    {
        Parts ret;
        if (Instance.partsMasterCache.TryGetValue(partsKey, out ret))
        {
            return ret;
        }
        ItemMaster item;
        if (Instance.itemMasterList.TryGetValue(partsKey, out item))
        {
            if (ret == null)
                ret = ScriptableObject.CreateInstance<Parts> ();
            ret.JoinItemMaster(item);
            ret.prefab = Resources.Load<GameObject>(PathPartsMasterObject + "/" + ret.key);

            // Swap-flagged items use the swap-folder sprite when one exists and also write it onto
            // the loaded prefab's SpriteRenderer, changing the prefab asset in memory; otherwise
            // they fall back to the normal image.
            if (item.FesSwapFlag)
            {
                var sprite = Resources.Load<Sprite>(PathPartsHinaFesSwapImage + "/" + ret.key);
                if (sprite != null)
                {
                    ret.sprite = sprite;
                    ret.prefab.GetComponent<SpriteRenderer>().sprite = ret.sprite;
                }
                else
                {
                    ret.sprite = Resources.Load<Sprite> (PathPartsMasterImage + "/" + ret.key);
                }
            }
            else
            {
                // Unflagged items use the normal image; if a swap sprite also exists for the key,
                // the prefab's SpriteRenderer is set to the normal sprite.
                ret.sprite = Resources.Load<Sprite>(PathPartsMasterImage + "/" + ret.key);

                var fesSprite = Resources.Load<Sprite>(PathPartsHinaFesSwapImage + "/" + ret.key);
                if (fesSprite != null)
                {
                    ret.prefab.GetComponent<SpriteRenderer>().sprite = ret.sprite;
                }
            }
            Instance.partsMasterCache.Add(ret.key, ret);
            return ret;
        }
        return null;
    }

    /// <summary>
    /// The key must exist in the master, since an unknown key gives null from FindPartsFromCache
    /// and reading sprite then throws.
    /// </summary>
    public static Sprite GetSprite(string partsKey)
    {
        return FindPartsFromCache(partsKey).sprite;
    }
    //エディットで使用するパーツリストを作成
    public static List<Parts> GetEditPatsList() 
    {
        // Collects Parts for every master entry in categories 2, 3 and 4, building and caching
        // each through FindPartsFromCache, in the dictionary's enumeration order.
        List<Parts> result = new List<Parts>();
        foreach (KeyValuePair<string, ItemMaster> pair in Instance.itemMasterList)
        {
            switch (((int)(pair.Value.CategoryId)).ToString())
            {
                case "2":
                case "3":
                case "4":
                    result.Add(FindPartsFromCache(pair.Key.ToString()));
                    break;
                default:
                    break;
            }
        }
        return result;
    }

    //ログインしてるならば所持済みパーツを返す
    public static List<MyParts> GetMyPartsList()
    {
        // Null when no user is registered; GetMyParts, SetMyParts and AddMyParts call into the
        // result directly, so they need a registered user.
        if (GameMaster.IsRegistedUser())
        {
            return GameMaster.GetMySaveData().MyPartsDatas;
        }
        return null;
    }
        
    //通常パーツ用
    public static int Count(string partsKey)
    {
        var item = GetMyParts(partsKey);
        return item == null ? 0 : item.count;
    }
    public static MyParts GetMyParts(string partsKey)
    {
        return GetMyPartsList().Find(delegate(MyParts parts) {
            return parts.partsKey.Equals (partsKey);
        });
    }
    /// <summary>
    /// Creates an owned entry when none exists, then overwrites its count instead of adding to it.
    /// </summary>
    public static void SetMyParts(string partsKey, int count)
    {
        MyParts item = GetMyParts(partsKey);
        if (item == null)
        {
            item = MyParts.Instance(partsKey);
            GetMyPartsList().Add(item);
        }
        item.count = count;
    }
    public static void AddMyParts(string partsKey, int count = 1)
    {
        MyParts item = GetMyParts(partsKey);
        if (item == null)
        {
            item = MyParts.Instance(partsKey);
            GetMyPartsList().Add(item);
        }

        // Positive counts add; negative counts subtract and clamp at zero, e.g. 3 with count -5
        // becomes 0; zero only ensures the entry exists.
        if (count > 0)
        {
            item.count += count;
        }
        else if (count < 0)
        {
            item.count += count;
            if (item.count < 0)
            {
                item.count = 0;
            }
        }
    }

    /// <summary>
    /// Sells only when at least count are owned: owning 5 with SellCoin 20, selling 3 leaves 2,
    /// adds 60 to GameMaster.Coin and returns 60; otherwise nothing changes and 0 is returned.
    /// </summary>
    public static int SellingMyParts(string partsKey, int count)
    {
        var item = GetMyParts(partsKey);
        if (item != null && item.count >= count)
        {
            item.count -= count;
            var add_coin = ItemMasterByPartsKey(item.partsKey).SellCoin * count;
            GameMaster.Coin += add_coin;
            return add_coin;
        }
        return 0;
    }

    /// <summary>
    /// Counts cells equal to partsKey in the current stage's text, reading bg_data for
    /// background-category parts and data for all others. With isUsedCount false it returns owned
    /// minus placed, e.g. owning 10 with 4 placed gives 6, which needs an owned entry for the key.
    /// </summary>
    public static int CountStageUsedParts(string partsKey, bool isUsedCount = true)
    {
        int count = 0;
        string[] block_stage_line = WorldManager.GetStageData().data.Split("\n"[0]);
        string[] bg_stage_line = WorldManager.GetStageData ().bg_data.Split ("\n" [0]);
        if (ItemMasterByPartsKey(partsKey).CategoryId.ToString () != OrangeConst.PARTS_CATEGORY_BACKGROUND)
        {
            foreach (string line in block_stage_line)
            {
                string[] block_column = line.Split(","[0]);
                foreach (string part_key in block_column)
                {
                    if (part_key == partsKey) count++;
                }
            }
        }
        else 
        {
            foreach (string line in bg_stage_line)
            {
                string[] bg_column = line.Split(","[0]);
                foreach (string part_key in bg_column)
                {
                    if (part_key == partsKey) count++;
                }
            }
        }

        if (isUsedCount)
            return count;
        return GetMyParts(partsKey).count - count;
    }

    /// <summary>
    /// Same count as the overload above, but over the MapGenerator's in-memory grids indexed [row,
    /// column] instead of saved stage text.
    /// </summary>
    public static int CountStageUsedParts(string partsKey, MapGenerator mapGenerator, bool isUsedCount = true)
    {
        int count = 0;
        if (ItemMasterByPartsKey(partsKey).CategoryId.ToString() != OrangeConst.PARTS_CATEGORY_BACKGROUND)
        {
            string tmp_key;
            string[,] data = mapGenerator.stage_map;
            int height = data.GetLength(0);
            int width = data.GetLength(1);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    tmp_key = data[y, x];
                    if (tmp_key == partsKey)
                    {
                        count++;
                    }
                }
            }
        }
        else
        {
            string tmp_key;
            string[,] bg_data = mapGenerator.bg_map;
            int bg_height = bg_data.GetLength(0);
            int bg_width = bg_data.GetLength(1);
            for (int y = 0; y < bg_height; y++)
            {
                for (int x = 0; x < bg_width; x++)
                {
                    tmp_key = bg_data[y, x];
                    if (tmp_key == partsKey)
                    {
                        count++;
                    }
                }
            }
        }

        if (isUsedCount)
            return count;
        return GetMyParts(partsKey).count - count;
    }

    /// <summary>
    /// Tallies every non-"0" cell of block and background text into one dictionary; when data is
    /// passed, counts are added into that same dictionary, which is returned. A key in 2 block
    /// cells and 1 background cell ends with 3.
    /// </summary>
    public static Dictionary<string, int> StageUsePartsList(StageData stageData, Dictionary<string, int> data = null)
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        if (data != null)
            result = data;
        //ブロック
        string[] block_stage_line = stageData.data.Split("\n"[0]);
        string[] bg_stage_line = stageData.bg_data.Split("\n"[0]);
        foreach (string line in block_stage_line)
        {
            string[] column = line.Split(","[0]);
            foreach (string key in column)
            {
                if (key == "0")
                    continue;
                if (result.ContainsKey(key))
                {
                    result[key] += 1;
                }
                else
                {
                    result.Add(key, 1);
                }
            }
        }
        //背景
        foreach (string line in bg_stage_line)
        {
            string[] column = line.Split(","[0]);
            foreach (string key in column)
            {
                if (key == "0")
                    continue;
                if (result.ContainsKey(key))
                {
                    result[key] += 1;
                }
                else
                {
                    result.Add(key, 1);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Orders master entries by CategoryId, then Sort, then key string, so entries sharing category
    /// and sort still get a fixed order.
    /// </summary>
    private class ItemPairComparer : IComparer<KeyValuePair<string, ItemMaster>>
    {
        public static ItemPairComparer Default { get; } = new ItemPairComparer();
        public int Compare (KeyValuePair<string, ItemMaster> first, KeyValuePair<string, ItemMaster> second)
        {
            var comp = first.Value.CategoryId.CompareTo(second.Value.CategoryId);
            if (comp != 0)
            {
                return comp;
            }
            comp = first.Value.Sort.CompareTo(second.Value.Sort);
            if (comp != 0)
            {
                return comp;
            }
            return first.Key.CompareTo(second.Key);
        }
    }
    /// <summary>
    /// Shown entries the user may use, per IsEnableMyParts, sorted by ItemPairComparer; evaluated
    /// anew each time it is enumerated.
    /// </summary>
    public static IEnumerable<ItemMaster> ShowableItems()
    {
        return Instance.itemMasterList
            .Where(pair => IsEnableMyParts(pair.Key))
            .OrderBy(pair => pair, ItemPairComparer.Default)
            .Select(pair => pair.Value);
    }
    public static IEnumerable<ItemMaster> ShowableItemsByCategory(int categoryId)
    {
        return Instance.itemMasterList
            .Where(pair => IsEnableMyParts(pair.Key) && (pair.Value).CategoryId == categoryId)
            .OrderBy(pair => pair, ItemPairComparer.Default)
            .Select(pair => pair.Value);
    }

    /// <summary>
    /// Passes the running dictionary through StageUsePartsList for each stage of the current world,
    /// summing usage across stages.
    /// </summary>
    public static Dictionary<string, int> WorldUsePartsList()
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        foreach (var data in WorldManager.GetWorldData().StageDatas)
        {
            var stageData = result;
            result = StageUsePartsList(data, stageData);
        }
        return result;
    }

    //StoryMode用コイン計算用
    public static SortedList<string, int> GetPartsCostList()
    {
        // Rebuilt only when its count differs from the master's, so it fills on the first call
        // after the master loads; keys are PartsKey as text, matching the cell strings
        // GetTotalCost looks up.
        if (Instance.partsCostList.Count != Instance.itemMasterList.Count)
        {
            //blockCostList生成
            Instance.partsCostList = new SortedList<string, int>();
            foreach (KeyValuePair<string, ItemMaster> pair in Instance.itemMasterList)
            {
                Instance.partsCostList.Add("" + pair.Value.PartsKey, pair.Value.CostCoin);
            }
        }

        return Instance.partsCostList;
    }

    /// <summary>
    /// Sums CostCoin of every block and background cell whose key is in the cost list; other cells,
    /// including the empty strings from default arguments, add nothing.
    /// </summary>
    public static int GetTotalCost(string data = "", string bg_data = "")
    {
        int cost = 0;
        string[] block_stage_line = data.Split("\n"[0]);
        string[] bg_stage_line = bg_data.Split("\n"[0]);
        foreach (string line in block_stage_line)
        {
            string[] column = line.Split(","[0]);
            foreach (string key in column)
            {
                if (GetPartsCostList().ContainsKey("" + key))
                    cost += GetPartsCostList()["" + key];
            }
        }
        foreach (string line in bg_stage_line)
        {
            string[] column = line.Split(","[0]);
            foreach (string key in column)
            {
                if (GetPartsCostList().ContainsKey("" + key))
                    cost += GetPartsCostList()["" + key];
            }
        }
        return cost;
    }

    public static int GetTotalCost(WorldData mWorldData)
    {
        int cost = 0;
        foreach (var stageData in mWorldData.StageDatas)
        {
            cost += GetTotalCost(stageData.data, stageData.bg_data);
        }
        return cost;
    }

    /// <summary>
    /// Built fresh on each call from shown entries that are also droppable, mapping key to Rare.
    /// </summary>
    public static SortedList<string, int> GetPartsRareList()
    {
        SortedList<string, int> partsRareList = new SortedList<string, int>();
        foreach (KeyValuePair<string, ItemMaster> pair in Instance.itemMasterList)
        {
            if (pair.Value.IsShow && pair.Value.IsDrop)
            {
                partsRareList.Add("" + pair.Value.PartsKey, pair.Value.Rare);
            }
        }

        return partsRareList;
    }

    //StoryMode用コインキャンバス用
    public static string getPartsCategoryKey(Parts parts)
    {
        // Joins category and rare as text, e.g. category "3" with rare 2 gives "32".
        return parts.category + "" +  parts.rare;
    }

    /// enable集計
    //パーツが習得可能か
    public static bool IsEnableMyParts(string partsKey)
    {
        // Shown entries are enabled when they are category 1 or when the user holds an owned entry
        // for the key, even one with count 0; hidden entries never are.
        var parts = ItemMasterByPartsKey(partsKey);
        if (!parts.IsShow)
        {
            return false;
        }
        if (parts.CategoryId == int.Parse("1"))
        {
            return true;
        }
        var my_pats = GetMyParts(partsKey);
        if (my_pats != null)
        {
            return true;//すでに習得している
        }
        return false;
    }

    /// <summary>
    /// Counts block cells equal to OrangeConst.COIN_KEY; GetCoinBoxCount below does the same for
    /// COINBOX_KEY.
    /// </summary>
    public static int GetCoinCount(string data)
    {
        int count = 0;
        string[] block_stage_line = data.Split("\n"[0]);
        foreach (string line in block_stage_line)
        {
            string[] column = line.Split(","[0]);
            foreach (string key in column)
            {
                if (key == OrangeConst.COIN_KEY)
                    count++;
            }
        }
        return count;
    }

    public static int GetCoinBoxCount(string data)
    {
        int count = 0;
        string[] block_stage_line = data.Split("\n"[0]);
        foreach (string line in block_stage_line)
        {
            string[] column = line.Split(","[0]);
            foreach (string key in column)
            {
                if (key == OrangeConst.COINBOX_KEY)
                    count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts cells whose Parts category is the enemy category, skipping empty cells; each new key
    /// builds and caches its Parts, and keys unknown to the master are ignored.
    /// </summary>
    public static int GetEnemyCount(string data)
    {
        int count = 0;
        string[] block_stage_line = data.Split("\n"[0]);
        foreach (string line in block_stage_line)
        {
            string[] column = line.Split(","[0]);
            foreach (string key in column)
            {
                if (key == StageConst.EMPTY_KEY)
                    continue;
                var parts = PartsManager.FindPartsFromCache(key);
                if (parts != null && parts.category == OrangeConst.PARTS_CATEGORY_ENEMY)
                {
                    count++;
                }
            }
        }
        return count;
    }
    //gemflagでガチャアイテムを決める
    public static void SetGachaItem(bool isGem)
    {
        // Replaces GameManager's StagePartsList with shown entries flagged IsGacha when isGem is
        // true, or IsKobanGacha otherwise, each built through the cache.
        GameManager.Instance.StagePartsList = new List<Parts>();
        foreach (KeyValuePair<string, ItemMaster> pair in Instance.itemMasterList)
        {
            if (pair.Value.IsShow)
            {
                if (isGem)
                {
                    if (pair.Value.IsGacha)
                    {
                        GameManager.Instance.StagePartsList.Add(FindPartsFromCache(pair.Value.PartsKey.ToString()));
                    }
                }
                else
                {
                    if (pair.Value.IsKobanGacha)
                    {
                        GameManager.Instance.StagePartsList.Add(FindPartsFromCache(pair.Value.PartsKey.ToString()));
                    }
                }
            }
        }
    }

    #region assembly <-> myparts
    
    //同じIDのパーツを加算する
    public static List<MyParts> AddNewMyParts(List<MyParts> new_myparts)
    {
        // Merges entries with the same key into the first one seen by adding into that object, so
        // the input's first instance is modified: [a:2, b:1, a:3] gives [a:5, b:1].
        List<MyParts> result = new List<MyParts>();
        foreach (MyParts my_parts in new_myparts)
        {
            //同じIDがあるか
            int index = result.FindIndex(delegate(MyParts my) {
                return my.partsKey == my_parts.partsKey; 
            });
            if (index != -1)
            {
                result[index].count += my_parts.count;
            }
            else
            {
                result.Add(my_parts);
            }
        }
        return result;
    }

    //個数監視用
    public static List<BoxData> ItemBoxList(List<MyParts> myPartsList = null)
    {
        // Splits each owned stack with a positive count and a master entry into boxes of at most
        // MaxSize, passing the current result count as each box's first argument; entries with
        // MaxSize 0 or less get no boxes. Defaults to the user's owned list.
        if (myPartsList == null)
        {
            myPartsList = GetMyPartsList();
        }
        var result = new List<BoxData>();
        foreach (var my_parts in myPartsList)
        {
            if (my_parts != null && my_parts.count > 0)
            {
                var partsData = ItemMasterByPartsKey(my_parts.partsKey);
                if (partsData != null)
                {
                    int max_box_size = partsData.MaxSize;
                    if (max_box_size > 0)
                    {
                        if (my_parts.count <= max_box_size)
                        {
                            result.Add(new BoxData(result.Count, my_parts.partsKey, my_parts.count,my_parts.isNew,my_parts.isFavorite));
                        }
                        else if (my_parts.count > max_box_size)
                        {
                            // count / max_box_size is integer division, so loop is the number of
                            // full boxes: 25 with MaxSize 10 gives two boxes of 10 and one of 5,
                            // while 20 gives exactly two.
                            var loop = (int)Math.Round((double)(my_parts.count / max_box_size));
                            for (int i = 0; i < loop; i++)
                            {
                                result.Add(new BoxData(result.Count, my_parts.partsKey, max_box_size, my_parts.isNew, my_parts.isFavorite));
                            }
                            var count = my_parts.count - (loop * max_box_size);
                            if (count > 0)
                            {
                                result.Add(new BoxData(result.Count, my_parts.partsKey, count, my_parts.isNew, my_parts.isFavorite));
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the largest use of partsKey in any single stage of the user's, not the total: stages
    /// using 3 and 5 give 5.
    /// </summary>
    public static int CountInstallationParts(string partsKey)
    {
        int result = 0;

        List<StageData> my_stage_datas = WorldManager.GetMyStageDatas();

        foreach (var data in my_stage_datas)
        {
            Dictionary<string, int> dic = StageUsePartsList(data);
            if (dic.ContainsKey(partsKey) && result < dic[partsKey])
                result = dic[partsKey];
        }
        return result;
    }

    /// <summary>
    /// Checks whether adding the item's AddCount keeps the ItemBoxList total within
    /// GameMaster.PartsBoxMaxValue, counting the key's boxes before and after with the same split
    /// as ItemBoxList and applying the difference. MaxSize 0 or less returns false.
    /// </summary>
    public static bool CanAdditionalParts(string partsKey, bool isShowAlert = false)
    {
        MyParts parts = GetMyParts(partsKey) ?? MyParts.Instance(partsKey);
        int max_box_size = ItemMasterByPartsKey(partsKey).MaxSize;
        if (max_box_size > 0)
        {
            int boxCount = 0;
            if (parts.count <= max_box_size)
            {
                boxCount = 1;
            }
            else if (parts.count > max_box_size)
            {
                var loop = (int)Math.Round((double)(parts.count / max_box_size));
                for (int i = 0; i < loop; i++)
                {
                    boxCount++;
                }
                var count = parts.count - (loop * max_box_size);
                if (count > 0)
                {
                    boxCount++;
                }
            }
            
            // With MaxSize 10, owning 25 is 3 boxes; with AddCount 10, 35 is 4 boxes, so the total
            // grows by 1.
            int addCount = parts.count + ItemMasterByPartsKey(partsKey).AddCount;
            int addBoxCount = 0;
            if (addCount <= max_box_size)
            {
                addBoxCount = 1;
            }
            else if (addCount > max_box_size)
            {
                var loop = (int)Math.Round((double)(addCount / max_box_size));
                for (int i = 0; i < loop; i++)
                {
                    addBoxCount++;
                }
                var count = addCount - (loop * max_box_size);
                if (count > 0)
                {
                    addBoxCount++;
                }
            }

            int num = ItemBoxList().Count + addBoxCount - boxCount;
            // Over the limit, optionally shows an OK dialog with localized text before returning
            // false.
            if (num > GameMaster.PartsBoxMaxValue)
            {
                if (isShowAlert)
                {
                    DefaultDialog dialog;
                    string title = Localization.Get("Message_ItemBoxOver_Simple", true);
                    dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, Localization.Get("Message_ItemAddOver_Message", true));
                    dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", null, true);
                    dialog.Show();
                }
                return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Posts the parts list as JSON with the sync flag and reason; the reply's access_token
    /// replaces the stored one before completion runs, so requests made from completion use the new
    /// token.
    /// </summary>
    [HideInInspector]
    public static void AddMyParts(List<MyParts> AddMyParts, int sync = 0, string reason="default",ResponseDelegate completion = null)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("access_token", "" + GameMaster.Instance.access_token);//ユーザーアクセストークン
        param.Add("user_items", "" + JsonMapper.ToJson(AddMyParts));//JSON Array [{"id","count"},{...}]
        param.Add("sync", "" + sync);
        param.Add("reason", "" + reason);
        ApiManager.Request(Instance, "/user_items/add", param, delegate(WWW response) 
        {
            IDictionary dict = (IDictionary)Json.Deserialize(response.text);//辞書化
            GameMaster.Instance.access_token = (string)dict["access_token"];//ユーザーアクセストークン→クライアント保存 次の通信用

            if (completion != null) completion(response);
        }, null);
    }
    #endregion

    #region transaction system
    /// <summary>
    /// Same request pattern for selling sell_count of item_id; the returned token is stored before
    /// completion, and coins are not changed locally, unlike SellingMyParts.
    /// </summary>
    [HideInInspector]
    public void SellMyParts(int item_id, int sell_count = 1, ResponseDelegate completion = null)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("access_token", "" + GameMaster.Instance.access_token);
        param.Add("item_id", "" + item_id);
        param.Add("sell_count", "" + sell_count);
        ApiManager.Request(this, "/items/sell", param, delegate(WWW response) {
            IDictionary dict = (IDictionary)Json.Deserialize(response.text);
            GameMaster.Instance.access_token = (string)dict["access_token"];
            if (completion != null) completion(response);
        }, null);
    }
    #endregion
}
