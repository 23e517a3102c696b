using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Utilities.Nintsuku
{
    /// <summary>
    /// 共通処理（Utilities.Jallerio.Common からも同じものを参照する）
    /// </summary>
    public class Common
    {
        protected Common()
        {
        }

        #region 接続先

        /// <summary>
        /// 接続先の環境変数（"ホスト:ポート"）
        /// </summary>
        public const string HostaddressEnvironmentName = "GAME_HOST";

        /// <summary>
        /// 接続方式の環境変数（"http://" など）
        /// </summary>
        public const string HttpProtocolEnvironmentName = "GAME_HTTP_PROTOCOL";

        /// <summary>
        /// Basic 認証キーの環境変数
        /// </summary>
        public const string AuthKeyEnvironmentName = "GAME_AUTH_KEY";

        /// <summary>
        /// 接続先サーバーの公開鍵の環境変数（PEM）
        /// </summary>
        public const string ServerPublicKeyEnvironmentName = "GAME_SERVER_PUBLIC_KEY";

        private static string hostaddress;
        private static string serverPublicKey;
        private static string httpProtocol;
        private static string authKey;

        /// <summary>
        /// 接続先（"ホスト:ポート"）。起動側が設定する。未設定なら環境変数 GAME_HOST
        /// </summary>
        public static string Hostaddress
        {
            get { return Setting(hostaddress, HostaddressEnvironmentName) ?? string.Empty; }
            set { hostaddress = value; }
        }

        /// <summary>
        /// 接続先サーバーの公開鍵（PEM）。起動側が設定する。未設定なら環境変数 GAME_SERVER_PUBLIC_KEY、それも無ければ null（ゲームが持つ鍵を使う）
        /// </summary>
        public static string ServerPublicKey
        {
            get { return Setting(serverPublicKey, ServerPublicKeyEnvironmentName); }
            set { serverPublicKey = value; }
        }

        /// <summary>
        /// 接続方式。未設定なら環境変数 GAME_HTTP_PROTOCOL、それも無ければ "http://"
        /// </summary>
        public static string HttpProtocol
        {
            get { return Setting(httpProtocol, HttpProtocolEnvironmentName) ?? "http://"; }
            set { httpProtocol = value; }
        }

        /// <summary>
        /// Basic 認証キー。未設定なら環境変数 GAME_AUTH_KEY、それも無ければ "nintsuku:nintsuku"
        /// </summary>
        public static string AuthKey
        {
            get { return Setting(authKey, AuthKeyEnvironmentName) ?? Convert.ToBase64String(Encoding.UTF8.GetBytes("nintsuku:nintsuku")); }
            set { authKey = value; }
        }

        /// <summary>
        /// 起動側が設定した値、無ければ環境変数の値、どちらも空なら null
        /// </summary>
        private static string Setting(string value, string environmentName)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            var env = Environment.GetEnvironmentVariable(environmentName);
            return string.IsNullOrEmpty(env) ? null : env;
        }

        public static string GetHostaddress()
        {
            return Hostaddress;
        }

        public static string GetHttpProtocol()
        {
            return HttpProtocol;
        }

        public static string GetAuthKey()
        {
            return AuthKey;
        }

        /// <summary>
        /// サービス状況の確認先（stamp はキャッシュよけ）
        /// </summary>
        public static string GetServiceCheckURL(string stamp)
        {
            return GetHttpProtocol() + GetHostaddress() + "/services/check?" + stamp;
        }

        public static string GetPlatform()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
        }

        #endregion

        #region 端末に保存するフラグ

        public static void SetInit(int value)
        {
            PlayerPrefs.SetInt("Init", value);
            PlayerPrefs.Save();
        }

        public static void SetMigrate(int value)
        {
            PlayerPrefs.SetInt("Migrate", value);
            PlayerPrefs.Save();
        }

        public static int GetMigrate()
        {
            return PlayerPrefs.GetInt("Migrate", 0);
        }

        /// <summary>
        /// お知らせの未読フラグ（1 = 未読）
        /// </summary>
        public static int GetNewsFlag(string newsId)
        {
            return PlayerPrefs.GetInt("News_" + newsId, 1);
        }

        public static void SetNewsFlag(string newsId, int value)
        {
            PlayerPrefs.SetInt("News_" + newsId, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// シェアから開いたワールドID
        /// </summary>
        public static string GetSearchString()
        {
            return PlayerPrefs.GetString("SearchString", string.Empty);
        }

        public static void DeleteSearchString()
        {
            PlayerPrefs.DeleteKey("SearchString");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// シェアしたユーザーのID
        /// </summary>
        public static string GetShareUserID()
        {
            return PlayerPrefs.GetString("ShareUserID", string.Empty);
        }

        #endregion

        #region 日時

        public static long GetUnixTime(DateTime dateTime)
        {
            return new DateTimeOffset(dateTime).ToUnixTimeSeconds();
        }

        /// <summary>
        /// from - to の秒数（"hh:mm:ss.ff" の時間か日時）
        /// </summary>
        public static double TimeSpan(string from, string to)
        {
            System.TimeSpan spanFrom;
            System.TimeSpan spanTo;
            if (System.TimeSpan.TryParse(from.Replace(" ", string.Empty), CultureInfo.InvariantCulture, out spanFrom) &&
                System.TimeSpan.TryParse(to.Replace(" ", string.Empty), CultureInfo.InvariantCulture, out spanTo))
            {
                return (spanFrom - spanTo).TotalSeconds;
            }
            return (DateTime.Parse(from) - DateTime.Parse(to)).TotalSeconds;
        }

        /// <summary>
        /// 残り秒数を "hh:mm:ss" に
        /// </summary>
        public static string StringForSeconds(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            return (seconds / 3600).ToString("00") + ":" + (seconds % 3600 / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        /// <summary>
        /// 残り秒数を日数に
        /// </summary>
        public static string StringForDays(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            return (seconds / 86400).ToString("D") + Localization.Get("Common_Day");
        }

        public static CultureInfo GetCultureInfo()
        {
            switch (LanguageConfig.CurrentLanguage)
            {
                case LanguageConfig.Japanese:
                    return new CultureInfo("ja-JP");
                case LanguageConfig.Korean:
                    return new CultureInfo("ko-KR");
                case LanguageConfig.Spanish:
                    return new CultureInfo("es-ES");
                case LanguageConfig.Portuguese:
                    return new CultureInfo("pt-BR");
                default:
                    return new CultureInfo("en-US");
            }
        }

        #endregion

        #region 表示

        /// <summary>
        /// クリア率（%）
        /// </summary>
        public static float GetClearPer(int clearCount, int playCount)
        {
            if (playCount <= 0)
            {
                return 0f;
            }
            return clearCount * 100f / playCount;
        }

        public static string GetClearPerString(int playCount, float clearPer)
        {
            if (playCount <= 0)
            {
                return "-";
            }
            return clearPer.ToString("0.0") + "%";
        }

        /// <summary>
        /// エリアのサムネイル画像名
        /// </summary>
        public static string GetThumbnailAreaName(int areaTypeNo)
        {
            return "area_thumb_" + (areaTypeNo <= 0 ? 1 : areaTypeNo).ToString("D");
        }

        /// <summary>
        /// 生成したオブジェクト名からパーツキーを取り出す
        /// </summary>
        public static string GetGameObjectName(string name)
        {
            return name.Replace("(Clone)", string.Empty).Trim();
        }

        /// <summary>
        /// 宝玉の価格（1 個 120 円で計算）
        /// </summary>
        public static int GetProductPrice(int gem)
        {
            return gem * 120;
        }

        /// <summary>
        /// ユーザー名の確認。問題なければ空文字、あればエラー文
        /// </summary>
        public static string NameValidation(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Trim().Length == 0 || !GameMaster.CheckNGWorld(name))
            {
                return Localization.Get("input_error");
            }
            return string.Empty;
        }

        public static void ShowErrorDialog(string key)
        {
            DefaultDialog.ShowDialog(Localization.Get(key));
        }

        /// <summary>
        /// ゲームをシェアする（"1" なら選んでいるワールド）。文面をクリップボードに置く
        /// </summary>
        public static void ShareGame(string type = null)
        {
            var url = GetHttpProtocol() + GetHostaddress() + "/share";
            var text = Localization.Get("Share_Text_Sare");
            var world = WorldManager.GetWorldData();
            if (type == "1" && world != null)
            {
                text = world.name + " " + text;
                url += "?world_id=" + world.id + "&user_id=" + world.user_id;
            }
            ClipboardHelper.clipBoard = text + " " + url;
            Debug.Log("Share : " + text + " " + url);
        }

        #endregion

        #region アイテムマスター（GameMaster.ItemList: アイテムID -> アイテム情報）

        private static Dictionary<string, object> GetItemInfo(string itemId)
        {
            var list = GameMaster.Instance.ItemList;
            if (list == null || itemId == null || !list.ContainsKey(itemId))
            {
                return null;
            }
            return list[itemId] as Dictionary<string, object>;
        }

        private static string GetItemValue(string itemId, string key)
        {
            var info = GetItemInfo(itemId);
            if (info == null || !info.ContainsKey(key) || info[key] == null)
            {
                return string.Empty;
            }
            return info[key].ToString();
        }

        public static string GetItemCategoryID(string itemId)
        {
            return GetItemValue(itemId, "category_id");
        }

        public static string GetItemPartsKeyByItemID(string itemId)
        {
            return GetItemValue(itemId, "parts_key");
        }

        public static string GetItemNameByItemID(string itemId)
        {
            return GetItemValue(itemId, "name");
        }

        #endregion
    }
}
