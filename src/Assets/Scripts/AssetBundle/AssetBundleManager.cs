/*
 * Keeps loaded asset bundles in a dictionary keyed by master id so each is fetched once, loading
 * them through Unity's version-keyed cache and unloading backgrounds on certain scene changes.
 * Master entries come from the /asset_bundles/check API and are parsed from JSON dictionaries into
 * ABMasterData. MasterLoading chains that fetch with Download, which shows a progress dialog for
 * one second and then runs the completion callback. Load hands back a bundle already held at once,
 * or starts a coroutine that downloads, stores and then returns it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using WWWKit;
using Utilities.Jallerio;
using UnityEngine.UI;
using Jallerio.Remake.UI.Dialog;
using Clair;

public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
{
    /// <summary>
    /// One master row describing a bundle: its id, file name, category and the version that decides
    /// whether the cache is reused.
    /// </summary>
    public class ABMasterData
    {
        public enum Type
        {
            Empty,
            Sound,
            Object,
            Image,
        }
		
        public enum SubType
        {
            Empty,
            Sound_BGM,
            Sound_SE,
            Sound_VOICE,
            Sound_LoopSE,
            Object_Background,
            Object_TextAsset,
        }

        public int id;
        public string name;
        public Type type;
        public SubType subType;
        public int version;

        public ABMasterData()
        {

        }

        /// <summary>
        /// Every field is read as a string: missing or empty id and version become 0, a missing
        /// name becomes empty, and unknown types become Empty. Values sent as JSON numbers fail the
        /// as string cast and also become 0, while non-numeric text makes int.Parse throw.
        /// </summary>
        public ABMasterData(System.Collections.IDictionary dicData)
        {
            // idのパース
            var idStr = dicData["id"] as string;
            id = string.IsNullOrEmpty(idStr) ? 0 : int.Parse(idStr);

            // nameのパース
            var nameStr = dicData["name"] as string;
            name = string.IsNullOrEmpty(nameStr) ? string.Empty : nameStr;

            // typeのパース
            var typeStr = dicData["type"] as string;
            type = TypeParse(typeStr);

            // subtypeのパース
            var subTypeStr = dicData["sub_type"] as string;
            subType = SubTypeParse(type, subTypeStr);

            // versionのパース
            var versionStr = dicData["version"] as string;
            version = string.IsNullOrEmpty(versionStr) ? 0 : int.Parse(versionStr);
        }

        /// <summary>
        /// Matches exact, case-sensitive names; anything else, including null, yields Empty.
        /// </summary>
        private Type TypeParse(string typeString)
        {
            if (!string.IsNullOrEmpty(typeString))
            {
                switch (typeString)
                {
                    case "Sound":
                        {
                            return Type.Sound;
                        }
                    case "Image":
                        {
                            return Type.Image;
                        }
                    case "Object":
                        {
                            return Type.Object;
                        }
                }
            }

            return Type.Empty;
        }

        /// <summary>
        /// Sub-types are only recognised under their own main type: "BGM" under Object, or any
        /// sub-type under Image or Empty, returns Empty.
        /// </summary>
        private SubType SubTypeParse(Type mainType, string subTypeString)
        {
            if (!string.IsNullOrEmpty(subTypeString))
            {
                switch (mainType)
                {
                    case Type.Sound:
                        {
                            switch (subTypeString)
                            {
                                case "BGM":
                                    {
                                        return SubType.Sound_BGM;
                                    }
                                case "SE":
                                    {
                                        return SubType.Sound_SE;
                                    }
                                case "VOICE":
                                    {
                                        return SubType.Sound_VOICE;
                                    }
                                case "LoopSE":
                                    {
                                        return SubType.Sound_LoopSE;
                                    }
                            }
                        }
                        break;
                    case Type.Object:
                        {
                            switch (subTypeString)
                            {
                                case "Background":
                                    {
                                        return SubType.Object_Background;
                                    }
                                case "TextAsset":
                                    {
                                        return SubType.Object_TextAsset;
                                    }
                            }
                        }
                        break;
                }
            }

            return SubType.Empty;
        }

        /// <summary>
        /// Download URL is a fixed host folder plus the asset name, so name "stage01" ends in
        /// stage01.android.unity3d.
        /// </summary>
        public string GetURL()
        {
            var url = "http://203.0.113.10/asset5/";
            url += GetAssetName();
            return url;
        }

        private string GetAssetName()
        {
            var url = name;
            url += ".android";
            url += ".unity3d";
            return url;
        }
		
        /// <summary>
        /// The id as text is the dictionary key, so rows sharing an id share one loaded bundle.
        /// </summary>
        public string GetKey()
        {
			return id.ToString();
        }
    }

    /// <summary>
    /// Pairs one loaded bundle with its key.
    /// </summary>
    private class AssetBundleRef
    {
        public AssetBundle assetBundle;
        public string key = string.Empty;

        public AssetBundleRef()
        {

        }

        public AssetBundleRef(string key)
        {
            this.key = key;
        }
    }

    /// <summary>
    /// Loaded bundles by master id; an entry exists only while its bundle is loaded.
    /// </summary>
    private Dictionary<string, AssetBundleRef> dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
    public delegate void AssetBundleDelegate(AssetBundle assetBundle);
    private delegate void MasterDatasDelegate(List<ABMasterData> value);

    /// <summary>
    /// Progress text format taking the current and total counts.
    /// </summary>
    private const string DownloadProgressString = "({0} / {1}";
    private const int DownloadNumberpaddingCount = 4;

    // マスターのダウンロード
    private static void MasterDownload(MasterDatasDelegate MasterDownloadDelegate = null, VoidDelegate ErrorDelegate = null)
    {
        // Requests the master list for this platform and builds one ABMasterData per asset_bundles
        // entry. A failed request, or any exception while parsing, goes to ErrorDelegate; since
        // MasterDownloadDelegate runs inside the try, an exception it throws lands there too.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("platform", Common.GetPlatform());

        ApiManager.Request(SingletonMonoBehaviour<AssetBundleManager>.instance,
            "/asset_bundles/check",
            param,
            (response) =>
            {
                try
                {
                    IDictionary jsonDic = MiniJSON.Json.Deserialize(response.text) as IDictionary;
                    IList asset_bundlesList = jsonDic["asset_bundles"] as IList;
                    List<ABMasterData> masterList = new List<ABMasterData>();
                    foreach (IDictionary data in asset_bundlesList)
                    {
                        ABMasterData m = new ABMasterData(data);
                        masterList.Add(m);
                    }
                    
                    if (MasterDownloadDelegate != null)
                    {
                        MasterDownloadDelegate(masterList);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    if (ErrorDelegate != null)
                        ErrorDelegate();
                }
            },
            (value) =>
            {
                Debug.LogError(value);
                if (ErrorDelegate != null)
                    ErrorDelegate();
            });
    }

    // アセットバンドルのダウンロード準備
    public static void MasterLoading(VoidDelegate LoadCompletion = null)
    {
        // No error callback is passed on, so if the master fetch fails LoadCompletion is not
        // called.
        MasterDownload((value) =>
        {
            Download(value ,() =>
            {
                if (LoadCompletion != null)
                    LoadCompletion();
            });
        });
    }

    // アセットバンドルのダウンロード
    public static void Download(List<ABMasterData> masterDatas, VoidDelegate Completion = null) 
    {
        // Runs on the singleton, so the manager must already exist in the scene.
        instance.StartCoroutine(instance._Download(masterDatas,Completion));
    }

    /// <summary>
    /// Shows the downloader dialog at an empty progress state, waits one second, closes it and then
    /// calls Completion.
    /// </summary>
    private IEnumerator _Download(List<ABMasterData> masterDatas, VoidDelegate Completion = null)
    {
        //ダイアログを表示
        var dialog = DialogManager.CreateNormalDialog(Jallerio.Remake.DialogType.ResourceDownloaderDialog, false) as ResourceDownloaderDialog;
        dialog.ProgressBar.numberOfSteps = 1;
        dialog.ProgressBar.value = 0;
        dialog.ProgressMessage.text = string.Format(DownloadProgressString, "0000", "0000");
        dialog.Show();

        yield return new WaitForSeconds(1f);
        dialog.Close();
        if (Completion != null)
        {
            Completion();
        }
    }

    private IEnumerator _DownloadAssetBundle(ABMasterData data,FloatDelegate Progress = null, VoidDelegate Completion = null)
    {
        Completion();
        yield break;
    }

    /// <summary>
    /// Does nothing when the bundle is not loaded. Unload(true) also destroys objects already taken
    /// from the bundle, and removing the entry makes a later Load download it again.
    /// </summary>
    public static void Unload(ABMasterData master,bool isAllUnload = true)
    {
        AssetBundleRef abRef;

        if (instance.dictAssetBundleRefs.TryGetValue(master.GetKey(), out abRef))
        {
            UnityEngine.Debug.Log("Unload AssetBundle : " + master.name);

            abRef.assetBundle.Unload(true);
            abRef.assetBundle = null;
            instance.dictAssetBundleRefs.Remove(master.GetKey());
        }
    }

    /// <summary>
    /// ステージに使用されている背景をアンロードする
    /// </summary>
    public static void UnloadStageObject()
    {
		// Unloads each Object bundle of sub-type Background in the master list from
		// GameMaster.LoadingAssetBundleMaster.
		var unloadData = GameMaster.LoadingAssetBundleMaster().FindAll((obj) => obj.type == ABMasterData.Type.Object && obj.subType == ABMasterData.SubType.Object_Background);
        foreach (var item in unloadData)
        {
            Unload(item);
        }

    }

    /// <summary>
    /// シーン遷移時に行われるバンドルのアンロードをここに記述する
    /// </summary>
    public static void UnloadStageAssetBundles(string nextSceneName)
    {
        UnityEngine.Debug.Log("from => " + Application.loadedLevelName + "\nnext => " + nextSceneName);
        // Backgrounds stay loaded for Level to Level, Level to StageEdit and StageEdit to Level;
        // any other move out of these two scenes, including StageEdit to StageEdit, unloads them,
        // and other scenes unload nothing.
        switch (Application.loadedLevelName)
        {
            case "Level":
                {
                    if (nextSceneName == "Level")
                    {
                        //なにもしない
                    }
                    else if (nextSceneName == "StageEdit")
                    {
                        //Editから遷移→背景は表示中、メッシュはLevel用なのでアンロードしない
                    }
                    else
                    {
                        UnloadStageObject();
                    }
                }
                break;
            case "StageEdit":
                {
                    if (nextSceneName != "Level")
                    {
                        UnloadStageObject();
                    }
                }
                break;
            default:
                {

                }
                break;
        }
    }




    /// <summary>
    /// A loaded bundle reaches the callback at once; otherwise the callback runs later from _Load,
    /// and not at all if the download fails.
    /// </summary>
    public static void Load(ABMasterData master, AssetBundleDelegate LoadingAsset = null)
    {
        AssetBundleRef abRef;
        if (instance.dictAssetBundleRefs.TryGetValue(master.GetKey(),out abRef))
        {
            if (LoadingAsset != null)
                LoadingAsset(abRef.assetBundle);
        }
        else
        {
            instance.StartCoroutine(instance._Load(master,LoadingAsset));
        }
    }

    private IEnumerator _Load(ABMasterData master, AssetBundleDelegate LoadingAsset = null)
    {
        if (dictAssetBundleRefs.ContainsKey(master.GetKey()))
        {
            if (LoadingAsset != null)
            {
                AssetBundleRef abRef = SingletonMonoBehaviour<AssetBundleManager>.instance.dictAssetBundleRefs[master.GetKey()];
                LoadingAsset(abRef.assetBundle);
            }
			yield return null;
        }
        else
        {
            // LoadFromCacheOrDownload reuses the cached copy when its version equals
            // master.version; the using block disposes the WWW after its bundle has been taken.
            using (WWW www = WWW.LoadFromCacheOrDownload (master.GetURL (), master.version)) 
			{
				yield return www;

                if (www.error == null)
                {
                    AssetBundleRef abRef;
                    // Two coroutines started for one id before either finished both download; the
                    // later one keeps the bundle already stored and passes that to its callback,
                    // so each key holds one entry.
                    if (!dictAssetBundleRefs.TryGetValue(master.GetKey(), out abRef))
                    {
                        abRef = new AssetBundleRef(master.GetKey());
                        abRef.assetBundle = www.assetBundle;
                        dictAssetBundleRefs.Add(master.GetKey(), abRef);
                    }

                    if (LoadingAsset != null)
                    {
                        LoadingAsset(abRef.assetBundle);
                    }
                }
                else
                {
                    // On error nothing is stored and LoadingAsset is not called.
                    Debug.LogError(www.error);
                }
            }
        }
    }
}
