using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// サーバーAPIをIObservableで呼ぶ (アクセストークンを付けて送り、返ってきたトークンを保存する)
/// </summary>
public static class ObservableApis
{
    public class CoinsNode
    {
        public int PaidCoins;
        public int FreeCoins;

        public CoinsNode(Dictionary<string, object> root)
        {
            PaidCoins = ToInt(root, "dia");
            FreeCoins = ToInt(root, "free_dia");
        }
    }

    public class AddCoinsResult : CoinsNode
    {
        public AddCoinsResult(Dictionary<string, object> root) : base(root) { }
    }

    public class ConsumeCoinsResult : CoinsNode
    {
        public ConsumeCoinsResult(Dictionary<string, object> root) : base(root) { }
    }

    public class RestoreStaminaResult : CoinsNode
    {
        public RestoreStaminaResult(Dictionary<string, object> root) : base(root) { }
    }

    public class ItemNode
    {
        public string PartsKey;
        public int Count;
    }

    public class BuyItemResult
    {
        readonly Dictionary<string, object> root;

        public BuyItemResult(Dictionary<string, object> root)
        {
            this.root = root;
        }

        /// <summary>購入で増えたアイテム (パーツキーと個数)</summary>
        public IEnumerable<ItemNode> AddItem()
        {
            return root.GetList("add_items").Cast<Dictionary<string, object>>().Select(item => new ItemNode
            {
                PartsKey = "" + item["parts_key"],
                Count = ToInt(item, "count")
            });
        }

        public CoinsNode Coins()
        {
            return new CoinsNode(root);
        }
    }

    static int ToInt(Dictionary<string, object> root, string key)
    {
        object value;
        int result;
        return root.TryGetValue(key, out value) && int.TryParse("" + value, out result) ? result : 0;
    }

    /// <summary>
    /// access_tokenを付けてリクエストし、返ってきたJSONのルートを流す。新しいaccess_tokenはcontainerに保存する。
    /// </summary>
    public static IObservable<Dictionary<string, object>> RequestWithAccessToken(string path, Dictionary<string, string> data, IAccessTokenContainer container)
    {
        return Observable.Defer(() =>
        {
            var param = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
            param["access_token"] = "" + container.AccessToken;
            return new ObservableApiRequest(path, param).Select(response =>
            {
                var root = Json.Deserialize(response.text) as Dictionary<string, object>;
                if (root == null)
                {
                    throw new ApiErrorException(path + " : " + response.text);
                }
                if (root.ContainsKey("access_token"))
                {
                    container.AccessToken = "" + root["access_token"];
                }
                return root;
            });
        });
    }

    public static IObservable<AddCoinsResult> AddCoins(IAccessTokenContainer container, int paidCoins, int freeCoins)
    {
        var data = new Dictionary<string, string> { { "dia_count", "" + paidCoins }, { "free_dia_count", "" + freeCoins } };
        return RequestWithAccessToken("/items/dia", data, container).Select(root => new AddCoinsResult(root));
    }

    public static IObservable<ConsumeCoinsResult> ConsumeCoins(IAccessTokenContainer container, int coins, string reason)
    {
        var data = new Dictionary<string, string> { { "dia_count", "" + coins }, { "reason", reason } };
        return RequestWithAccessToken("/items/_decrement_dia", data, container).Select(root => new ConsumeCoinsResult(root));
    }

    public static IObservable<RestoreStaminaResult> RestoreStamina(IAccessTokenContainer container, int coinsToConsume)
    {
        var data = new Dictionary<string, string> { { "dia_count", "" + coinsToConsume } };
        return RequestWithAccessToken("/items/stamina", data, container).Select(root => new RestoreStaminaResult(root));
    }

    public static IObservable<BuyItemResult> BuyItem(IAccessTokenContainer container, int itemId)
    {
        var data = new Dictionary<string, string> { { "item_id", "" + itemId } };
        return RequestWithAccessToken("/items/buy", data, container).Select(root => new BuyItemResult(root));
    }

    public static IObservable<CoinsNode> BuyStageSlot(IAccessTokenContainer container)
    {
        return RequestWithAccessToken("/items/stagebox", null, container).Select(root => new CoinsNode(root));
    }

    public static IObservable<CoinsNode> FetchCoins(IAccessTokenContainer container, string platform)
    {
        var data = new Dictionary<string, string> { { "platform", platform } };
        return RequestWithAccessToken("/items/coin", data, container).Select(root => new CoinsNode(root));
    }

    public static IObservable<Dictionary<string, object>> FetchAllGifts(IAccessTokenContainer container)
    {
        return RequestWithAccessToken("/boxes/all", null, container);
    }

    public static IObservable<Dictionary<string, object>> UpdateAchievement(IAccessTokenContainer container, int achievementType, int num)
    {
        var data = new Dictionary<string, string> { { "achievement_type", "" + achievementType }, { "num", "" + num } };
        return RequestWithAccessToken("/achievements/progress", data, container);
    }

    public static IObservable<Dictionary<string, object>> PickupStage(IAccessTokenContainer container, string gameId)
    {
        var data = new Dictionary<string, string> { { "game_id", gameId } };
        return RequestWithAccessToken("/games/pickup", data, container);
    }
}
