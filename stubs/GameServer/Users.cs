// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds the answers about players: profiles,
// follows, the weekly likes and creator rankings (from the accounts, the follows, the worlds' play counts and the
// players' likes with their times), and the achievement rewards.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The account that user_id names; none named: the asking player.</summary>
        Account UserOf(Request request, Account account)
        {
            return long.TryParse(request["user_id"], out _) ? AccountOf(request["user_id"]) : account;
        }

        IEnumerable<Dictionary<string, object>> GamesOf(Account user)
        {
            return Store.Games.Values.Where(g => g.TryGetValue("user_id", out var id) && Convert.ToString(id, CultureInfo.InvariantCulture) == S(user.Id));
        }

        /// <summary>The sum of a count ("play_count", "like_count") over the player's worlds.</summary>
        int Sum(Account user, string field)
        {
            return (int)GamesOf(user).Sum(g => Count(g, field));
        }

        int Followers(Account user) { return Store.Follows.Count(f => f.To == user.Id); }

        bool Follows(Account from, Account to) { return Store.Follows.Any(f => f.From == from.Id && f.To == to.Id); }

        /// <summary>A player as the follow lists and the rankings show one to the viewer; "follow" says whether the viewer follows them.</summary>
        Dictionary<string, object> UserRow(Account viewer, Account user)
        {
            return new Dictionary<string, object>
            {
                { "user_id", S(user.Id) },
                { "username", user.Nickname },
                { "nickname", user.Nickname },
                { "game_count", S(GamesOf(user).Count()) },
                { "follow_count", S(Followers(user)) },
                { "total_play_count", S(Sum(user, "play_count")) },
                { "superplayer_id", "0" },
                { "follow", Follows(viewer, user) ? "1" : "0" },
            };
        }

        /// <summary>The players with a count above 0, highest first (the older account first on a tie), ranked from 1; the top 100.</summary>
        List<Tuple<Account, int>> Ranked(Func<Account, int> count)
        {
            return Store.Accounts.Values.Select(a => Tuple.Create(a, count(a))).Where(x => x.Item2 > 0)
                .OrderByDescending(x => x.Item2).ThenBy(x => x.Item1.Id).Take(100)
                .Select((x, i) => Tuple.Create(x.Item1, i + 1)).ToList();
        }

        static int RankOf(List<Tuple<Account, int>> ranked, Account account)
        {
            return ranked.Where(r => r.Item1 == account).Select(r => r.Item2).FirstOrDefault();
        }

        Answer SearchUser(Account account, Request request)
        {
            var user = UserOf(request, account);
            if (user == null) return Answer.Error(404, "/users/search: no such user");
            var root = WithToken(account);
            root["user_data"] = UserData(user);
            return Answer.Json(root);
        }

        /// <summary>The players user_id follows ("follows"), or who follow user_id ("followers"), each with the time of the follow.</summary>
        Answer FollowList(Account account, Request request, bool followers)
        {
            var user = UserOf(request, account);
            if (user == null) return Answer.Error(404, request.Path + ": no such user");
            var follows = Store.Follows.Where(f => (followers ? f.To : f.From) == user.Id).Select(f => Tuple.Create(followers ? f.From : f.To, f.Created));
            var root = WithToken(account);
            root[followers ? "followers" : "follows"] = follows.Where(f => Store.Accounts.ContainsKey(f.Item1)).Select(f =>
            {
                var row = UserRow(account, Store.Accounts[f.Item1]);
                row["created"] = Time(f.Item2);
                return (object)row;
            }).ToList();
            return Answer.Json(root);
        }

        /// <summary>follow "1": the player follows follow_user_id; otherwise stops following them.</summary>
        Answer Follow(Account account, Request request)
        {
            long id;
            if (!long.TryParse(request["follow_user_id"], out id) || !Store.Accounts.ContainsKey(id) || id == account.Id)
            {
                return Answer.Error(400, "/users/follow: no such user to follow");
            }
            Store.Follows.RemoveAll(f => f.From == account.Id && f.To == id);
            if (request["follow"] == "1") Store.Follows.Add(new Follow { From = account.Id, To = id, Created = DateTime.Now });
            return Answer.Json(WithToken(account));
        }

        /// <summary>The likes of a player's worlds set since monday: the players who like one and marked it liked since then.</summary>
        int WeeklyLikes(Account user, DateTime monday)
        {
            var games = GamesOf(user).Select(g => (string)g["game_id"]).ToList();
            return Store.Accounts.Values.Sum(a => a.Favorites.Split(',').Count(id => games.Contains(id) && a.Worlds.TryGetValue(id, out var marks) && marks.Liked >= monday));
        }

        /// <summary>The likes of each player's worlds, this week (from Monday, the "begin" the profile shows).</summary>
        Answer WeeklyLikesRanking(Account account, Request request)
        {
            var today = DateTime.Today;
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            var ranked = Ranked(a => WeeklyLikes(a, monday));
            var root = WithToken(account);
            root["begin"] = monday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            root["rankings"] = ranked.Select(r => (object)new Dictionary<string, object>
            {
                { "user_id", S(r.Item1.Id) }, { "nickname", r.Item1.Nickname }, { "rank", S(r.Item2) }, { "weekly_likes", S(WeeklyLikes(r.Item1, monday)) },
            }).ToList();
            root["my_ranking"] = new List<object>
            {
                new Dictionary<string, object> { { "rank", S(RankOf(ranked, account)) }, { "weekly_likes", S(WeeklyLikes(account, monday)) } },
            };
            return Answer.Json(root);
        }

        /// <summary>Creators by followers (/rankings/follow) or by the plays of their worlds (/rankings/play); my rank "0" is out of the ranking.</summary>
        Answer CreatorRanking(Account account, Request request, bool byPlays)
        {
            var ranked = Ranked(a => byPlays ? Sum(a, "play_count") : Followers(a));
            var mine = UserRow(account, account);
            mine["rank"] = S(RankOf(ranked, account));
            var root = WithToken(account);
            root["my_ranking"] = mine;
            root["rankings"] = ranked.Select(r =>
            {
                var row = UserRow(account, r.Item1);
                row["rank"] = S(r.Item2);
                return (object)row;
            }).ToList();
            return Answer.Json(root);
        }

        /// <summary>The reward of a reached achievement (status 1) goes to the present box, once.</summary>
        Answer ClaimAchievement(Account account, Request request)
        {
            var definition = Store.AchievementDefinitions.FirstOrDefault(d => S(d.Id) == request["achievement_id"] && !Closed(d));
            if (definition == null) return Answer.Error(404, "/achievements/get_item: no such achievement");
            var progress = ProgressOf(account, definition);
            if (progress.Received || progress.Progress < definition.Num)
            {
                return Answer.Error(400, "/achievements/get_item: not reached, or already taken");
            }
            progress.Received = true;
            Store.Give(account, definition.Reward, definition.RewardNum, definition.Name);
            return Answer.Json(WithToken(account));
        }
    }
}
