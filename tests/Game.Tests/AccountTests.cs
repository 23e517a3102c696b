using System.IO;
using System.Linq;
using UnityEngine;
using UniRx;
using Xunit;

namespace Game.Tests
{
    /// <summary>The title screen, the account (register, login, takeover), the menu and the service check, against the server stand-in.</summary>
    public class AccountTests
    {
        [Fact]
        public void FirstRunLoadsTheItemMasterAndAsksForTheTutorial()
        {
            using (var run = new GameRun())
            {
                run.AcceptTerms();
                run.WaitForScene("MyPage");
                run.WaitForScene("Tutorial");

                Assert.True(GameMaster.Instance.ItemList.ContainsKey("14"));
                Assert.NotNull(PartsManager.ItemMasterByPartsKey("14"));
                Assert.True(GameMaster.IsProvisional);
            }
        }

        [Fact]
        public void HomeTutorialRegistersTheNameTypedLogsInAndGivesTheStartCoins()
        {
            using (var run = new GameRun())
            {
                run.ToHomeTutorial();
                run.TypeName("ばかやろう");
                Assert.NotNull(GameObject.Find("Tutorial_Home(Clone)/Page1/ngContains"));
                Assert.Equal("", GameMaster.Instance.CreatorName);
                run.TypeName("Hanako");
                Assert.Equal("Hanakoさん よろしくね！", run.Find<NameView>().name.text);
                run.Call("TutorialPrefab.Next");
                run.Until(() => GameMaster.IsLogin && GameMaster.Coin == 100000, "registered, logged in, start coins");

                Assert.False(GameMaster.IsProvisional);
                var account = run.Account(GameMaster.Instance.id);
                Assert.Equal("Hanako", account.Nickname);
                Assert.Equal("Hanako", GameMaster.Instance.user_name);
                Assert.Equal(account.DeviceId, GameMaster.Instance.device_id);
                Assert.Equal(GameMaster.Instance.secret_key, account.SecretKey);
                Assert.Equal(100000, account.FreeCoins);
                Assert.Equal(0, account.PaidCoins);
                Assert.Equal("100,000", GameMaster.Header.lblCoin.text);
                Assert.Equal(6, GameMaster.Instance.Stamina);

                GameMaster.LoadingSaveData();
                Assert.Equal(account.Id, GameMaster.Instance.id);
                Assert.False(GameMaster.IsProvisional);
            }
        }

        [Fact]
        public void NextStartLogsInFromTheTitleAndFetchesGiftsAchievementsAndBanners()
        {
            using (var run = new GameRun())
            {
                run.Register();
                run.Login();

                Assert.Equal("100,000", GameMaster.Header.lblCoin.text);
                Assert.Equal("1", GameMaster.Header.lblPresentCount.text);
                Assert.NotEmpty(GameMaster.achievementData);
                run.Until(() => GameMaster.Instance.slideBanner.List.Count > 0, "banners load");
            }
        }

        [Fact]
        public void MenuPublishesATakeoverCodeChangesTheCharacterAndOptionsHoldAfterARestart()
        {
            using (var run = new GameRun())
            {
                run.Register();
                run.Login();
                run.Call("Header.OnClickMenu");
                run.Call("MenuPanel.OnClickMenu", "0");
                run.Wait(2);
                run.Set("MenuPanel._password", "abcd1234");
                run.Call("CautionDialog.OnClickNextButton");
                var account = run.Account(GameMaster.Instance.id);
                run.Until(() => account.Passcode != null && UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == account.Passcode), "the code is shown");

                run.Call("MenuPanel.OnClickMenu", "5");
                run.Call("MenuPanel.OnClickChangeCharacter", "Nazuna");
                run.Until(() => GameMaster.CharacterId == 34, "character changed");
                Assert.Equal(34, account.CharacterId);

                run.Call("MenuPanel.OnClickMenu", "4");
                run.Set("OptionsSettingPanel.sliderBGM", "0.25");
                run.Set("OptionsSettingPanel.sliderSE", "0.5");
                run.Call("OptionsSettingPanel.ChangeJapanese");
                run.Call("MenuPanel.OnClickMenu", "4");

                run.Start();
                run.WaitForScene("Splash");
                Assert.Equal(0.25f, SoundManager.VolumeBGM);
                Assert.Equal(0.5f, SoundManager.VolumeSE);
                Assert.Equal("Japanese", Localization.language);
            }
        }

        [Fact]
        public void TakeoverOnAFreshDeviceLogsInAsThePlayerAndAWrongCodeLogsNobodyIn()
        {
            string code, server;
            long id;
            using (var deviceA = new GameRun())
            {
                deviceA.Register();
                id = GameMaster.Instance.id;
                var account = deviceA.Account(id);
                lock (deviceA.Session.Server.Store) { account.Passcode = "code123456"; account.Password = "abcd1234"; account.PasscodeExpires = System.DateTime.Now.AddDays(1); }
                code = account.Passcode;
                server = Path.Combine(Path.GetTempPath(), "game-test-server-" + System.Guid.NewGuid().ToString("N") + ".json");
                File.Copy(deviceA.ServerStore, server);
                deviceA.Session.Server.StoreFile = null;
                lock (deviceA.Session.Server.Store) File.WriteAllText(server, deviceA.Session.Server.Store.Save());
            }
            using (var deviceB = new GameRun(serverStore: server))
            {
                deviceB.AcceptTerms();
                deviceB.WaitForScene("MyPage");
                deviceB.Call("MyPageLogic.OnClickTakeover");
                deviceB.Set("TakeoverPanel.inputCode", "wrong12345");
                deviceB.Set("TakeoverPanel.inputPassword", "abcd1234");
                deviceB.Call("TakeoverPanel.OnClickDone");
                deviceB.Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "exception_screen_1"), "the error dialog");
                Assert.True(GameMaster.IsProvisional);
                Assert.False(GameMaster.IsLogin);

