// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds its store (accounts, presents, achievements, games, follows).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// Everything the stand-in keeps. The server locks this object while it answers; a test reading it from
    /// another thread while the game runs does the same: lock (server.Store) { ... }.
    /// </summary>
    public sealed class Store
    {
        // The game's fixed rules that the server side knows as well as the client.
        public const int MaxStamina = 6;                 // Config.MaxStamina
        public const int StaminaRecoverSeconds = 1800;   // GameMaster.RecoverTimeDefault
        public const int StageSlotPrice = 2000;          // StageLevelUtils.LevelUpCost
        public const int DefaultCharacterId = 33;        // MenuPanel: Nindo
        public static readonly TimeSpan PasscodeLifetime = TimeSpan.FromDays(7);

        /// <summary>Parts a new account starts with (the same as the client's Config.InitialPartsList).</summary>
        public static readonly IReadOnlyDictionary<string, int> InitialParts = new Dictionary<string, int> { { "14", 3 } };

        /// <summary>Login bonus of day 1..7 (item ids, the same as the client's DailyBonusPanel.NormalBonusData).</summary>
        public static readonly IReadOnlyList<string> LoginBonusItems = new[] { "147", "148", "149", "150", "151", "152", "153" };

        public readonly Dictionary<long, Account> Accounts = new Dictionary<long, Account>();

        /// <summary>Access token -> account id. Every issued token stays valid: the client sometimes sends
        /// an older one (ChangeUserName does not keep the token that /users/update answers).</summary>
        public readonly Dictionary<string, long> Tokens = new Dictionary<string, long>();

        /// <summary>The item master (/files/product.json): item id -> fields, as the client reads it.</summary>
        public Dictionary<string, object> ItemMaster = new Dictionary<string, object>();

        /// <summary>Banner ids that /banners/all lists (images at /files/banners/ID.png).</summary>
        public readonly List<string> Banners = new List<string>();

        public readonly List<AchievementDefinition> AchievementDefinitions = new List<AchievementDefinition>
        {
            new AchievementDefinition { Id = 1, Type = 99, Name = "achievement_user_name", Num = 1, Reward = "148", RewardNum = 10, Order = 1 },
            new AchievementDefinition { Id = 2, Type = 1, Name = "achievement_stage_clear", Num = 10, Reward = "14", RewardNum = 3, Order = 2 },
            new AchievementDefinition { Id = 3, Type = 2, Name = "achievement_nice", Num = 5, Reward = "148", RewardNum = 10, Order = 3 },
            new AchievementDefinition { Id = 4, Type = 6, Name = "achievement_upload", Num = 1, Reward = "148", RewardNum = 20, Order = 4 },
            new AchievementDefinition { Id = 5, Type = 4, Name = "achievement_watch_video", Num = 1, Reward = "148", RewardNum = 5, Order = 5, RewardType = 2 },
        };

        /// <summary>Worlds as the game lists them (id -> fields); /games/pickup lists the picked-up ones.</summary>
        public readonly Dictionary<string, Dictionary<string, object>> Games = new Dictionary<string, Dictionary<string, object>>();
        public readonly List<string> PickupGameIds = new List<string>();

        /// <summary>Who follows whom (/users/follow).</summary>
        public readonly List<Follow> Follows = new List<Follow>();

        /// <summary>Title of the pickup list; the client looks up a label for it only when it is not empty.</summary>
        public string PickupTitle = string.Empty;

        long nextAccountId = 100001;
        long nextPresentId = 1;

        /// <summary>What lasts from one start to the next: accounts, tokens, worlds, follows.</summary>
        sealed class Snapshot
        {
            public Dictionary<long, Account> Accounts;
            public Dictionary<string, long> Tokens;
            public Dictionary<string, Dictionary<string, object>> Games;
            public List<string> PickupGameIds;
            public List<Follow> Follows;
            public long NextAccountId, NextPresentId;
        }

        public string Save()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Snapshot
            {
                Accounts = Accounts, Tokens = Tokens, Games = Games,
                PickupGameIds = PickupGameIds, Follows = Follows, NextAccountId = nextAccountId, NextPresentId = nextPresentId
            });
        }

        public void Load(string json)
        {
            var snapshot = Newtonsoft.Json.JsonConvert.DeserializeObject<Snapshot>(json);
            foreach (var a in snapshot.Accounts) Accounts[a.Key] = a.Value;
            foreach (var t in snapshot.Tokens) Tokens[t.Key] = t.Value;
            foreach (var g in snapshot.Games) Games[g.Key] = g.Value;
            PickupGameIds.AddRange(snapshot.PickupGameIds);
            if (snapshot.Follows != null) Follows.AddRange(snapshot.Follows);
            nextAccountId = snapshot.NextAccountId;
            nextPresentId = snapshot.NextPresentId;
        }

        public Account Create()
        {
            var account = new Account { Id = nextAccountId++, DeviceId = Guid.NewGuid().ToString(), StaminaLastRecover = DateTime.Now };
            foreach (var part in InitialParts) account.Items[part.Key] = part.Value;
            Accounts.Add(account.Id, account);
            return account;
        }

        public Account ByToken(string token)
        {
            long id;
            return token != null && Tokens.TryGetValue(token, out id) ? Accounts[id] : null;
        }

        public Account ByDeviceId(string deviceId)
        {
            return string.IsNullOrEmpty(deviceId) ? null : Accounts.Values.FirstOrDefault(a => a.DeviceId == deviceId);
        }

        public string IssueToken(Account account)
        {
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = account.Id;
            account.AccessToken = token;
            return token;
        }

        public Present Give(Account account, string itemId, int num, string message)
        {
            var present = new Present { Id = nextPresentId++, ItemId = itemId, Num = num, Message = message, Created = DateTime.Now };
            account.Presents.Add(present);
            return present;
        }

        /// <summary>Fields of an item of the master ("" when unknown).</summary>
        public string ItemField(string itemId, string field)
        {
            object item;
            var fields = itemId != null && ItemMaster.TryGetValue(itemId, out item) ? item as Dictionary<string, object> : null;
            object value;
            return fields != null && fields.TryGetValue(field, out value) && value != null ? value.ToString() : string.Empty;
        }
    }

    public sealed class Account
    {
        public long Id;
        public string DeviceId;
        public string AccessToken;
        public string Nickname = string.Empty;
        public int CharacterId = Store.DefaultCharacterId;
        public int PaidCoins;
        public int FreeCoins;
        public int Stamina = Store.MaxStamina;
        public DateTime StaminaLastRecover;
        public int StageLevel;
        public int BoxLevel;
        public int CoinBox;

        /// <summary>Parts key -> count.</summary>
        public readonly Dictionary<string, int> Items = new Dictionary<string, int>();

        /// <summary>Game ids, comma separated, as user_data.favorites.</summary>
        public string Favorites = string.Empty;

        /// <summary>Game id -> this player's marks on that world.</summary>
        public readonly Dictionary<string, WorldMarks> Worlds = new Dictionary<string, WorldMarks>();

        public int LoginSerialDays;
        public DateTime? LastLoginDay;

        /// <summary>The secret key the device sent at /users/register or /users/change; /users/login asks for it.</summary>
        public string SecretKey;

        public string Passcode;
        public string Password;
        public DateTime PasscodeExpires;

        /// <summary>Presents not yet received (the gift box).</summary>
        public readonly List<Present> Presents = new List<Present>();

        /// <summary>Presents received (/boxes/get), which /boxes/history lists.</summary>
        public readonly List<Present> Received = new List<Present>();

        /// <summary>Achievement id -> progress.</summary>
        public readonly Dictionary<int, AchievementProgress> Achievements = new Dictionary<int, AchievementProgress>();

        public int Coins { get { return PaidCoins + FreeCoins; } }

        /// <summary>Spends coins, free ones first; false (and nothing spent) when there are not enough.</summary>
        public bool Spend(int coins)
        {
            if (coins <= 0) return true;
            if (coins > Coins) return false;
            var free = Math.Min(FreeCoins, coins);
            FreeCoins -= free;
            PaidCoins -= coins - free;
            return true;
        }

        /// <summary>Stamina comes back one point per recover time up to the maximum.</summary>
        public void RecoverStamina(DateTime now)
        {
            if (Stamina >= Store.MaxStamina)
            {
                return;
            }
            var points = (int)((now - StaminaLastRecover).TotalSeconds / Store.StaminaRecoverSeconds);
            if (points <= 0) return;
            Stamina = Math.Min(Store.MaxStamina, Stamina + points);
            StaminaLastRecover = Stamina >= Store.MaxStamina ? now : StaminaLastRecover.AddSeconds(points * Store.StaminaRecoverSeconds);
        }
    }

    public sealed class Present
    {
        public long Id;
        public string ItemId;
        public int Num;
        public DateTime Created;
        public string Message = string.Empty;
        public string Message2 = string.Empty;
        public string FromUserName = string.Empty;
        public string Name = string.Empty;
    }

    public sealed class AchievementDefinition
    {
        public int Id;
        /// <summary>The achievement_type that /achievements/progress advances (1 stage clear, 2 nice, 3 gacha, 4 video, 5 coins, 6 upload, 99 user name).</summary>
        public int Type;
        /// <summary>Localization key of the title ("{0}" becomes Num).</summary>
        public string Name;
        public int Num;
        /// <summary>1 normal, 2 daily (progress starts again each day), 3 limited until ClosedTime.</summary>
        public int RewardType = 1;
        /// <summary>Item id of the reward.</summary>
        public string Reward;
        public int RewardNum;
        public int Order;
        public string ClosedTime = string.Empty;
    }

    /// <summary>A player's marks on a world: the last play, a clear, a bad report, the time of the like, the best time ("" none).</summary>
    public sealed class WorldMarks
    {
        public DateTime Played;
        public bool Clear;
        public DateTime Cleared;
        public bool Bad;
        public DateTime Liked;
        public string BestTime = string.Empty;
    }

    public sealed class Follow
    {
        public long From;
        public long To;
        public DateTime Created;
    }

    public sealed class AchievementProgress
    {
        public int Progress;
        public bool Received;
        public DateTime Day;
    }
}
