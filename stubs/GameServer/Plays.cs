// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds the paths of playing others' worlds: the world
// lists of the search screen (newest, most liked, recommended, random, liked, played, of the followed players and of the
// followers), a clear, a like and a bad report, and the first clears of a player's worlds (/logs/trial). Each player's marks on a world (last play, clear, bad report, best time)
// are kept in Account.Worlds; a like is a favorite (Account.Favorites).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        static readonly Random Shuffle = new Random();

        IEnumerable<Dictionary<string, object>> PublishedWorlds()
        {
            return Store.Games.Values.Where(w => (string)w["status"] == Published);
        }

        static long Count(Dictionary<string, object> world, string field)
        {
            return world.TryGetValue(field, out var value) && long.TryParse(value as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
        }

        static void Add(Dictionary<string, object> world, string field, long by) { world[field] = S(Count(world, field) + by); }

        /// <summary>The worlds as rows of this player, in "list" at the top of the answer, or inside "group" when one is named.</summary>
        Answer WorldList(Account account, IEnumerable<Dictionary<string, object>> worlds, string list, string group = null)
        {
            var rows = worlds.Select(w => (object)WorldRow(account, w, false)).ToList();
            var root = WithToken(account);
            if (group == null) root[list] = rows;
            else root[group] = new Dictionary<string, object> { { list, rows } };
            return Answer.Json(root);
        }

        // like_ranking "1": the most liked first; else the newest first.
        Answer Ranking(Account account, Request request)
        {
            var worlds = request["like_ranking"] == "1" ? PublishedWorlds().OrderByDescending(w => Count(w, "like_count")) : PublishedWorlds().OrderByDescending(w => Count(w, "game_id"));
            return WorldList(account, worlds, "new", "ranking");
        }

        // The most played first.
        Answer Recommend(Account account, Request request) { return WorldList(account, PublishedWorlds().OrderByDescending(w => Count(w, "play_count")), "games"); }

        Answer RandomWorlds(Account account, Request request) { return WorldList(account, PublishedWorlds().OrderBy(w => Shuffle.Next()), "randoms"); }

        // The worlds this player likes.
        Answer LikedWorlds(Account account, Request request)
        {
            return WorldList(account, PublishedWorlds().Where(w => account.Favorites.Split(',').Contains((string)w["game_id"])), "evalute", "ranking");
        }

        // The worlds user_id (none: this player) played, the last played first.
        Answer History(Account account, Request request)
        {
            var user = UserOf(request, account) ?? account;
            var worlds = user.Worlds.OrderByDescending(m => m.Value.Played).Where(m => Store.Games.ContainsKey(m.Key)).Select(m => Store.Games[m.Key]);
            return WorldList(account, worlds, "games");
        }

        // The worlds of the players this player follows, or (followers) of the players who follow this player.
        Answer FollowWorlds(Account account, Request request, bool followers)
        {
            var users = followers ? Store.Follows.Where(f => f.To == account.Id).Select(f => S(f.From)) : Store.Follows.Where(f => f.From == account.Id).Select(f => S(f.To));
            return WorldList(account, PublishedWorlds().Where(w => users.Contains((string)w["user_id"])), "follow", "ranking");
        }

        // The first clears of this player's worlds by other players: who, which world, when.
        Answer Trials(Account account, Request request)
        {
            var trials = GamesOf(account).SelectMany(w => Store.Accounts.Values.Where(a => a != account && a.Worlds.TryGetValue((string)w["game_id"], out var m) && m.Clear)
                .Select(a => (object)new Dictionary<string, object> { { "username", a.Nickname }, { "name", w["name"] }, { "created", Time(a.Worlds[(string)w["game_id"]].Cleared) } })).ToList();
            var root = WithToken(account);
            root["trials"] = trials;
            return Answer.Json(root);
        }

        WorldMarks MarksOf(Account account, string gameId)
        {
            WorldMarks marks;
            if (!account.Worlds.TryGetValue(gameId, out marks)) account.Worlds[gameId] = marks = new WorldMarks();
            return marks;
        }

        /// <summary>A play of a world's stage: the world's first stage, not a retry, is one more play of the world and takes a stamina
        /// point (any stage does at full stamina, as the client counts it); the play goes into the player's history.</summary>
        void Played(Account account, string gameId, int stageNo, bool retry)
        {
            if (stageNo == 1 && !retry) Add(Store.Games[gameId], "play_count", 1);
            account.RecoverStamina(DateTime.Now);
            if (!retry && account.Stamina > 0 && (stageNo == 1 || account.Stamina >= Store.MaxStamina))
            {
                if (account.Stamina-- >= Store.MaxStamina) account.StaminaLastRecover = DateTime.Now;
            }
            MarksOf(account, gameId).Played = DateTime.Now;
        }

        /// <summary>This player's marks on the world's row: cleared, reported, following its creator, own best time.</summary>
        void Marks(Account account, Dictionary<string, object> world, Dictionary<string, object> row)
        {
            WorldMarks marks;
            account.Worlds.TryGetValue((string)world["game_id"], out marks);
            var owner = AccountOf((string)world["user_id"]);
            row["clear"] = marks != null && marks.Clear ? "1" : "0";
            row["bad"] = marks != null && marks.Bad ? "1" : "0";
            row["follow"] = owner != null && Follows(account, owner) ? "1" : "0";
            row["user_besttime"] = marks?.BestTime ?? string.Empty;
        }

        /// <summary>A clear time ("00:mm : ss . ff") before the best one (none: "" or null).</summary>
        static bool Faster(string time, string best)
        {
            TimeSpan span, bestSpan;
            if (!TimeSpan.TryParse((time ?? string.Empty).Replace(" ", string.Empty), CultureInfo.InvariantCulture, out span)) return false;
            return string.IsNullOrEmpty(best) || !TimeSpan.TryParse(best.Replace(" ", string.Empty), CultureInfo.InvariantCulture, out bestSpan) || span < bestSpan;
        }

        // Readable: game_id, cleartime. One more clear of the world; the world's and the player's best times; the world's first clear
        // pays the player 100 coins a play so far (first_clear_coin, as the world's detail promised).
        Answer Clear(Account account, Request request)
        {
            Dictionary<string, object> world;
            if (!Store.Games.TryGetValue(request["game_id"] ?? string.Empty, out world)) return Answer.Error(404, "/games/clear: no such world");
            var coins = Count(world, "clear_count") == 0 ? Count(world, "play_count") * 100 : 0;
            account.FreeCoins += (int)coins;
            Add(world, "clear_count", 1);
            var time = request["cleartime"];
            if (Faster(time, (string)world["besttime"]))
            {
                world["besttime"] = time;
                world["besttime_user_id"] = S(account.Id);
            }
            var marks = MarksOf(account, (string)world["game_id"]);
            if (!marks.Clear) marks.Cleared = DateTime.Now;
            marks.Clear = true;
            if (Faster(time, marks.BestTime)) marks.BestTime = time;
            var root = WithToken(account);
            root["first_clear_coin"] = S(coins);
            return Answer.Json(root);
        }

        // Readable: game_id. A like, or (liked already) its undoing.
        Answer Like(Account account, Request request)
        {
            Dictionary<string, object> world;
            if (!Store.Games.TryGetValue(request["game_id"] ?? string.Empty, out world)) return Answer.Error(404, "/games/like: no such world");
            var liked = account.Favorites.Split(',').Where(id => id.Length > 0).ToList();
            var id = (string)world["game_id"];
            var undo = liked.Remove(id);
            if (!undo) liked.Add(id);
            if (!undo) MarksOf(account, id).Liked = DateTime.Now;
            account.Favorites = string.Join(",", liked);
            Add(world, "like_count", undo ? -1 : 1);
            return Answer.Json(WithToken(account));
        }

        // Readable: game_id. A bad report counts once a player.
        Answer Bad(Account account, Request request)
        {
            Dictionary<string, object> world;
            if (!Store.Games.TryGetValue(request["game_id"] ?? string.Empty, out world)) return Answer.Error(404, "/games/bad: no such world");
            var marks = MarksOf(account, (string)world["game_id"]);
            if (!marks.Bad) Add(world, "bad_count", 1);
            marks.Bad = true;
            return Answer.Json(WithToken(account));
        }
    }
}
