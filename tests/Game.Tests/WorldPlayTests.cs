using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jallerio.Remake.StageSelect;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Others' worlds: search (Select), playing a world to World Clear, official stages offline.</summary>
    public class WorldPlayTests
    {
        /// <summary>A world of two plain stages uploaded by a first player; then a second player, registered on the same server,
        /// in Select with the world tutorial closed.</summary>
        static GameRun ToSelect()
        {
            var folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            using (var owner = new GameRun(Path.Combine(folder, "owner"), Path.Combine(folder, "store.json")))
            {
                owner.Register();
                var world = (IDictionary)Json.Deserialize((string)((IDictionary)StageSearchApi.OfficialStages()["1"])["games"]);
                ((IList)world["StageDatas"]).Add(((IList)world["StageDatas"])[0]);
                ApiManager.Request(GameMaster.Instance, "/games/upload", new Dictionary<string, string>
                    { { "access_token", GameMaster.Instance.access_token }, { "name", "Two Steps" }, { "stage_count", "1_1_" }, { "binary", Json.Serialize(world) } });
                owner.Until(() => File.ReadAllText(owner.ServerStore).Contains("Two Steps"), "the world is uploaded");
            }
            var run = new GameRun(folder, Path.Combine(folder, "store.json"));
            run.Register();
            run.Login();
            run.Wait(40);
            run.Call("MyPageLogic.OnClickPlayTitle");
            run.WaitForScene("Select");
            run.Until(() => run.Find<TutorialPrefab>() != null, "the world tutorial opens");
            run.Call("TutorialPrefab.Next");
            run.Until(() => run.Find<WorldSelectItem>() != null && !FadeManager.IsFading, "the new worlds are listed");
            return run;
        }

        static Dictionary<string, object> World(GameRun run) { lock (run.Session.Server.Store) return run.Session.Server.Store.Games["1"]; }

        /// <summary>The listed world played through both its stages to World Clear, its coins counted.</summary>
        static void PlayToWorldClear(GameRun run)
        {
            run.Session.Click("playButton");
            StageLogic logic = null;
            for (int stage = 0; stage < 2; stage++)
            {
                run.Until(() => run.Find<StageLoading>() != null && run.Find<StageLogic>() != logic && !FadeManager.IsFading, "the stage loads");
                logic = run.Find<StageLogic>();
                Assert.Equal(stage, WorldManager.GetStageIndex());
                Assert.Equal("ID:1", run.Find<WorldDetailPanel>().GetComponentInChildren<WorldSelectItem>().lblStageId.text);
                run.Call("StageLoading.OnClickGameStart");
                run.Until(() => GameManager.IsPlaying(), "the stage starts");
                run.Contact("Player/playerBody", "GoalBlock");
            }
            run.WaitForScene("WorldClear");
            run.Tap();
            run.Until(() => run.Find<WorldClearLogic>().btnReturn.GetComponent<Collider>().enabled, "the coins are counted");
        }

        [Fact]
        public void AnotherPlayersWorldIsListedAsNewAndFoundByItsIdOnly()
        {
            using (var run = ToSelect())
            {
                var row = run.Find<WorldSelectItem>();
                Assert.Equal(new[] { "Two Steps", "ID:1", "0", "-" }, new[] { row.lblTitle.text, row.lblStageId.text, row.lblPlayCount.text, row.lblClearPercent.text });
                var id = run.Find<SearchManagement>().idsearchLabel.GetComponent<UIInput>();

                id.value = "99";
                run.Session.Click("idSearchButton");
                run.Until(() => run.Find<WorldSelectItem>() == null, "no world has that id");
                id.value = "1";
                run.Session.Click("idSearchButton");
                run.Until(() => run.Find<WorldSelectItem>() != null, "the world of that id is listed");
            }
        }

        [Fact]
        public void AWorldPlayedThroughItsStagesPaysItsBonusesAndStoresItsPlayClearAndLike()
        {
            using (var run = ToSelect())
            {
                PlayToWorldClear(run);
                Assert.Equal(5, GameMaster.Instance.Stamina);
                run.Call("WorldClearLogic.OnClickLike");
                run.Until(() => run.Find<WorldClearLogic>().lblFollow.text == "1", "the like counts");

                // 100 for the stage, 100 each for the first play, best time and first clear, and the world's first clear: 100 a play.
                run.Until(() => run.Account(GameMaster.Instance.id).Coins == 100500, "the coins are paid");
                Assert.True(GameMaster.Coin >= 100500);
                var world = World(run);
                Assert.Equal(new object[] { "1", "1", "1" }, new[] { world["play_count"], world["clear_count"], world["like_count"] });
                Assert.Equal("1", run.Account(GameMaster.Instance.id).Favorites);
            }
        }

        [Fact]
        public void AVideoOnTheWorldDetailAddsALifeForThePlay()
        {
            using (var run = ToSelect())
            {
                run.Session.Click("playButton");
                run.Until(() => run.Find<WorldDetailPanelVideoButton>() != null && !FadeManager.IsFading, "the world detail opens");
                Assert.Equal(3, GameManager.Instance.Lives);

                run.Call("StageLogic/loadingPanel/worldDetailPanel/button/UIEventTrigger.OnClick");
                run.Until(() => run.Find<VideoRewardDialog>() != null, "the video offer opens");
                run.Wait(40);
                run.Session.Click("OK");
                run.Until(() => run.Find<DefaultDialog>()?.lblTitle.text == "ad_007", "the extra life is told");
                Assert.Equal(4, GameManager.Instance.Lives);
                run.Call("StageLoading.OnClickGameStart");
                run.Until(() => GameManager.IsPlaying(), "the stage starts");
                Assert.Equal(3, run.Find<GameStatusHeader>().lifes.Count(l => l.gameObject.activeSelf));
            }
        }

        [Fact]
        public void WithNoStaminaTheWorldIsNotPlayedAndTheShopIsOffered()
        {
            using (var run = ToSelect())
            {
                GameMaster.Instance.Stamina = 0;
                run.Session.Click("playButton");
                run.Until(() => run.Find<DefaultDialog>()?.lblTitle.text == "not_enought_stamina", "the stamina dialog opens");
                run.Wait(30);
                Assert.Equal("Select", PlayerLoop.ActiveScene);
                Assert.Empty(run.Session.Server.PlayLogs);

                run.Session.Click("generic_button_5");
                run.WaitForScene("Shop");
                run.Until(() => GameObject.Find("ShopPanels/StaminaPanel") != null, "the stamina tab");
                run.Session.Click("closeButton");
                run.WaitForScene("Select");
            }
        }

        [Fact]
        public void ABadReportCountsOnce()
        {
            using (var run = ToSelect())
            {
                PlayToWorldClear(run);
                for (int i = 0; i < 2; i++)
                {
                    run.Call("WorldClearLogic.OnClickBad");
                    run.Session.Click("generic_button_1");
                    run.Wait(10);
                }
                Assert.False(run.Find<WorldClearLogic>().btnBad.GetComponent<Collider>().enabled);
                Assert.Equal("1", World(run)["bad_count"]);
            }
        }

        [Fact]
        public void AnOfficialStagePlayedOfflineSendsNothingAndPaysNothing()
        {
            using (var run = new GameRun())
            {
                run.Register();
                run.Call("MyPageLogic.OnClickOfflineMode");
                run.WaitForScene("Select");
                run.Until(() => run.Find<Jallerio.Remake.StageSelect.Official.OfficialSelectItem>() != null && !FadeManager.IsFading, "the official stages are listed");
                var written = File.GetLastWriteTimeUtc(run.ServerStore);

                run.Session.Click("OfficialSelectItem(Clone)");
                run.WaitForScene("Level");
                run.Until(() => GameManager.IsPlaying(), "the stage starts at once");
                run.Contact("Player/playerBody", "GoalBlock");
                run.WaitForScene("WorldClear");
                run.Until(() => run.Find<WorldClearLogic>().Offline.activeSelf, "the offline result shows");
                run.Tap();
                run.WaitForScene("Select");

                Assert.Equal(100000, GameMaster.Coin);
                Assert.Equal(written, File.GetLastWriteTimeUtc(run.ServerStore));
            }
        }
    }
}
