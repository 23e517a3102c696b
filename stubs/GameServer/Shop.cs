// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds the gacha and the present box paths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The one gacha: a draw costs this many coins (eleven draws cost ten times as much).</summary>
        public const int GachaCost = 300;
        const string GachaId = "1";

        static int GachaPrice(int count) { return count >= 11 ? GachaCost * 10 : GachaCost * count; }

        // The gachas on offer: id, cost of one draw, banner.
        Answer Gachas(Account account, Request request)
        {
            var root = WithToken(account);
            root["result"] = new List<object> { new Dictionary<string, object> { { "gacha_id", GachaId }, { "cost", S(GachaCost) }, { "banner", "gacha_" + GachaId } } };
            return Answer.Json(root);
        }

        // Whether the account can pay for count draws: an error when the gacha is unknown or the coins are short.
        Answer CanExecGacha(Account account, Request request)
        {
            if (request["gacha_id"] != GachaId) return Answer.Error(400, "/gachas/can_exec: no gacha " + request["gacha_id"]);
            if (account.Coins < GachaPrice(Int(request.Fields, "count"))) return Answer.Error(400, "/gachas/can_exec: not enough coins");
            return Answer.Json(WithToken(account));
        }

        static readonly Random Draws = new Random();

        // Sealed: count draws among the item master's gacha parts, paid in coins; each drawn part goes to the present box.
        Answer Lottery(Account account, Dictionary<string, string> fields)
        {
            var count = Math.Max(1, Int(fields, "count"));
            string gachaId;
            fields.TryGetValue("gacha_id", out gachaId);
            var pool = Store.ItemMaster.Keys.Where(id => Store.ItemField(id, "is_gacha") == "1").OrderBy(id => id, StringComparer.Ordinal).ToList();
            if (gachaId != GachaId || pool.Count == 0) return Answer.Error(400, "/gachas/lottery: no gacha " + gachaId);
            if (!account.Spend(GachaPrice(count))) return Answer.Error(400, "/gachas/lottery: not enough coins");
            var drawn = new List<object>();
            for (int i = 0; i < count; i++)
            {
                var itemId = pool[Draws.Next(pool.Count)];
                Store.Give(account, itemId, 1, "GachaPresent");
                drawn.Add(new Dictionary<string, object> { { "id", itemId } });
            }
            var root = WithToken(account);
            root["gacha_result"] = drawn;
            return Answer.Json(root);
        }

        // The presents of present_ids (comma separated) are received: coins (coin and gem items) and parts to the account.
        Answer TakePresents(Account account, Request request)
        {
            var ids = (request["present_ids"] ?? "").Split(',').Select(id => id.Trim()).ToList();
            foreach (var present in account.Presents.Where(p => ids.Contains(S(p.Id))).ToList())
            {
                var category = Store.ItemField(present.ItemId, "category_id");
                var partsKey = Store.ItemField(present.ItemId, "parts_key");
                if (category == "8" || category == "9") account.FreeCoins += present.Num;
                else if (partsKey.Length > 0)
                {
                    account.Items.TryGetValue(partsKey, out var had);
                    account.Items[partsKey] = had + present.Num;
                }
                account.Presents.Remove(present);
                account.Received.Add(present);
            }
            return Answer.Json(WithToken(account));
        }

        // The presents received, newest first.
        Answer PresentHistory(Account account, Request request)
        {
            var root = WithToken(account);
            root["presents"] = account.Received.OrderByDescending(p => p.Created).Select(p => (object)new Dictionary<string, object>
            {
                { "present_id", S(p.Id) }, { "item_id", p.ItemId }, { "num", S(p.Num) }, { "created", Time(p.Created) }, { "message", p.Message }, { "name", p.Name },
            }).ToList();
            return Answer.Json(root);
        }
    }
}
