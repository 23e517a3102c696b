// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds the world paths: upload, my published
// worlds, search, stop and detail. A world is kept in Store.Games as the fields the client reads, every value a string
// (besttime is null until someone clears it); "games" holds the world's stages as the uploaded WorldData JSON.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>status of a published world; a stopped one is "0" (the lists leave out "0" and "99").</summary>
        const string Published = "1", Stopped = "0";

        // Readable: name, stage_count ("1_3_": the area of each stage), binary (the WorldData JSON) -> a new world of the account, published.
        Answer Upload(Account account, Request request)
        {
            var id = S(Store.Games.Keys.Select(k => long.TryParse(k, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1);
            var now = Time(DateTime.Now);
            Store.Games[id] = new Dictionary<string, object>
            {
                { "game_id", id }, { "user_id", S(account.Id) }, { "name", request["name"] ?? string.Empty },
                { "stage_count", request["stage_count"] ?? string.Empty }, { "games", request["binary"] ?? string.Empty },
                { "status", Published }, { "play_count", "0" }, { "clear_count", "0" }, { "like_count", "0" }, { "bad_count", "0" },
                { "besttime", null }, { "besttime_user_id", string.Empty }, { "created", now }, { "updated", now },
            };
            var root = WithToken(account);
            root["game_id"] = id;
            return Answer.Json(root);
        }

        // Readable: the ids of the account's published worlds.
        Answer PublicGames(Account account, Request request)
        {
            var root = WithToken(account);
            root["games"] = Store.Games.Values.Where(w => (string)w["user_id"] == S(account.Id) && (string)w["status"] == Published)
                .Select(w => (object)new Dictionary<string, object> { { "game_id", w["game_id"] } }).ToList();
            return Answer.Json(root);
        }

        // Readable: game_ids ("3,5") -> those worlds in that order; user_id -> that player's published worlds.
        Answer Search(Account account, Request request)
        {
            var ids = (request["game_ids"] ?? string.Empty).Split(',').Select(i => i.Trim());
            var worlds = request["user_id"] != null
                ? Store.Games.Values.Where(w => (string)w["user_id"] == request["user_id"] && (string)w["status"] == Published)
                : ids.Where(Store.Games.ContainsKey).Select(i => Store.Games[i]);
            var root = WithToken(account);
            root["games"] = worlds.Select(w => (object)WorldRow(account, w, false)).ToList();
            return Answer.Json(root);
        }

        // Readable: stage_id, a world of the account, is no longer published.
        Answer Stop(Account account, Request request)
        {
            Dictionary<string, object> world;
            if (!Store.Games.TryGetValue(request["stage_id"] ?? string.Empty, out world) || (string)world["user_id"] != S(account.Id))
            {
                return Answer.Error(400, "/games/stop: not a world of this player");
            }
            world["status"] = Stopped;
            world["updated"] = Time(DateTime.Now);
            return Answer.Json(WithToken(account));
        }

        // Readable: game_id -> the world's fields at the answer's top level, its stages ("games") among them.
        Answer Detail(Account account, Request request)
        {
            Dictionary<string, object> world;
            if (!Store.Games.TryGetValue(request["game_id"] ?? string.Empty, out world)) return Answer.Error(404, "/games/detail: no such world");
            var root = WorldRow(account, world, true);
            root["access_token"] = Store.IssueToken(account);
            return Answer.Json(root);
        }

        /// <summary>A world as the lists show it to this account: its fields, the owner's and best-time holder's names,
        /// and this player's own marks (favorite from the account; clear, bad, follow and own best time from Marks).</summary>
        Dictionary<string, object> WorldRow(Account account, Dictionary<string, object> world, bool withStages)
        {
            var row = world.Where(f => withStages || f.Key != "games").ToDictionary(f => f.Key, f => f.Value);
            row["username"] = NameOf((string)world["user_id"]);
            row["besttime_username"] = NameOf((string)world["besttime_user_id"]);
            row["favorite"] = account.Favorites.Split(',').Contains((string)world["game_id"]) ? "1" : "0";
            Marks(account, world, row);
            return row;
        }

        Account AccountOf(string userId)
        {
            Account user;
            return long.TryParse(userId, out var id) && Store.Accounts.TryGetValue(id, out user) ? user : null;
        }

        string NameOf(string userId) { return AccountOf(userId)?.Nickname ?? string.Empty; }
    }
}
