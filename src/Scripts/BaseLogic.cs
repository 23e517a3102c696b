using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーンのロジックの基底クラス
/// </summary>
public class BaseLogic : MonoBehaviour
{
    /// <summary>
    /// ダイアログを表示しているか
    /// </summary>
    public bool DialogShow
    {
        get { return SingletonMonoBehaviour<DialogManager>.Instance != null && DialogManager.IsDialogShown(); }
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// シーンの切り替え（time が 0 ならフェードなし）
    /// </summary>
    public void myLoadLevel(string scene, float time = 0.3f, Utilities.Jallerio.VoidDelegate offset = null, InterstitialAdConfig interstitialConfig = null)
    {
        SingletonMonoBehaviour<GameMaster>.Instance.fromSceneName = Application.loadedLevelName;

        SoundManager.StopLoopSE();
        if (time == 0)
        {
            if (offset != null)
            {
                offset();
            }
            Application.LoadLevel(scene);
        }
        else
        {
            FadeManager.LoadLevel(scene, time, offset, interstitialConfig);
        }
    }

    /// <summary>
    /// ログインして completion を呼ぶ
    /// </summary>
    public void DoLogin(Utilities.Nintsuku.VoidDelegate completion)
    {
        GameMaster.Login(this, completion);
    }

    /// <summary>
    /// アイテムマスター（/files/product.json: アイテムID -> アイテム情報）を読み込み、パーツマスターを作り直す
    /// </summary>
    public void GetItemMaster(Utilities.Nintsuku.VoidDelegate completion)
    {
        ApiManager.Request(this, "/files/product.json", null, response =>
        {
            var items = Json.Deserialize(response.text) as Dictionary<string, object>;
            if (items != null)
            {
                GameMaster.Instance.ItemList = items;
                if (SingletonMonoBehaviour<PartsManager>.Instance != null)
                {
                    PartsManager.ReleaseMaster();
                    PartsManager.LoadMaster();
                }
            }
            if (completion != null)
            {
                completion();
            }
        });
    }

    /// <summary>
    /// シェアから開いたワールドがあれば検索画面へ
    /// </summary>
    public void CheckSearchString()
    {
        if (!GameMaster.IsRegistedUser() || GameMaster.IsProvisional)
        {
            return;
        }
        if (Utilities.Nintsuku.Common.GetSearchString().Length > 0 && Application.loadedLevelName != "Select")
        {
            myLoadLevel("Select");
        }
    }

    /// <summary>
    /// アプリの一時停止（pause）と再開
    /// </summary>
    public void PauseGame(bool pause)
    {
        if (pause)
        {
            if (GameMaster.IsRegistedUser())
            {
                GameMaster.SetSaveData();
            }
            PlayerPrefs.Save();
        }
        else
        {
            CheckSearchString();
        }
    }

    /// <summary>
    /// 引き継ぎ後、サーバーの所持パーツで手元のパーツボックスを戻す
    /// </summary>
    public void RestoreItemBox(Utilities.Jallerio.VoidDelegate completion)
    {
        PartsManager.AddMyParts(PartsManager.GetMyPartsList(), 1, "restore", response =>
        {
            var json = Json.Deserialize(response.text) as IDictionary;
            var items = json != null && json.Contains("user_items") ? json["user_items"] as IList : null;
            if (items != null)
            {
                var myParts = new List<MyParts>();
                foreach (IDictionary item in items)
                {
                    var partsKey = string.Empty + (item.Contains("partsKey") ? item["partsKey"] : item["parts_key"]);
                    var parts = MyParts.Instance(partsKey);
                    parts.count = int.Parse(string.Empty + item["count"]);
                    parts.isNew = false;
                    myParts.Add(parts);
                }
                GameMaster.MyPartsDatas = myParts;
                GameMaster.SetSaveData();
            }
            if (completion != null)
            {
                completion();
            }
        });
    }

    /// <summary>
    /// index がリストの中ならその index、外なら -1
    /// </summary>
    public int ExistListKeyStage(List<StageData> list, int index)
    {
        if (list != null && index >= 0 && index < list.Count)
        {
            return index;
        }
        return -1;
    }
}
