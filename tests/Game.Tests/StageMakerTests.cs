using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The stage maker: my stages (Main), the editor (StageEdit), test play, worlds and the item dictionary.</summary>
    public class StageMakerTests
    {
        // The cell (5, 2) of an area-1 stage as the editor's camera shows it.
        const string CellX = "300", CellY = "228";
        const string Enemies = "2D UI/Logic/partsPanel/enemy/gird_enemy/";

        /// <summary>A registered player in Main, the edit tutorial closed.</summary>
        static void ToMain(GameRun run)
        {
            run.Register();
            run.Login();
            run.Wait(40);
            run.Call("MyPageLogic.OnClickEditTitle");
            run.WaitForScene("Main");
            run.Until(() => run.Find<TutorialPrefab>() != null, "the edit tutorial opens");
            run.Wait(2);
            run.Call("TutorialPrefab.Next");
            Assert.Equal(1, PlayerPrefs.GetInt("EditTutorial"));
            run.Wait(15);
        }

        /// <summary>Waits for the scene and its fade-in.</summary>
        static void Enter(GameRun run, string scene)
        {
            run.WaitForScene(scene);
            run.Wait(30);
        }

        static void NewStage(GameRun run, string name = null)
        {
            run.Call("MainLogic.OnClickAddStage");
            run.Wait(5);
            run.Call("MainLogic.OnClickSelectArea", "AreaType1");
            if (name != null) run.Set("MainLogic.inputStageName", name);
            run.Call("MainLogic.OnClickStageEditStart", "btnStageEditStart");
        }

        static void Place(GameRun run, string partsKey)
        {
            run.Call("StageEditLogic.clickEnemyButton");
            run.Call(Enemies + partsKey + "/ClickParts.OnClickParts");
            run.Session.Touch(CellX, CellY);
            run.Wait(2);
        }

        static string Cell(StageData stage) { return stage.data.Split('\n')[12].Split(',')[4]; }

        static string DialogTitle() { return Object.FindObjectOfType<DefaultDialog>()?.lblTitle.text; }

        [Fact]
        public void APartPlacedByTouchIsSavedAndComesBackAfterARestart()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                NewStage(run);
                Enter(run, "StageEdit");
                Place(run, "14");
                var logic = run.Find<StageEditLogic>();
                Assert.Equal("29", logic.InstalledEnemyValue.text);
                Assert.Equal("2", GameObject.Find(Enemies + "14").GetComponent<ClickParts>().countLabel.text);
                run.Call("StageEditLogic.OnClickClosePartsWindow");
                run.Call("StageEditLogic.clickEnemyButton");
                Assert.True(logic.partsPanel.activeSelf);
                run.Call("StageEditLogic.clickSettingButton");
                run.Session.Click("generic_button_1");
                run.WaitForScene("Main");

                run.Login();
                var stage = Assert.Single(GameMaster.GetMySaveData().MyStageDatas);
                Assert.Equal("Hanako's stage 1", stage.name);
                Assert.Equal("14", Cell(stage));
            }
        }

        [Fact]
        public void TheExtraPartsVideoOfferOkPlacesAPartBeyondTheOwnedCount()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                NewStage(run);
                Enter(run, "StageEdit");
                Place(run, "14");
                foreach (var x in new[] { "347", "394", "441" })
                {
                    run.Session.Touch(x, CellY);
                    run.Wait(2);
                }
                run.Until(() => run.Find<VideoRewardDialog>() != null, "the video offer (ad_004)");
                run.Wait(40);
                run.Session.Click("OK");
                run.Until(() => DialogTitle() == "ad_005", "the reward dialog");
                var logic = run.Find<StageEditLogic>();
                Assert.Equal("3", logic.selectParts.extraCountLabel.text);
                run.Session.Click("generic_button_1");
                run.Wait(30);

                run.Session.Touch("441", CellY);
                run.Wait(2);
                Assert.Equal("2", logic.selectParts.extraCountLabel.text);
                Assert.Equal("26", logic.InstalledEnemyValue.text);
                Assert.Null(run.Find<VideoRewardDialog>());
            }
        }

        /// <summary>A cleared stage of area 1 saved from its default map, a row's first cells replaced, and opened in the editor.</summary>
        static void EditSavedStage(GameRun run, int row, string[] cells, int seconds, string name)
        {
            WorldManager.CreateNewStage();
            WorldManager.GetStageData().area_type_no = 1;
            var rows = WorldManager.Instance.GetDefaultStage(1).Split('\n');
            rows[row] = string.Join(",", cells.Concat(rows[row].Split(',').Skip(cells.Length)));
            WorldManager.SaveMyStage(string.Join("\n", rows), WorldManager.Instance.GetDefaultStage(1, 2), seconds, name, true);
            run.Call("MainLogic.OnSelectedStageData", "0");
            run.Call("MainLogic.OnClickStageEdit");
            Enter(run, "StageEdit");
        }

        [Fact]
        public void AStageNameWithAnNGWordIsRefused()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                NewStage(run, "shitty stage");
                run.Wait(10);

                Assert.Equal("Main", PlayerLoop.ActiveScene);
                Assert.Equal("input_error", DialogTitle());
                Assert.Empty(GameMaster.GetMySaveData().MyStageDatas);
            }
        }

        [Fact]
        public void The31stEnemyIsRefusedWithItsDialog()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                PartsManager.SetMyParts("14", 40);
                EditSavedStage(run, 5, Enumerable.Repeat("14", 30).ToArray(), 300, "full");
                Assert.Equal("0", run.Find<StageEditLogic>().InstalledEnemyValue.text);

                Place(run, "14");

                Assert.Equal("dialog_text_11", DialogTitle());
                Assert.Equal("0", Cell(WorldManager.GetStageData()));
                Assert.Equal(30, run.Find<StageEditLogic>().GetInstalledEnemyCount());
            }
        }

        [Fact]
        public void AStageIsCopiedDeletedAndRenamedFromItsDetail()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                WorldManager.CreateNewStage();
                WorldManager.SaveMyStage(WorldManager.Instance.GetDefaultStage(1), WorldManager.Instance.GetDefaultStage(1, 2), 300, "first", true);
                run.Call("MainLogic.OnSelectedStageData", "0");
                run.Call("MainLogic.OnClickStageCopy");
                run.Session.Click("generic_button_1");
                run.Until(() => WorldManager.GetMyStageDatas().Count == 2, "the copy is added");
                run.Call("MainLogic.OnSelectedStageData", "1");
                run.Call("MainLogic.OnClickStageDelete");
                run.Session.Click("generic_button_1");
                run.Until(() => WorldManager.GetMyStageDatas().Count == 1, "the copy is deleted");
                run.Call("MainLogic.OnSelectedStageData", "0");
                run.Set("MainLogic.inputDetailStageName", "Renamed");
                run.Call("MainLogic.OnClickStageEdit");
                Enter(run, "StageEdit");

                GameMaster.LoadingSaveData();
                WorldManager.SelectMyStageData(0);
                Assert.Equal("Renamed", WorldManager.GetStageName());
            }
        }

        [Fact]
        public void ATestPlayReachingTheGoalMarksTheStageCleared()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                NewStage(run);
                Enter(run, "StageEdit");
                run.Call("StageEditLogic.clickPlayButton");
                Enter(run, "Level");
                run.Contact("Player/playerBody", "GoalBlock");
                run.Until(() => DialogTitle() == "edit_screen_test_play_stage_clear_1", "the clear dialog opens");

                GameMaster.LoadingSaveData();
                Assert.Equal(1, GameMaster.GetMySaveData().MyStageDatas[0].cleared);
                run.Session.Click("edit_screen_test_play_suspend_screen_3");
                Enter(run, "StageEdit");
            }
        }

        [Fact]
        public void InATestPlayARiderOfTheFallingBlockFallsOutAndDiesAndTimeUpKillsToo()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                EditSavedStage(run, 12, new[] { "0", "0", "0", "0", "64" }, 12, "short");
                run.Call("StageEditLogic.clickPlayButton");
                Enter(run, "Level");
                Assert.True(run.Find<GameStatusHeader>().btnPause.gameObject.activeInHierarchy);
                var player = run.Find<PlayerControl>();

                run.Contact("Player/playerFoot", "LevelView/64/Top");
                Assert.Equal("64", player.transform.parent.name);
                run.Session.Uncontact("playerFoot", "LevelView/64/Top");
                Assert.Null(player.transform.parent);
                run.Contact("Player/playerFoot", "LevelView/64/Top");
                run.Until(() => player.transform.position.y < 0, "the block takes the player down");
                run.Contact("playerBody", "Remover");
                run.Until(() => DialogTitle() == "game_play_screen_game_over_1", "falling out ends the play");

                run.Session.Click("edit_screen_test_play_suspend_screen_2");
                run.Until(() => run.Find<PlayerControl>() != player && GameManager.IsPlaying(), "the play starts again");
                run.Until(() => DialogTitle() == "game_play_screen_game_over_1", "time-up ends the play");
                Assert.True(run.Find<PlayerControl>().isDied);
            }
        }

        [Fact]
        public void AWorldOfAClearedStageIsUploadedListedAndStopped()
        {
            using (var run = new GameRun())
            {
                ToMain(run);
                WorldManager.CreateNewStage();
                WorldManager.GetStageData().area_type_no = 1;
                WorldManager.SaveMyStage(WorldManager.Instance.GetDefaultStage(1), WorldManager.Instance.GetDefaultStage(1, 2), 300, "first", true);
                WorldManager.SetCleared(0);
                run.Call("MainLogic.OnClickWorldSet");
                run.Until(() => run.Find<ClickMyStage>() != null, "the world dialog opens");
                run.Call("0/ClickMyStage.OnClickStage");
                run.Call("ClickSetStage.OnClickStage");
                run.Set("MainLogic.inputWorldName", "My world");
                run.Call("MainLogic.OnClickWorldNameSet");
                run.Call("MainLogic.OnClickUploadGame");
                run.Wait(2);
                run.Session.Click("OK");
                var store = run.Session.Server.Store;
                run.Until(() => GameMaster.UploadCount == 1, "the world is uploaded");
                lock (store) Assert.Equal("My world", store.Games["1"]["name"]);

                run.WaitForScene("Main");
                run.Call("MainLogic.OnClickPublishStage");
                run.Until(() => run.Find<WorldSelectItem>() != null, "my world is listed");
                Assert.Equal("ID:1", run.Find<WorldSelectItem>().lblStageId.text);
                run.Call("MainLogic.OnClickDeleteArea");
                run.Session.Click("PublicWorldItem(Clone)");
                run.Session.Click("generic_button_1");
                run.Until(() => run.Find<WorldSelectItem>() == null, "the row leaves");
                lock (store) Assert.Equal("0", store.Games["1"]["status"]);
            }
        }

        [Fact]
        public void TappingANewPartInTheDictionaryShowsItClearsItsNewMarkAndClosesForTheNext()
        {
            using (var run = new GameRun())
            {
                run.Register();
                PartsManager.AddMyParts("15");
                run.Call("MyPageLogic.OnClickDictionary");
                run.WaitForScene("Dictionary");
                run.Until(() => Object.FindObjectsOfType<ItemDictionaryScrollUi>().Length == 2, "the icons are listed");
                Assert.Equal(2, Object.FindObjectsOfType<UILabel>().Count(l => l.text == "NEW"));
                void Tap(string key) { Object.FindObjectsOfType<ItemDictionaryScrollUi>().Single(i => i.Item.PartsKey == key).transform.Find("_iconButton").SendMessage("OnClick"); }
                string Shown() { return run.Find<Jallerio.Remake.ItemDictionary.ItemDictionary>().GetComponentsInChildren<UILabel>().Select(l => l.text).First(t => t.Length > 0); }

                Tap("14");

                Assert.Equal("mascot_14", Shown());
                Assert.Equal(1, Object.FindObjectsOfType<UILabel>().Count(l => l.text == "NEW"));
                GameMaster.LoadingSaveData();
                Assert.False(PartsManager.GetMyParts("14").isNew);

                run.Find<Jallerio.Remake.ItemDictionary.ItemDictionary>().transform.Find("closeButton").SendMessage("OnClick");
                run.Wait(1);
                Assert.Null(run.Find<Jallerio.Remake.ItemDictionary.ItemDictionary>());
                Tap("15");
                Assert.Equal("mascot_15", Shown());
            }
        }
    }
}
