/*
 * Fetches stage lists per search category, each through a StagesObservable. On subscribe it sends
 * an access-token request, stores the whole JSON root in cache under the category, and emits the
 * list picked from that root. StagesAsync chooses the method for a category inside
 * Observable.Defer, so no request is built until subscription. OfficialStages instead reads a
 * bundled JSON resource and indexes its stages by game_id.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Jallerio.Remake.StageSelect
{
  public class StageSearchApi
  {
    /// <summary>
    /// Keyed by SearchContentEnum cast to int; each response replaces the earlier root for that
    /// key.
    /// </summary>
    private Dictionary<int, Dictionary<string, object>> cache = new Dictionary<int, Dictionary<string, object>>();

    public IObservable<List<object>> StagesAsync(StageSearchApi.SearchContentEnum searchContent)
    {
      // Defer reruns the switch for every subscription, building a new request each time.
      return Observable.Defer(() =>
      {
        switch (searchContent)
        {
          case StageSearchApi.SearchContentEnum.New:
            return this.New();
          case StageSearchApi.SearchContentEnum.Like:
            return this.Like();
          case StageSearchApi.SearchContentEnum.Recommended:
            return this.Recommended();
          case StageSearchApi.SearchContentEnum.Random:
            return this.Random();
          case StageSearchApi.SearchContentEnum.Creator:
            return this.Creator();
          case StageSearchApi.SearchContentEnum.Favorite:
            return this.Favorite();
          case StageSearchApi.SearchContentEnum.ChallengeHistory:
            return this.History();
          case StageSearchApi.SearchContentEnum.Follow:
            return this.Follow();
          case StageSearchApi.SearchContentEnum.Follower:
            return this.Follower();
          case StageSearchApi.SearchContentEnum.IdSearch:
            return this.New();
          default:
            // Unknown, Official and any unlisted value emit an error instead of sending a request.
            return Observable.Throw<List<object>>(new InvalidOperationException("Not supported search content."));
        }
      });
    }

    /// <summary>
    /// *new
    /// </summary>
    public IObservable<List<object>> New()
    {
      // Sends like_ranking as "0" and reads the "new" list inside the ranking object.
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.New, "/games/ranking", new Dictionary<string, string>()
      {
        {
          "like_ranking",
          "0"
        }
      }, root => MiniJsonUtils.GetList((Dictionary<string, object>) root["ranking"], "new"));
    }

    /// <summary>
    /// *Like
    /// </summary>
    public IObservable<List<object>> Like()
    {
      // Differs from New only in sending like_ranking as "1".
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.New, "/games/ranking", new Dictionary<string, string>()
      {
        {
          "like_ranking",
          "1"
        }
      }, root => MiniJsonUtils.GetList((Dictionary<string, object>) root["ranking"], "new"));
    }

    /// <summary>
    /// *Recommended
    /// </summary>
    public IObservable<List<object>> Recommended()
    {
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.Recommended, "/games/recommend", new Dictionary<string, string>(), root => MiniJsonUtils.GetList(root, "games"));
    }

    /// <summary>
    /// *Randomステージガチャ
    /// </summary>
    public IObservable<List<object>> Random()
    {
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.Random, "/games/random", new Dictionary<string, string>(), root => MiniJsonUtils.GetList(root, "randoms"));
    }

    /// <summary>
    /// *制作者
    /// </summary>
    public IObservable<List<object>> Creator()
    {
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.Creator, "/rankings/follow", new Dictionary<string, string>(), root => MiniJsonUtils.GetList(root, "rankings"));
    }

    /// <summary>
    /// *評価
    /// </summary>
    public IObservable<List<object>> Favorite()
    {
      // Casts root["ranking"] to a dictionary, so a response without a ranking key throws inside
      // the selector.
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.Favorite, "/games/likes_worlds", new Dictionary<string, string>(), root => MiniJsonUtils.GetList((Dictionary<string, object>) root["ranking"], "evalute"));
    }

    /// <summary>
    /// *挑戦履歴
    /// </summary>
    public IObservable<List<object>> History()
    {
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.ChallengeHistory, "/games/history", new Dictionary<string, string>(), root => MiniJsonUtils.GetList(root, "games"));
    }

    /// <summary>
    /// *フォロー
    /// </summary>
    public IObservable<List<object>> Follow()
    {
      // Follow and Follower read the same ranking and follow shape and differ only in path and
      // cache key.
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.Follow, "/games/follow", new Dictionary<string, string>(), root => MiniJsonUtils.GetList((Dictionary<string, object>) root["ranking"], "follow"));
    }

    /// <summary>
    /// *フォロワー
    /// </summary>
    public IObservable<List<object>> Follower()
    {
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.Follower, "/games/follower", new Dictionary<string, string>(), root => MiniJsonUtils.GetList((Dictionary<string, object>) root["ranking"], "follow"));
    }

    /// <summary>
    /// *検索
    /// </summary>
    public IObservable<List<object>> SearchById(string id)
    {
      // The id string is sent unchanged as game_ids.
      return new StageSearchApi.StagesObservable(this, StageSearchApi.SearchContentEnum.IdSearch, "/games/search", new Dictionary<string, string>()
      {
        {
          "game_ids",
          id
        }
      }, root => MiniJsonUtils.GetList(root, "games"));
    }

    /// <summary>
    /// Each top-level element of the resource must hold a games list; stages are keyed by game_id,
    /// so a repeated id makes Add throw.
    /// </summary>
    public static Dictionary<string, object> OfficialStages()
    {
      Dictionary<string, object> stages = new Dictionary<string, object>();
      foreach (IDictionary<string, object> root in (IList<object>) Json.Deserialize(Resources.Load<TextAsset>("Nobo/OfficialStage").text))
      {
        foreach (IDictionary<string, object> stage in (IList<object>) root["games"])
        {
          stages.Add((string) stage["game_id"], stage);
        }
      }
      return stages;
    }

    /// <summary>
    /// Cold observable: nothing is sent until Subscribe, and every Subscribe sends a new request.
    /// </summary>
    private class StagesObservable : IObservable<List<object>>
    {
      private readonly StageSearchApi api;
      private readonly StageSearchApi.SearchContentEnum content;
      private readonly string path;
      private readonly Dictionary<string, string> data;
      /// <summary>
      /// Picks the stage list out of the parsed root; it runs once per response, just before
      /// OnNext.
      /// </summary>
      private readonly Func<Dictionary<string, object>, List<object>> listSelector;

      public StagesObservable(
        StageSearchApi api,
        StageSearchApi.SearchContentEnum content,
        string path,
        Dictionary<string, string> data,
        Func<Dictionary<string, object>, List<object>> listSelector)
      {
        this.api = api;
        this.content = content;
        this.path = path;
        this.data = data;
        this.listSelector = listSelector;
      }

      /// <summary>
      /// The cache is written before OnNext, so observers already see the stored root. Disposing
      /// the returned handle unsubscribes from the underlying request.
      /// </summary>
      public IDisposable Subscribe(IObserver<List<object>> observer)
      {
        return ObservableExtensions.Subscribe(ObservableApis.RequestWithAccessToken(this.path, this.data, SingletonMonoBehaviour<GameMaster>.Instance), root =>
        {
          this.api.cache[(int) this.content] = root;
          observer.OnNext(this.listSelector(root));
        }, error => observer.OnError(error), () => observer.OnCompleted());
      }
    }

    /// <summary>
    /// The numeric values are the cache keys, because StagesObservable casts the category to int.
    /// </summary>
    public enum SearchContentEnum
    {
      Unknown = -1,
      New = 0,
      Like = 1,
      Recommended = 2,
      Random = 3,
      Creator = 4,
      Favorite = 5,
      ChallengeHistory = 6,
      Follow = 7,
      Follower = 8,
      Official = 9,
      IdSearch = 10,
    }
  }
}
