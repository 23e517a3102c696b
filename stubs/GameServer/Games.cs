// Stand-in for the game's server: in memory, on 127.0.0.1. This file holds the answer to a play of a world's stage.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The plays started on this server (under the store's lock); a play's log id is its place in the list, from 1.</summary>
        public readonly List<(long AccountId, string GameId, int StageNo, bool Retry)> PlayLogs = new List<(long, string, int, bool)>();

        // Readable: the account starts (or retries) a stage of a world in the store; the answer names the play's log.
        Answer Play(Account account, Request request)
        {
            var gameId = request["game_id"];
            if (gameId == null || !Store.Games.ContainsKey(gameId)) return Answer.Error(404, request.Path + ": no game " + gameId);
            PlayLogs.Add((account.Id, gameId, Int(request.Fields, "stage_no"), request["retry"] == "1"));
            Played(account, gameId, Int(request.Fields, "stage_no"), request["retry"] == "1");
            var root = WithToken(account);
            root["playlog_id"] = S(PlayLogs.Count);
            return Answer.Json(root);
        }
    }
}