                deviceB.Set("TakeoverPanel.inputCode", code);
                deviceB.Call("TakeoverPanel.OnClickDone");
                deviceB.Until(() => GameMaster.IsLogin, "logged in as the player");
                Assert.Equal(id, GameMaster.Instance.id);
                Assert.False(GameMaster.IsProvisional);
                Assert.Equal(100000, GameMaster.Coin);
            }
            File.Delete(server);
        }

        [Fact]
        public void MaintenanceShowsTheMaintenanceDialogInsteadOfLoggingIn()
        {
            using (var run = new GameRun())
            {
                run.Register();
                var check = Path.Combine(run.DataFolder, "service-check.json");
                File.WriteAllText(check, "{\"status\":\"101\",\"update\":\"1\",\"version\":\"1.0.0\",\"message\":\"back soon\"}");
                run.Start();
                run.Session.Server.ServiceCheckFile = check;
                run.WaitForScene("Splash");
                run.Tap();
                run.WaitForScene("MyPage");

                run.Call("MyPageLogic.OnClickStart");
                run.Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "back soon"), "the maintenance dialog");
                run.Wait(30);
                Assert.False(GameMaster.IsLogin);

                File.WriteAllText(check, "{\"status\":\"100\",\"update\":\"1\",\"version\":\"1.0.0\",\"message\":\"\"}");
                run.Session.Click("OK");
                run.Until(() => GameMaster.IsLogin, "the check passes on OK and the login goes on");
            }
        }
    }
}

namespace Game.Tests
{
    /// <summary>The client's requests: ApiManager's failure path, ObservableApis' access token, sealed requests read by the server.</summary>
    public class ApiTests
    {
        [Fact]
        public void ASpendLargerThanTheBalanceIsRefusedAndTheHeaderKeepsItsCoins()
        {
            using (var run = new GameRun())
            {
                run.Register();
                run.Wait(60);
                System.Exception refused = null;
                GameMaster.Instance.ConsumeCoinsAsync(100001, "test").Subscribe(_ => { }, e => refused = e);
                run.Until(() => refused != null, "the spend is refused");
                Assert.Equal(100000, run.Account(GameMaster.Instance.id).FreeCoins);
                Assert.Equal("100,000", GameMaster.Header.lblCoin.text);

                GameMaster.Instance.ConsumeCoinsAsync(2500, "test").Subscribe();
                run.Until(() => GameMaster.Header.lblCoin.text == "97,500", "the spend is taken");
                Assert.Equal(97500, run.Account(GameMaster.Instance.id).FreeCoins);
            }
        }

        [Fact]
        public void AchievementProgressAdvancesTheTypeTheClientSent()
        {
            using (var run = new GameRun())
            {
                run.Register();
                var account = run.Account(GameMaster.Instance.id);
                run.Until(() => account.Achievements.ContainsKey(1), "the tutorial's name achievement (type 99)");

                GameMaster.Instance.UpdateAchievement(GameMaster.Achievement.WatchVideo, 1).Subscribe();
                run.Until(() => account.Achievements.ContainsKey(5), "the video achievement (type 4)");
                Assert.Equal(1, account.Achievements[5].Progress);
                Assert.Equal(new[] { 1, 5 }, account.Achievements.Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void AServerErrorShowsTheRetryDialogAndTheRetrySendsAgain()
        {
            using (var run = new GameRun())
            {
                run.Register();
                var token = GameMaster.Instance.access_token;
                GameMaster.achievementData = null;
                GameMaster.Instance.access_token = "not-a-token";

                run.Find<MyPageLogic>().GetAchievement();
                run.Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "exception_screen_1"), "the connection error dialog");
                Assert.Null(GameMaster.achievementData);

                GameMaster.Instance.access_token = token;
                run.Session.Click("edit_screen_test_play_suspend_screen_2");
                run.Until(() => GameMaster.achievementData != null, "the retry is answered");

                // a sealed request's retry is sealed once, from the fields the player sent
                run.Wait(40);
                token = GameMaster.Instance.access_token;
                GameMaster.Instance.access_token = "not-a-token";
                GameMaster.Instance.UpdateAchievement(GameMaster.Achievement.WatchVideo, 1).Subscribe(_ => { }, _ => { });
                run.Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "exception_screen_1"), "the connection error dialog");
                GameMaster.Instance.access_token = token;
                run.Session.Click("edit_screen_test_play_suspend_screen_2");
                var account = run.Account(GameMaster.Instance.id);
                run.Until(() => account.Achievements.ContainsKey(5) && account.Achievements[5].Progress == 1, "the sealed retry is answered");
            }
        }

        [Fact]
        public void ObservableApisKeepTheAccessTokenTheServerReturns()
        {
            using (var run = new GameRun())
            {
                run.Register();
                run.Wait(60); // the tutorial's last requests (achievement progress) are answered first
                var before = GameMaster.Instance.access_token;
                ObservableApis.CoinsNode coins = null;

                ObservableApis.FetchCoins(GameMaster.Instance, "android").Subscribe(result => coins = result);
                run.Until(() => coins != null, "the coins are answered");

                Assert.Equal(100000, coins.FreeCoins);
                Assert.NotEqual(before, GameMaster.Instance.access_token);
                Assert.Equal(run.Account(GameMaster.Instance.id).AccessToken, GameMaster.Instance.access_token);
            }
        }
    }
}
