using System.Linq;
using Jallerio.Remake.Profile;
using Jallerio.Remake.StageSelect;
using UniRx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The header's profile panel: name, follows, achievements; the creator ranking.</summary>
    public class ProfileTests
    {
        static string Label(string name)
        {
            return Object.FindObjectsOfType<UILabel>().Where(l => l.name == name).Select(l => l.text).FirstOrDefault();
        }

        static void OpenProfile(GameRun run)
        {
            run.Until(() => run.Find<MyPageLogic>().startPanel == null, "the title is gone");
            run.Call("MyPageLogic.OnClickMyPage");
            run.Until(() => Object.FindObjectsOfType<AchievementItemUi>().Length > 0, "the profile and its achievements are shown");
        }

        [Fact]
        public void AnInvalidNameIsRefusedAndAValidOneIsSavedSentAndShown()
        {
            using (var run = new GameRun())
            {
                run.Register();
                OpenProfile(run);
                var account = run.Account(GameMaster.Instance.id);
                run.Call("NewMyPagePanel.OnClickUserNameDetail");
                run.Set("ChangeUserName.InputName", "ばかやろう");
                run.Call("ChangeUserName.OnClickNameRegister");
                Assert.Equal("input_error", Label("LabelError"));

                run.Set("ChangeUserName.InputName", "Yamada Hanako-chan");
                run.Call("ChangeUserName.OnClickNameRegister");
                run.Until(() => Label("_playerName") == "Yamada Hanako-chan", "the panel shows the new name");
                Assert.Equal("Yamada Hanako-chan", account.Nickname);
                Assert.Equal(2, account.Achievements[1].Progress);
                Assert.Equal("Yamada Hanako-chan", GameMaster.Instance.user_name);
            }
        }

        [Fact]
        public void FollowingBackAFollowerChangesBothPlayersCounts()
        {
            using (var run = new GameRun())
            {
                run.Register();
                var store = run.Session.Server.Store;
                GameServer.Account other;
                lock (store)
                {
                    other = store.Create();
                    other.Nickname = "Taro";
                    store.Follows.Add(new GameServer.Follow { From = other.Id, To = GameMaster.Instance.id });
                }
                OpenProfile(run);
                Assert.Equal("0", Label("_followNumber"));
                Assert.Equal("1", Label("_followerNumber"));

                run.Call("NewMyPagePanel.OnClickFriendDetail");
                run.Until(() => run.Find<FollowFollowerPopUp>() != null, "the follow popup");
                run.Call("FollowFollowerPopUp.SetFollower");
                run.Until(() => Label("lblCreatorName") == "Taro", "the follower's row");
                run.Call("MyPageFollowingSelectItem.OnClickFollowing");
                run.Until(() => { lock (store) return store.Follows.Count(f => f.To == other.Id) == 1; }, "the follow is kept");

                run.Call("NewMyPagePanel.Close");
                run.Call("MyPageLogic.OnClickMyPage");
                run.Until(() => Label("_followNumber") == "1", "my follows count the new one");
                Assert.Equal("1", Label("_followerNumber"));
            }
        }

        [Fact]
        public void AReachedAchievementIsClaimedOnceIntoThePresentBox()
        {
            using (var run = new GameRun())
            {
                run.Register();
                OpenProfile(run);
                var account = run.Account(GameMaster.Instance.id);
                Assert.Equal("1", Label("achieveCount"));
                var row = Object.FindObjectsOfType<AchievementItemUi>().Single(r => r.Item.Id == 1);
                Assert.Equal("001/001", row.GetComponentsInChildren<UILabel>().Single(l => l.name == "_progressCountLabel").text);

                row.OnclickEvent();
                run.Until(() => Object.FindObjectsOfType<UILabel>().Any(l => l.text == "OK"), "the reward dialog");
                run.Session.Click("OK");
                run.Until(() => Object.FindObjectsOfType<AchievementItemUi>().All(r => r.Item.Id != 1), "the claimed row leaves the list");
                Assert.Single(account.Presents, p => p.ItemId == "148" && p.Num == 10);
                Assert.Null(Label("achieveCount"));

                row.OnclickEvent();
                run.Until(() => Object.FindObjectsOfType<UILabel>().Any(l => l.text == "exception_screen_1"), "the second claim is refused");
                Assert.Single(account.Presents, p => p.ItemId == "148" && p.Num == 10);

                Object.FindObjectsOfType<AchievementItemUi>().First(r => r.Item.Id != 1).OnclickEvent();
                run.Until(() => run.Find<AchievementProgressPanel>() != null, "an unreached row shows its progress");
                Assert.Equal("x 3", run.Find<AchievementProgressPanel>().rewardNum.text);
            }
        }

        [Fact]
        public void TheCreatorRankingOrdersPlayersByFollowers()
        {
            using (var run = new GameRun())
            {
                run.Register();
                var store = run.Session.Server.Store;
                long first, second;
                lock (store)
                {
                    var a = store.Create();
                    var b = store.Create();
                    store.Follows.Add(new GameServer.Follow { From = a.Id, To = b.Id });
                    store.Follows.Add(new GameServer.Follow { From = GameMaster.Instance.id, To = b.Id });
                    store.Follows.Add(new GameServer.Follow { From = b.Id, To = a.Id });
                    first = b.Id;
                    second = a.Id;
                }
                System.Collections.Generic.List<object> rankings = null;
                new StageSearchApi().Creator().Subscribe(list => rankings = list);
                run.Until(() => rankings != null, "the ranking is answered");

                var rows = rankings.Cast<System.Collections.Generic.Dictionary<string, object>>().ToList();
                Assert.Equal(new[] { "" + first, "" + second }, rows.Select(r => (string)r["user_id"]));
                Assert.Equal(new[] { "1", "2" }, rows.Select(r => (string)r["rank"]));
                Assert.Equal(new[] { "2", "1" }, rows.Select(r => (string)r["follow_count"]));
                Assert.Equal(new[] { "1", "0" }, rows.Select(r => (string)r["follow"]));
            }
        }
    }
}
