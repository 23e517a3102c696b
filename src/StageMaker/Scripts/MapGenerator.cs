/*
 * Builds a tile stage in the scene from the current stage's text, one comma-and-newline grid for
 * the playfield layer and one for the background layer. Start calls Loading, which resets
 * GameManager's coin and parts lists and parses both texts into [y, x] string grids. It then
 * places a GameObject for each non-"0" cell through InstantiateParts, where AutoTile may swap in a
 * variant prefab chosen from neighbouring cells of stage_map. Because those neighbour checks look
 * left, right, above and below, stage_map must be fully filled before any part is placed. Loading
 * then adds filler blocks around the grid with their edge pieces hidden or shown, and copies the
 * grid size to GameManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapGenerator : MonoBehaviour
{
    public bool isEditStage;

    /// <summary>
    /// Holds the most recent object instantiated by InstantiateParts or SetNoEditAreaObject. Each
    /// placement overwrites it, so it is only meaningful right after a placement.
    /// </summary>
    public GameObject clone;
    public GameObject stageContainer;
    /// <summary>
    /// Grid width in cells, taken from the first row of the stage text minus a trailing empty
    /// field. Set by Loading and copied to GameManager.
    /// </summary>
    public int xMax;
    /// <summary>
    /// Grid height in rows: the stage text's line count minus a trailing empty line.
    /// </summary>
    public int yMax;
    /// <summary>
    /// Raw cell keys of the playfield layer, indexed [y, x], with y = 0 as the top text row.
    /// EqualsParts, and through it AutoTile, reads neighbours from here.
    /// </summary>
    public string[,] stage_map;
    /// <summary>
    /// Raw cell keys of the background layer, in the same [y, x] shape as stage_map.
    /// </summary>
    public string[,] bg_map;
    /// <summary>
    /// Placed object for each cell whose part category isn't "4". Cells with key "0" or with keys
    /// missing from the cache stay null.
    /// </summary>
    public GameObject[,] stage_map_obj;
    /// <summary>
    /// Placed object for each cell whose part category is "4", whichever layer it came from.
    /// </summary>
    public GameObject[,] bg_map_obj;
    [HideInInspector]
    public GameObject stageContainerParent;
    /// <summary>
    /// Parent for background-layer parts. Loading hides it for one frame, then moves it to (0, 0,
    /// 3).
    /// </summary>
    public GameObject bgContainerParent;//背景컨테이너

    /// <summary>
    /// Ceiling filler rows run from grid row 0 down to -6, seven rows, which land at world y from
    /// yMax - 1 up to yMax + 5.
    /// </summary>
    private const int ceilingOffsetY = -7;
    /// <summary>
    /// Ceiling filler starts four columns left of the grid: x = -4 maps to world x -3.
    /// </summary>
    private const int ceilingOffsetX = -4;

    // Use this for initialization
    void Start()
    {
        // Found by name, so the scene must hold an object called LevelView, or setting a placed
        // part's parent fails.
        stageContainerParent = GameObject.Find("LevelView");

        // Both branches call Loading, so the stage is built once on Start in every game mode.
        switch (GameMaster.GetGameMode())
        {
            case GameMode.WorldTestPlay:
            case GameMode.PlayTest:
                Loading();
                break;

            default:
                Loading();
                break;
        }
    }

    

    /// <summary>
    /// 前Stage削除
    /// </summary>
    public void Remove()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and every child is reached.
        for (int i = 0; i < stageContainer.transform.childCount; i++)
        {
            Destroy(stageContainer.transform.GetChild(i).gameObject);
        }
    }



    /// <summary>
    /// Stage生成
    /// </summary>
    public void Loading()
    {
        //Stageのコインの数を数える
        SingletonMonoBehaviour<GameManager>.Instance.StageCoinList = new List<int>();
        // InstantiateParts refills these lists, so they are reset here before any part is placed.
        // Coin numbers therefore restart at 1.
        SingletonMonoBehaviour<GameManager>.Instance.StageCoinBoxList = new List<int>();

        //Stageのアイテムの種類を数える
        SingletonMonoBehaviour<GameManager>.Instance.StagePartsList = new List<Parts>();

        //Stage生成
        string data = string.Empty;
        string bg_data = string.Empty;
        // Both layers come from the current stage record. The background text must have at least
        // as many rows and columns as the stage text, since it is indexed with the stage's yMax
        // and xMax.
        data = WorldManager.GetStageData().data;
        bg_data = WorldManager.GetStageData().bg_data;

        //	決められた文字、記号で区切る
        string[] lines = data.Split("\n"[0]);
        string[] bg_lines = bg_data.Split("\n"[0]);
        // A trailing newline leaves an empty last element, which is dropped from the height.
        // Example: "1,0,\n0,1,\n" splits into three lines, so yMax goes from 3 to 2.
        yMax = lines.Length;
        if (lines[yMax - 1].Trim() == string.Empty)
        {
            yMax--;
        }

        string[] elems = lines[0].Split(","[0]);
        string[] bg_elems = bg_lines[0].Split(","[0]);
        // Width comes from the first row only, and the empty last field left by a trailing comma
        // is dropped. Example: "1,0," gives three fields, so xMax goes from 3 to 2. Every later
        // row must have at least xMax fields.
        xMax = elems.Length;
        if (elems[xMax - 1].Trim() == string.Empty)
        {
            xMax--;
        };


        //二次元配列で宣言
        stage_map = new string[yMax, xMax];
        bg_map = new string[yMax, xMax];
        // The object grids share the key grids' [y, x] shape, so a cell's key and its placed
        // object use the same indices.
        stage_map_obj = new GameObject[yMax, xMax];
        bg_map_obj = new GameObject[yMax, xMax];


        //二次元配列に格納
        for (int y = 0; y < yMax; y++)
        {
            // The first pass only stores keys; nothing is placed yet. AutoTile in the second pass
            // reads the cells to the right of and below a cell, and those must already be stored.
            elems = lines[y].Split(","[0]);//区切った文字を1つずつ代入
            bg_elems = bg_lines[y].Split(","[0]);

            for (int x = 0; x < xMax; x++)
            {
                string stage_parts = elems[x];//区切った文字を2次元配列で代入
                string bg_parts = bg_elems[x];

                stage_map[y, x] = stage_parts;//区切った文字を2次元配列で代入
                bg_map[y, x] = bg_parts;
            }
        }

        //Partsを生成
        for (int y = 0; y < yMax; y++)
        {
            // The second pass places each cell's playfield part, then its background part, in
            // row-major order. This order decides coin numbering.
            elems = lines[y].Split(","[0]);//区切った文字を1つずつ代入
            bg_elems = bg_lines[y].Split(","[0]);

            for (int x = 0; x < xMax; x++)
            {
                string key = elems[x];//区切った文字を2次元配列で代入
                string bg_key = bg_elems[x];

                // The background key also goes through AutoTile, whose neighbour checks read
                // stage_map, not bg_map.
                InstantiateParts(stageContainerParent, key, x, y);
                InstantiateParts(bgContainerParent, bg_key, x, y);
            }
        }


        // The background container is hidden now and shown again one frame later. Its move to (0,
        // 0, 3) happens in that deferred callback.
        bgContainerParent.gameObject.SetActive(false);
        CoroutineCommon.CallWaitForOneFrame(() =>
        {
            bgContainerParent.gameObject.SetActive(true);
            bgContainerParent.transform.position = new Vector3(0, 0, 3);
         });

        //2018/12/04　AutoTileBlock　例外処理
        GameObject autoTileFromArea = GetNoEditAreaPrefab();
        // autoTileFromArea above is the area's B-family filler block. This one is the A-family
        // block, used only for the top row of the side filler.
        GameObject autoTileFromAreaExceptBottom = GetNoEditAreaPrefab(false);

        // Ceiling stages get filler over the top of the grid. The ceiling lookup returns the same
        // B-family block as autoTileFromArea and serves only as a null check; the placed blocks
        // use autoTileFromArea.
        if (WorldManager.isCeilingStage(WorldManager.GetStageData().area_type_no)) {
            GameObject autoTileFromAreaCeiling = GetNoEditAreaPrefab(true);
            if (autoTileFromAreaCeiling != null)
            {
                bool exceptBottom = false;
                // y counts down from 0 to -6 and x runs from -4 to xMax - 1; only the y = 0 row
                // shows its Bottom piece. Example with xMax = 20 and yMax = 12: 7 x 24 = 168
                // blocks at world x -3..20 and world y 11..17.
                for (int y = 0; y > ceilingOffsetY; y--)
                {
                    if (y == 0){ exceptBottom = true; }else{ exceptBottom = false; }

                    for (int x = ceilingOffsetX; x < xMax; x++)
                    {
                        SetNoEditAreaObject(stageContainerParent, autoTileFromArea, x, y, exceptBottom);
                    }
                }
            }
        }
        
        // area_type_no is 1-based here: area 1 reads StageHeight[0]. The sign of the stored height
        // is discarded.
        int height = Mathf.Abs(WorldManager.StageHeight[WorldManager.GetStageData().area_type_no - 1 ]);
        
        // Fills three rows by four columns left of the grid: i from height - 3 to height - 1, and
        // j from -1 to -4, which is world x 0 down to -3. Example: height 10 and yMax 12 give rows
        // i = 7, 8, 9 at world y 4, 3, 2.
        for (int i = height - 3; i < height; i++)
        {
            for (int j = -1; j > -5; j--)
            {
                // The top of these rows uses the A-family block and the other two use the
                // B-family. All are placed with Left, Right and Bottom hidden.
                if (i == height -3) {
                    SetNoEditAreaObject(stageContainerParent, autoTileFromAreaExceptBottom, j, i , false);
                } else {
                    SetNoEditAreaObject(stageContainerParent, autoTileFromArea, j, i, false);
                }
            }
        }

        // The grid size is published to GameManager only after all parts are placed.
        SingletonMonoBehaviour<GameManager>.Instance.xMax = xMax;
        SingletonMonoBehaviour<GameManager>.Instance.yMax = yMax;

        //스테이지 Clone
        switch (GameMaster.GetGameMode())
        {
            case GameMode.WorldTestPlay:
                break;

            case GameMode.PlayTest:
                break;

            default:
                break;
        }


        // The parts cache is cleared once placement is done, except in PlayEdit and PlayTest,
        // where it is kept. InstantiateParts reads from the cache, so clearing must come after the
        // placement loops.
        switch (GameMaster.GetGameMode())
        {
            case GameMode.PlayEdit:
            case GameMode.PlayTest:
                break;
            default:
                PartsManager.ClearCache();
                break;
        }

    }

    /// <summary>
    /// Picks the filler block for the current area type: the B family when bottom is true, the A
    /// family otherwise. Areas 7 and 8 share the 7 blocks. Any other number, such as 1 or 6, falls
    /// back to the unnumbered AutoTileBlockA or AutoTileBlockB.
    /// </summary>
    private GameObject GetNoEditAreaPrefab(bool bottom = true)
    {
        GameObject autoTileBlock = null;
        if (bottom)
        {
           switch (WorldManager.GetStageData().area_type_no)
            {
                case 2: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2B; break;
                case 3: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3B; break;
                case 4: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4B; break;
                case 5: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5B; break;
                case 7:
                case 8: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7B; break;
                case 9: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9B; break;
                case 10:autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10B; break;
                default: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockB; break;
            }
        }
        else
        { 
           switch (WorldManager.GetStageData().area_type_no)
            {
                case 2: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2A; break;
                case 3: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3A;  break;
                case 4: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4A;  break;
                case 5: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5A; break;
                case 7:
                case 8: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7A; break;
                case 9: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9A; break;
                case 10:autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10A; break;
                default: autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockA; break;
            }
        }
        return autoTileBlock;
    }

    //2018/12/04　AutoTileBlock　例外処理
    private void SetNoEditAreaObject(GameObject parent, GameObject targetObject, int x, int y, bool exceptBottom = false) {
        // Uses the same cell-to-world mapping as InstantiateParts, world (x + 1, yMax - (y + 1)),
        // keeping the prefab's z. Negative or past-end indices therefore land outside the grid.
        GameObject parts = targetObject;
        clone = Instantiate(parts, new Vector3(x + 1, yMax - (y + 1), parts.transform.position.z), Quaternion.identity);
        if (clone)
        {
            // The adjustment acts on the clone, not on the shared block, so each filler keeps its
            // own edge settings.
            NoEditoBlockAdjustment(clone,exceptBottom);
            clone.transform.parent = parent.transform;
        }
    }

    /// <summary>
    /// 「들어간 Key」(※StageDateの1つ)로 Partsの情報を検索し、GameObjectを生成する。
    /// </summary>
    private void InstantiateParts(GameObject parent, string partsKey, int x, int y)
    {
        // "0" marks an empty cell and places nothing. Keys not found in the parts cache are
        // skipped too, leaving the object grid cell null.
        if (partsKey != "0")
        {
            Parts parts = PartsManager.FindPartsFromCache(partsKey);
            if (parts != null)
            {
                // StagePartsList keeps each distinct part once, and only parts whose item master
                // entry is flagged IsDrop.
                if (!SingletonMonoBehaviour<GameManager>.Instance.StagePartsList.Contains(parts)) //Stageのアイテムの種類を数える
                {
                    if (PartsManager.ItemMasterByPartsKey(partsKey).IsDrop)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.StagePartsList.Add(parts);//Stageのアイテムの種類を数える
                    }
                }

                // Key "9" sits half a cell higher and is forced to unit scale after instantiation.
                float offset = 0;
                if (parts.key == "9")
                {
                    offset = 0.5f;//이 하프
                }

                GameObject objectPrefab = isEditStage ? parts.prefab : parts.prefab;

                //オートタイルの調整
                objectPrefab = AutoTile(objectPrefab, partsKey, x, y);

                // AutoTile may return a shared variant object whose Left, Right and Bottom
                // children it has just toggled. Instantiate copies those states, so it must follow
                // AutoTile directly. World position is (x + 1, yMax - (y + 1)), so text row 0 is
                // the top. Example with yMax 12: y = 0 goes to 11 and y = 11 goes to 0.
                clone = Instantiate(objectPrefab, new Vector3(x + 1, yMax - (y + 1) + offset, objectPrefab.transform.position.z), Quaternion.identity);

                // The clone is named by the part's key, not by the variant prefab.
                clone.name = parts.key;
                if (parts.key == "9")
                {
                    clone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }

                if (clone)
                {
                    if (parts.category != "1")
                    {
                        if (!SceneManager.GetActiveScene().name.Contains("Edit"))
                        {

                        }
                    }

                    clone.transform.parent = parent.transform;

                    //背景はZをずらす
                    if(parts.category == "4")
                    {
                        // Category "4" is pushed one unit further along z in the parent's local
                        // space. This runs after parenting, so the shift is relative to the
                        // parent.
                        Vector3 pos = clone.transform.localPosition;
                        pos.z = pos.z + 1;
                        clone.transform.localPosition = pos;
                    }

                    //지형이라면 비활성 자식을 정리한다
                    if (parts.category == "1")
                    {
                        // For category "1", children left inactive, such as edge pieces AutoTile
                        // hid, are destroyed; the true flag makes GetComponentsInChildren include
                        // inactive ones. activeInHierarchy is also false under an inactive
                        // ancestor, so those descendants are destroyed as well.
                        Transform[] childlen = clone.GetComponentsInChildren<Transform>(true);
                        foreach (var child in childlen)
                        {
                            if (!child.gameObject.activeInHierarchy)
                            {
                                Destroy(child.gameObject);
                            }
                        }
                    }
                }

                // Storage follows the part's category, not the layer it came from. If both layers
                // place a non-"4" part in the same cell, the background one overwrites the
                // playfield entry.
                if (parts.category == "4")
                {
                    bg_map_obj[y, x] = clone;
                }
                else
                {
                    stage_map_obj[y, x] = clone;
                }

                //コインの情報を保存
                if(parts.key == "8")
                {
                    // Coins are numbered from 1 in placement order: rows top to bottom, cells left
                    // to right, playfield before background. The clone or one of its parents must
                    // carry a Coin component.
                    int CoinNo = SingletonMonoBehaviour<GameManager>.Instance.StageCoinList.Count + 1;
                    SingletonMonoBehaviour<GameManager>.Instance.StageCoinList.Add(CoinNo);
                    clone.GetComponentInParent<Coin>().CoinNo = CoinNo;
                }
            }
        }
    }

    /// <summary>
    /// Tells whether stage_map holds exactly the given key at (x, y). Any cell outside 0..xMax-1 by
    /// 0..yMax-1 counts as not equal, so grid edges behave like differing neighbours.
    /// </summary>
    public bool EqualsParts(int x, int y, string Equal)
    {
        if (x < 0 || y < 0 || xMax <= x || yMax <= y)
        {
            return false;
        }

        bool equal = false;
        // An exception during the lookup, such as stage_map not yet being built, is logged with
        // the coordinates and reported as false.
        try
        {
            equal = stage_map[y, x].Equals(Equal);
        }
        catch (System.Exception)
        {
            Debug.Log("Error!!  x:" + x + " y:" + y + " xMax:" + xMax + " yMax:" + yMax);
        }

        return equal;
    }

    /// <summary>
    /// True only for y in 0..yMax - 1 and x in 0..xMax - 9. Example: xMax 30 accepts x 0..21, and a
    /// grid narrower than 9 columns accepts no x.
    /// </summary>
    public bool ExistParts(int x, int y)
    {
        if (y < 0 || y > yMax - 1)
        {
            return false;
        }
        else if (x < 0 || x > xMax - 9)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Shows each of the Left, Right and Bottom children of targetObject when the neighbour on that
    /// side (x - 1, x + 1, or y + 1, the row drawn below) holds a different key, and hides it when
    /// the key matches. Example: a lone "1" keeps all three shown.
    /// </summary>
    private void AutoTileBlockAdjustmentForAandB(int x, int y, GameObject targetObject, string key)
    {
        //Left
        AutoTileBlockAdjustmentForAandBClosure(x, y, -1, 0, "Left", targetObject, key);
        //Right
        AutoTileBlockAdjustmentForAandBClosure(x, y, 1, 0, "Right", targetObject, key);
        //Bottom
        AutoTileBlockAdjustmentForAandBClosure(x, y, 0, 1, "Bottom", targetObject, key);
    }

    /// <summary>
    /// targetObject must have a direct child named objectName. Out-of-grid neighbours count as
    /// different, so edge pieces show at the grid border.
    /// </summary>
    private void AutoTileBlockAdjustmentForAandBClosure(int x, int y, int offsetX, int offsetY, string objectName, GameObject targetObject, string key)
    {
        GameObject autoTileBlockPart = targetObject.transform.Find(objectName).gameObject;
        if (autoTileBlockPart != null)
        {
            bool isEqualsParts = !(EqualsParts(x + offsetX, y + offsetY, key));
            if (isEqualsParts)
            {
                autoTileBlockPart.SetActive(true);
            }
            else
            {
                autoTileBlockPart.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applied to filler clones: Left and Right are always hidden, and Bottom is shown only when
    /// exceptBottom is true.
    /// </summary>
    private void NoEditoBlockAdjustment(GameObject targetObject ,bool exceptBottom)
    {
        NoEditoBlockAdjustmentClosure("Left", false, targetObject);
        NoEditoBlockAdjustmentClosure("Right", false, targetObject);
        if (!exceptBottom)
        {
            NoEditoBlockAdjustmentClosure("Bottom", false, targetObject);
        }
        else
        {
            NoEditoBlockAdjustmentClosure("Bottom", true, targetObject);
        }
    }

    private void NoEditoBlockAdjustmentClosure(string objectName, bool show, GameObject targetObject)
    {
        GameObject autoTileBlockPart = targetObject.transform.Find(objectName).gameObject;
        if (autoTileBlockPart != null)
        {
            autoTileBlockPart.SetActive(show);
        }
    }

    /// <summary>
    /// 이웃 블록부터 설치 파츠 판단하여 프리팹연결을 변경
    /// </summary>
    public GameObject AutoTile(GameObject prefab, string partsKey, int x, int y)
    {
        // With auto-tiling off, every key keeps its own prefab.
        if (!SingletonMonoBehaviour<GameMaster>.Instance.useAutoTile)
        {
            return prefab;
        }

        //A-B-C
        //D-E-F
        //G-H-I

        // A-B 패턴
        if (partsKey.Equals("1"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "1"))
            {
                // y - 1 is the row drawn directly above, so a "1" with another "1" above it gets
                // the B block. Its edge pieces are then set from its own neighbours.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockB;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "10") || EqualsParts(x, y - 1, "11"))
            {
                // Under a "10" or "11", the B block is returned without adjustment. Its edge
                // children keep whatever states the last adjustment of that shared object left.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockB;

                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                // Every other "1" gets the A block, including one in text row 0, whose upper
                // neighbour is out of the grid.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockA;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("10"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "10"))
            {
                // The left neighbour is tested first, so a cell with matching keys on both sides
                // gets E. Example: "10" at x = 3, 4, 5 in one row gives F, E, E.
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "10"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC;
            }
        }

        if (partsKey.Equals("11"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "11"))
            {
                // Mirror of the "10" case: a matching left neighbour gives F_REV, a matching right
                // one gives E_REV, and a lone cell gives C_REV.
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF_REV;
            }
            else if (EqualsParts(x + 1, y, "11"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC_REV;
            }
        }

        // This first "96" test returns AutoTileBlockB unconditionally, so key "96" resolves here
        // in every area.
        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockB;
        }

        // A-B 패턴
        if (partsKey.Equals("134"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "134"))
            {
                // Keys 134, 136 and 137 repeat the 1/10/11 rules with the area-2 blocks. The same
                // pattern follows for 305/307/308 (3), 309/311/312 (4), 313/315/316 (5),
                // 317/319/320 (7), 321/323/324 (9) and 325/327/328 (10).
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2B;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "136") || EqualsParts(x, y - 1, "137"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2B;
                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2A;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("136"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "136"))
            {
                // As with "10": a matching left neighbour wins over a matching right one, so runs
                // end in F on their left end only.
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2E;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "136"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2F;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2C;
            }
        }

        if (partsKey.Equals("137"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "137"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF2_REV;
            }
            else if (EqualsParts(x + 1, y, "137"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE2_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC2_REV;
            }
        }

        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock2B;
        }

        // A-B 패턴
        if (partsKey.Equals("305"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "305"))
            {
                // Area 3: a 305 above gives an adjusted B; a 307 or 308 above gives an unadjusted
                // B.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3B;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "307") || EqualsParts(x, y - 1, "308"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3B;
                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3A;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("307"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "307"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3E;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "307"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3F;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3C;
            }
        }

        if (partsKey.Equals("308"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "308"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF3_REV;
            }
            else if (EqualsParts(x + 1, y, "308"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE3_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC3_REV;
            }
        }

        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock3B;
        }

        // A-B 패턴
        if (partsKey.Equals("309"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "309"))
            {
                // Area 4 follows the same A/B rule, keyed 309, with 311 or 312 above giving an
                // unadjusted B.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4B;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "311") || EqualsParts(x, y - 1, "312"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4B;
                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4A;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("311"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "311"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4E;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "311"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4F;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4C;
            }
        }

        if (partsKey.Equals("312"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "312"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF4_REV;
            }
            else if (EqualsParts(x + 1, y, "312"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE4_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC4_REV;
            }
        }

        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock4B;
        }

        // A-B 패턴
        if (partsKey.Equals("313"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "313"))
            {
                // Area 5 uses the same rule with key 313, and 315 or 316 above giving an
                // unadjusted B.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5B;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "315") || EqualsParts(x, y - 1, "316"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5B;
                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5A;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("315"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "315"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5E;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "315"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5F;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5C;
            }
        }

        if (partsKey.Equals("316"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "316"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF5_REV;
            }
            else if (EqualsParts(x + 1, y, "316"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE5_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC5_REV;
            }
        }

        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock5B;
        }

        // A-B 패턴
        if (partsKey.Equals("317"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "317"))
            {
                // Keys 317, 319 and 320 use the 7 blocks, which GetNoEditAreaPrefab also serves
                // for area 8.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7B;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "319") || EqualsParts(x, y - 1, "320"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7B;
                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7A;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("319"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "319"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7E;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "319"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7F;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7C;
            }
        }

        if (partsKey.Equals("320"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "320"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF7_REV;
            }
            else if (EqualsParts(x + 1, y, "320"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE7_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC7_REV;
            }
        }

        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock7B;
        }

        // A-B 패턴
        if (partsKey.Equals("321"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "321"))
            {
                // Area 9: a 321 above gives an adjusted B; a 323 or 324 above gives an unadjusted
                // B.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9B;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "323") || EqualsParts(x, y - 1, "324"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9B;
                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9A;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("323"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "323"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9E;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "323"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9F;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9C;
            }
        }

        if (partsKey.Equals("324"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "324"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF9_REV;
            }
            else if (EqualsParts(x + 1, y, "324"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE9_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC9_REV;
            }
        }

        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock9B;
        }

        // A-B 패턴
        if (partsKey.Equals("325"))
        {
            //死ぬなブロックなの下がブロックだったらBブロック
            if (EqualsParts(x, y - 1, "325"))
            {
                // Area 10 closes the family list with key 325; its 327 and 328 neighbours give an
                // unadjusted B.
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10B;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
            //死ぬなブロックの下がトゲなら反転Bブロック
            else if (EqualsParts(x, y - 1, "327") || EqualsParts(x, y - 1, "328"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10B;
                return autoTileBlock;
            }
            //↑の条件でなければAブロック
            else
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10A;
                AutoTileBlockAdjustmentForAandB(x, y, autoTileBlock, partsKey);
                return autoTileBlock;
            }
        }

        // C-B-E 패턴
        if (partsKey.Equals("327"))
        {
            //左隣が「トゲ左B」ならEブロック
            if (EqualsParts(x - 1, y, "327"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10E;
            }
            //右隣が「トゲ左B」ならFブロック
            else if (EqualsParts(x + 1, y, "327"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10F;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10C;
            }
        }

        if (partsKey.Equals("328"))
        {
            //「トゲ右」は上下反転基準なので、パターンが「トゲ左」の反対
            if (EqualsParts(x - 1, y, "328"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockF10_REV;
            }
            else if (EqualsParts(x + 1, y, "328"))
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockE10_REV;
            }
            else
            {
                return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlockC10_REV;
            }
        }

        if (partsKey.Equals("96"))
        {
            return SingletonMonoBehaviour<GameManager>.Instance.AutoTileBlock10B;
        }

        //takeyari
        if (partsKey.Equals("6"))
        {
            // A takeyari key whose upper neighbour (y - 1) has the same key becomes the bottom
            // variant, while the topmost cell of a vertical run keeps its own prefab. Example: "6"
            // at y = 4, 5, 6 gives prefab, bottom, bottom.
            if (EqualsParts(x, y - 1, "6"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("337"))
        {
            // Keys 337 to 346 follow the same rule as "6", each with its own bottom variant.
            if (EqualsParts(x, y - 1, "337"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom337;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("338"))
        {
            if (EqualsParts(x, y - 1, "338"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom338;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("339"))
        {
            if (EqualsParts(x, y - 1, "339"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom339;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("340"))
        {
            if (EqualsParts(x, y - 1, "340"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom340;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("341"))
        {
            if (EqualsParts(x, y - 1, "341"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom341;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("342"))
        {
            if (EqualsParts(x, y - 1, "342"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom342;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("343"))
        {
            if (EqualsParts(x, y - 1, "343"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom343;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("344"))
        {
            if (EqualsParts(x, y - 1, "344"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom344;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("345"))
        {
            if (EqualsParts(x, y - 1, "345"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom345;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        if (partsKey.Equals("346"))
        {
            if (EqualsParts(x, y - 1, "346"))
            {
                GameObject autoTileBlock = SingletonMonoBehaviour<GameManager>.Instance.AutoTileTakeyariBottom346;
                return autoTileBlock;
            }
            else
            {
                return prefab;
            }
        }

        // Keys with no rule above keep the prefab passed in.
        return prefab;
    }

    /// <summary>
    /// Shows the background container and places it at (0, 0, 3), the same steps Loading runs one
    /// frame after building.
    /// </summary>
    private void adt()
    {
        bgContainerParent.gameObject.SetActive(true);
        bgContainerParent.transform.position = new Vector3(0, 0, 3);
    }
}
