using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The boot path: initGame, the splash and its terms, the provisional save, MyPage.</summary>
    public class BootTests
    {
        static void AcceptTerms(GameRun run)
        {
            run.WaitForScene("Splash");
            run.Call("SplashLogic.ShowFinishLogo");
            run.Call("SplashLogic.OnClickMessageOK");
            run.Set("SplashLogic.toggleTerm", "true");
            run.Call("SplashLogic.OnClickTermOK");
            run.WaitForScene("MyPage");
        }

        [Fact]
        public void FirstRunAcceptsTermsRegistersProvisionallyAndReachesMyPage()
        {
            using (var run = new GameRun())
            {
                Assert.False(GameMaster.IsRegistedUser());
                AcceptTerms(run);

                Assert.True(GameMaster.IsProvisional);
                Assert.Equal(33, GameMaster.CharacterId);
                var parts = Assert.Single(GameMaster.MyPartsDatas);
                Assert.Equal("14", parts.partsKey);
                Assert.Equal(3, parts.count);
                var save = Path.Combine(run.DataFolder, "datas", "savedata-1.bin");
                Assert.True(File.Exists(save));
                Assert.DoesNotContain("partsKey", File.ReadAllText(save));
            }
        }

        [Fact]
        public void TermsRefusedWithoutTheToggleShowTheAttention()
        {
            using (var run = new GameRun())
            {
                run.WaitForScene("Splash");
                run.Call("SplashLogic.ShowFinishLogo");
                run.Call("SplashLogic.OnClickMessageOK");
                var splash = run.Find<SplashLogic>();
                Assert.False(splash.lblTermAttention.enabled);

                run.Call("SplashLogic.OnClickTermOK");
                run.Wait(30);

                Assert.True(splash.lblTermAttention.enabled);
                Assert.Equal("Splash", PlayerLoop.ActiveScene);
                Assert.False(GameMaster.IsRegistedUser());
            }
        }

        [Fact]
        public void SecondRunReadsTheSaveBackAndATapGoesToMyPage()
        {
            using (var run = new GameRun())
            {
                AcceptTerms(run);
                PlayerLoop.Reset();
                run.Start();
                run.WaitForScene("Splash");
                Assert.True(GameMaster.IsRegistedUser());

                Input.SetMouseButton(0, true);
                run.Wait(1);
                Input.SetMouseButton(0, false);
                run.WaitForScene("MyPage");

                Assert.Equal(33, GameMaster.CharacterId);
                Assert.Equal(3, GameMaster.MyPartsDatas.Single(p => p.partsKey == "14").count);
            }
        }

        [Fact]
        public void SaveDataRoundTripsThroughTheEncryptedFileFloatsIncluded()
        {
            using (var run = new GameRun())
            {
                run.WaitForScene("Splash");
                GameMaster.ProvisionalRegister(PlayerType.Nazuna);
                GameMaster.GetMySaveData().MyStageDatas.Add(new StageData { start_x = 1.25f, start_y = -3.5f, name = "ステージ" });
                GameMaster.Coin = 1234;
                Assert.True(GameMaster.SetSaveData());

                GameMaster.LoadingSaveData();

                var loaded = GameMaster.GetMySaveData();
                Assert.Equal(34, loaded.character_id);
                Assert.Equal(1234, loaded.coin);
                var stage = Assert.Single(loaded.MyStageDatas);
                Assert.Equal(1.25f, stage.start_x);
                Assert.Equal(-3.5f, stage.start_y);
                Assert.Equal("ステージ", stage.name);
            }
        }
    }
}
