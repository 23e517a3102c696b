// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds the answers to the client's paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;

namespace GameServer
{
    public sealed partial class Server
    {
        // The client parses numbers from strings: every number goes out as a string (except where the client casts to long).
        static string S(long value) { return value.ToString(CultureInfo.InvariantCulture); }

        static string Time(DateTime time) { return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        static int Int(Dictionary<string, string> fields, string name)
        {
            string text;
            int value;
            return fields != null && fields.TryGetValue(name, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        Answer Route(Request request)
        {
            lock (Store)
            {
                switch (request.Path)
                {
                    case "/services/check": return ServiceCheck(request);
                    case "/asset_bundles/check": return Answer.Json(new Dictionary<string, object> { { "asset_bundles", new List<object>() } });
                    case "/banners/all": return Banners();
                    case "/users/register": return Register(request);
                    case "/users/login": return Login(ReadSealed(request));
                    case "/users/update": return Readable(request, UpdateUser);
                    case "/users/passcode": return Passcode(request);
                    case "/users/change": return TakeOver(request);
                    case "/items/dia": return Sealed(request, AddCoins);
                    case "/items/_decrement_dia": return Sealed(request, SpendCoins);
                    case "/items/stamina": return Sealed(request, RestoreStamina);
                    case "/items/buy": return Sealed(request, Buy);
                    case "/items/stagebox": return Sealed(request, BuyStageSlot);
                    case "/items/coin": return Sealed(request, (account, fields) => Coins(account));
                    case "/achievements/progress": return Sealed(request, Progress);
                    case "/achievements/get": return Readable(request, Achievements);
                    case "/boxes/all": return Readable(request, Presents);
                    case "/games/pickup": return Readable(request, Pickup);
                    case "/games/upload": return Readable(request, Upload);
                    case "/games/public_game": return Readable(request, PublicGames);
                    case "/games/search": return Readable(request, Search);
                    case "/games/stop": return Readable(request, Stop);
                    case "/games/detail": return Readable(request, Detail);
                    case "/games/play": return Readable(request, Play);
                    case "/games/ranking": return Readable(request, Ranking);
                    case "/logs/trial": return Readable(request, Trials);
                    case "/games/recommend": return Readable(request, Recommend);
                    case "/games/random": return Readable(request, RandomWorlds);
                    case "/games/likes_worlds": return Readable(request, LikedWorlds);
                    case "/games/history": return Readable(request, History);
                    case "/games/follow": return Readable(request, (account, r) => FollowWorlds(account, r, false));
                    case "/games/follower": return Readable(request, (account, r) => FollowWorlds(account, r, true));
                    case "/games/clear": return Readable(request, Clear);
                    case "/games/like": return Readable(request, Like);
                    case "/games/bad": return Readable(request, Bad);
                    case "/user_items/add": return Readable(request, AddUserItems);
                    case "/gachas/get": return Readable(request, Gachas);
                    case "/gachas/can_exec": return Readable(request, CanExecGacha);
                    case "/gachas/lottery": return Sealed(request, Lottery);
                    case "/boxes/get": return Readable(request, TakePresents);
                    case "/boxes/history": return Readable(request, PresentHistory);
                    case "/users/search": return Readable(request, SearchUser);
                    case "/users/follow_list": return Readable(request, (account, r) => FollowList(account, r, false));
                    case "/users/follower_list": return Readable(request, (account, r) => FollowList(account, r, true));
                    case "/users/follow": return Readable(request, Follow);
                    case "/users/weekly_likes_ranking": return Readable(request, WeeklyLikesRanking);
                    case "/rankings/follow": return Readable(request, (account, r) => CreatorRanking(account, r, false));
                    case "/rankings/play": return Readable(request, (account, r) => CreatorRanking(account, r, true));
                    case "/achievements/get_item": return Readable(request, ClaimAchievement);
                    default: return Answer.Error(404, "unknown path " + request.Path);
                }
            }
        }

        /// <summary>
        /// A sealed request: its parameters, decrypted with the server's private key, name the account by access_token.
        /// An unknown token: an HTTP error.
        /// </summary>
        Answer Sealed(Request request, Func<Account, Dictionary<string, string>, Answer> handle)
        {
            var fields = ReadSealed(request);
            string token;
            fields.TryGetValue("access_token", out token);
            var account = Store.ByToken(token);
            if (account == null) return Answer.Error(401, request.Path + ": unknown access token");
            return handle(account, fields);
        }

        // "datas": the JSON of the client's parameters, RSA-encrypted (PKCS#1 v1.5) with this server's public key.
        Dictionary<string, string> ReadSealed(Request request)
        {
            if (!request.Sealed) return request.Fields;
            var sealedBytes = Convert.FromBase64String(request["datas"]);
            var engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(false, keys.Private);
            var json = System.Text.Encoding.UTF8.GetString(engine.ProcessBlock(sealedBytes, 0, sealedBytes.Length));
            var read = MiniJSON.Json.Deserialize(json) as Dictionary<string, object> ?? new Dictionary<string, object>();
            return read.ToDictionary(p => p.Key, p => p.Value == null ? null : Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>A readable request names its account by access_token; that account becomes the current one.</summary>
        Answer Readable(Request request, Func<Account, Request, Answer> handle)
        {
            var account = Store.ByToken(request["access_token"]);
            if (account == null) return Answer.Error(401, request.Path + ": unknown access token");
            return handle(account, request);
        }

        Dictionary<string, object> WithToken(Account account)
        {
            return new Dictionary<string, object> { { "access_token", Store.IssueToken(account) } };
        }

        // The service-check file, as it stands now.
        Answer ServiceCheck(Request request)
        {
            var file = ServiceCheckFile ?? System.IO.Path.Combine(FilesFolder, "service-check.json");
            return new Answer(200, "application/json", System.IO.File.ReadAllBytes(file));
        }

        Answer Banners()
        {
            var banners = Store.Banners.Select(id => (object)new Dictionary<string, object> { { "event_id", id } }).ToList();
            return Answer.Json(new Dictionary<string, object> { { "banners", banners } });
        }

        // Sealed, but concerns no account yet: creates one (fresh id, device id, token) for the secret key it sends.
        Answer Register(Request request)
        {
            var fields = ReadSealed(request);
            var account = Store.Create();
            string nickname;
            if (fields.TryGetValue("nickname", out nickname)) account.Nickname = nickname;
            if (Int(fields, "character_id") > 0) account.CharacterId = Int(fields, "character_id");
            fields.TryGetValue("secret_key", out account.SecretKey);
            var root = WithToken(account);
            root["device_id"] = account.DeviceId;
            root["user_id"] = S(account.Id);
            return Answer.Json(root);
        }

        // Sealed: the account of device_id, when secret_key is its own.
        Answer Login(Dictionary<string, string> fields)
        {
            string deviceId, secretKey;
            fields.TryGetValue("device_id", out deviceId);
            fields.TryGetValue("secret_key", out secretKey);
            var account = Store.ByDeviceId(deviceId);
            if (account == null || account.SecretKey != secretKey) return Answer.Error(401, "/users/login: unknown device or secret key");
            var now = DateTime.Now;
            account.RecoverStamina(now);
            var today = now.Date;
            if (account.LastLoginDay != today)
            {
                account.LoginSerialDays = account.LastLoginDay == today.AddDays(-1) ? account.LoginSerialDays + 1 : 1;
                account.LastLoginDay = today;
                var day = (account.LoginSerialDays - 1) % Store.LoginBonusItems.Count;
                GiveItem(account, Store.LoginBonusItems[day], "LoginBonus" + (day + 1));
            }
            var root = WithToken(account);
            root["user_data"] = UserData(account);
            return Answer.Json(root);
        }

        // A login bonus present of one item: coins of a coin item, else the item's parts count.
        void GiveItem(Account account, string itemId, string message)
        {
            int num;
            var category = Store.ItemField(itemId, "category_id");
            var amount = category == "8" ? Store.ItemField(itemId, "buy_dia") : category == "9" ? Store.ItemField(itemId, "buy_coin") : Store.ItemField(itemId, "add_count");
            if (!int.TryParse(amount, out num) || num <= 0) num = 1;
            Store.Give(account, itemId, num, message);
        }

        Dictionary<string, object> UserData(Account account)
        {
            return new Dictionary<string, object>
            {
                { "user_id", S(account.Id) },
                { "nickname", account.Nickname },
                { "character_id", S(account.CharacterId) },
                // the login answer's "dia" is all coins (GameMaster.Login sets Coin from it)
                { "dia", S(account.Coins) },
                { "stamina", S(account.Stamina) },
                { "stamina_last_recover", Time(account.StaminaLastRecover) },
                { "stage_level", S(account.StageLevel) },
                { "box_level", S(account.BoxLevel) },
                { "coinbox", S(account.CoinBox) },
                { "favorites", account.Favorites },
                { "login_serial_days", S(account.LoginSerialDays) },
            };
        }

        // The item box: sync "1" asks for the account's box as the server keeps it (a restore after a takeover);
        // otherwise the sent parts [{partsKey, count}] are added to it. The answer lists the box.
        Answer AddUserItems(Account account, Request request)
        {
            if (request["sync"] != "1" && MiniJSON.Json.Deserialize(request["user_items"] ?? "[]") is List<object> sent)
                foreach (Dictionary<string, object> item in sent)
                {
                    var key = "" + item["partsKey"];
                    account.Items.TryGetValue(key, out var count);
                    account.Items[key] = count + Convert.ToInt32(item["count"]);
                }
            var root = WithToken(account);
            root["user_items"] = account.Items.Select(i => (object)new Dictionary<string, object> { { "parts_key", i.Key }, { "count", S(i.Value) } }).ToList();
            return Answer.Json(root);
        }

        Answer UpdateUser(Account account, Request request)
        {
            if (request["nickname"] != null) account.Nickname = request["nickname"];
            if (Int(request.Fields, "character_id") > 0) account.CharacterId = Int(request.Fields, "character_id");
            var root = WithToken(account);
            root["user_data"] = UserData(account);
            return Answer.Json(root);
        }

        static readonly Regex CodePattern = new Regex("^[a-zA-Z0-9]{8,12}$");

        // Readable: the account of device_id publishes a takeover code for the password it sends.
        Answer Passcode(Request request)
        {
            var account = Store.ByDeviceId(request["device_id"]) ?? Store.ByToken(request["access_token"]);
            if (account == null) return Answer.Error(401, "/users/passcode: unknown device");
            var password = request["password"] ?? string.Empty;
            if (!CodePattern.IsMatch(password)) return Answer.Error(400, "/users/passcode: the password must be 8 to 12 letters or digits");
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            var random = new Random();
            string code;
            do
            {
                code = new string(Enumerable.Range(0, 10).Select(_ => letters[random.Next(letters.Length)]).ToArray());
            }
            while (Store.Accounts.Values.Any(a => a.Passcode == code));
            account.Passcode = code;
            account.Password = password;
            account.PasscodeExpires = DateTime.Now + Store.PasscodeLifetime;
            var root = WithToken(account);
            root["passcode"] = code;
            // MenuPanel casts this one to long: a JSON number, not a string
            root["expires_in"] = (long)Store.PasscodeLifetime.TotalSeconds;
            return Answer.Json(root);
        }

        // Readable: passcode + password of another account, which then logs in with this device's secret key. The code works once.
        Answer TakeOver(Request request)
        {
            var passcode = request["passcode"];
            var password = request["password"];
            var account = string.IsNullOrEmpty(passcode) ? null : Store.Accounts.Values.FirstOrDefault(a => a.Passcode == passcode);
            if (account == null || account.Password != password || account.PasscodeExpires < DateTime.Now)
            {
                return Answer.Error(400, "/users/change: wrong or expired code");
            }
            account.Passcode = null;
            account.Password = null;
            account.SecretKey = request["secret_key"];
            var root = WithToken(account);
            root["old_device_id"] = account.DeviceId;
            root["user_id"] = S(account.Id);
            return Answer.Json(root);
        }

        Answer Coins(Account account, Dictionary<string, object> root = null)
        {
            root = root ?? WithToken(account);
            root["dia"] = S(account.PaidCoins);
            root["free_dia"] = S(account.FreeCoins);
            return Answer.Json(root);
        }

        Answer AddCoins(Account account, Dictionary<string, string> fields)
        {
            account.PaidCoins += Math.Max(0, Int(fields, "dia_count"));
            account.FreeCoins += Math.Max(0, Int(fields, "free_dia_count"));
            return Coins(account);
        }

        Answer SpendCoins(Account account, Dictionary<string, string> fields)
        {
            if (!account.Spend(Int(fields, "dia_count"))) return Answer.Error(400, "/items/_decrement_dia: not enough coins");
            return Coins(account);
        }

        Answer RestoreStamina(Account account, Dictionary<string, string> fields)
        {
            if (!account.Spend(Int(fields, "dia_count"))) return Answer.Error(400, "/items/stamina: not enough coins");
            account.Stamina = Store.MaxStamina;
            account.StaminaLastRecover = DateTime.Now;
            var root = WithToken(account);
            root["stamina"] = S(account.Stamina);
            return Coins(account, root);
        }

        // The item of item_id for its buy_dia price, adding its add_count of its parts; add_items holds the new totals.
        Answer Buy(Account account, Dictionary<string, string> fields)
        {
            string itemId;
            fields.TryGetValue("item_id", out itemId);
            var added = new List<object>();
            if (!string.IsNullOrEmpty(itemId) && Store.ItemMaster.ContainsKey(itemId))
            {
                int price, count;
                int.TryParse(Store.ItemField(itemId, "buy_dia"), out price);
                if (!account.Spend(price)) return Answer.Error(400, "/items/buy: not enough coins");
                var partsKey = Store.ItemField(itemId, "parts_key");
                if (partsKey.Length > 0 && partsKey != "0")
                {
                    if (!int.TryParse(Store.ItemField(itemId, "add_count"), out count) || count <= 0) count = 1;
                    int had;
                    account.Items.TryGetValue(partsKey, out had);
                    account.Items[partsKey] = had + count;
                    added.Add(new Dictionary<string, object> { { "parts_key", partsKey }, { "count", S(had + count) } });
                }
            }
            else if (!string.IsNullOrEmpty(itemId))
            {
                return Answer.Error(400, "/items/buy: no item " + itemId);
            }
            var root = WithToken(account);
            root["add_items"] = added;
            return Coins(account, root);
        }

        Answer BuyStageSlot(Account account, Dictionary<string, string> fields)
        {
            if (!account.Spend(Store.StageSlotPrice)) return Answer.Error(400, "/items/stagebox: not enough coins");
            account.StageLevel++;
            var root = WithToken(account);
            root["stage_level"] = S(account.StageLevel);
            return Coins(account, root);
        }

        AchievementProgress ProgressOf(Account account, AchievementDefinition definition)
        {
            AchievementProgress progress;
            if (!account.Achievements.TryGetValue(definition.Id, out progress))
            {
                progress = new AchievementProgress { Day = DateTime.Today };
                account.Achievements.Add(definition.Id, progress);
            }
            if (definition.RewardType == 2 && progress.Day != DateTime.Today)
            {
                progress.Progress = 0;
                progress.Received = false;
                progress.Day = DateTime.Today;
            }
            return progress;
        }

        static bool Closed(AchievementDefinition definition)
        {
            DateTime closed;
            return definition.RewardType == 3 && DateTime.TryParse(definition.ClosedTime, out closed) && closed < DateTime.Now;
        }

        Answer Progress(Account account, Dictionary<string, string> fields)
        {
            var type = Int(fields, "achievement_type");
            var num = Int(fields, "num");
            if (type != 0 && num > 0)
            {
                foreach (var definition in Store.AchievementDefinitions.Where(d => d.Type == type && !Closed(d)))
                {
                    ProgressOf(account, definition).Progress += num;
                }
            }
            return Answer.Json(WithToken(account));
        }

        // status 0 under way, 1 reached (the reward can be taken), 2 taken.
        Answer Achievements(Account account, Request request)
        {
            var list = new List<object>();
            foreach (var definition in Store.AchievementDefinitions.Where(d => !Closed(d)).OrderBy(d => d.Order))
            {
                var progress = ProgressOf(account, definition);
                var status = progress.Received ? 2 : progress.Progress >= definition.Num ? 1 : 0;
                list.Add(new Dictionary<string, object>
                {
                    { "id", S(definition.Id) },
                    { "achievement_type", S(definition.Type) },
                    { "name", definition.Name },
                    { "num", S(definition.Num) },
                    { "progress", S(Math.Min(progress.Progress, definition.Num)) },
                    { "reward_type", S(definition.RewardType) },
                    { "reward", definition.Reward },
                    { "reward_num", S(definition.RewardNum) },
                    { "order", S(definition.Order) },
                    { "closed_time", definition.ClosedTime },
                    { "status", S(status) },
                });
            }
            var root = WithToken(account);
            root["achievements"] = list;
            return Answer.Json(root);
        }

        Answer Presents(Account account, Request request)
        {
            var list = account.Presents.OrderByDescending(p => p.Created).Select(p => (object)new Dictionary<string, object>
            {
                { "present_id", S(p.Id) },
                { "item_id", p.ItemId },
                { "num", S(p.Num) },
                { "created", Time(p.Created) },
                { "message", p.Message },
                { "message2", p.Message2 },
                { "from_user_name", p.FromUserName },
                { "name", p.Name },
            }).ToList();
            var root = WithToken(account);
            root["presents"] = list;
            return Answer.Json(root);
        }

        // With game_id: that world is picked up (after the player watched a video). Always: the picked-up worlds.
        Answer Pickup(Account account, Request request)
        {
            var gameId = request["game_id"];
            if (!string.IsNullOrEmpty(gameId) && !Store.PickupGameIds.Contains(gameId))
            {
                Store.PickupGameIds.Add(gameId);
            }
            var games = Store.PickupGameIds.Where(Store.Games.ContainsKey).Select(id => (object)Store.Games[id]).ToList();
            var root = WithToken(account);
            root["games"] = games;
            root["title"] = Store.PickupTitle;
            return Answer.Json(root);
        }
    }
}
