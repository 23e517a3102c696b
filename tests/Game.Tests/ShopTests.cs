using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shop, the gacha, presents and notices, from MyPage as a registered player.</summary>
    public class ShopTests
    {
        static GameRun Registered()
        {
            var run = new GameRun();
            run.Register();
            run.Wait(60);
            return run;
        }

        static void OpenShop(GameRun run, string how, string tab)
        {
            run.Call(how);
            run.WaitForScene("Shop");
            if (tab != null) run.Until(() => GameObject.Find("ShopPanels/" + tab) != null, tab + " shows");
        }

        static void Click(GameRun run, string text)
        {
            run.Until(() => Object.FindObjectsOfType<UIButton>().Any(b => b.name == text || b.GetComponentsInChildren<UILabel>().Any(l => l.text == text)), text + " shows");
            run.Wait(40);
            run.Session.Click(text);
            run.Wait(2);
        }

        [Fact]
        public void ShopShowsOneTabAtATimeAndClosesBackToMyPage()
        {
            using (var run = Registered())
            {
                OpenShop(run, "MyPageLogic.OnClickShop", "TopPanel");
                OpenShop(run, "Header.OnClickAddGem", "MoneyPanel");
                Assert.Single(Object.FindObjectsOfType<Jallerio.Remake.UI.UiChanger>());
                Click(run, "closeButton");
                run.WaitForScene("MyPage");
            }
        }

        [Fact]
        public void CandyPurchaseFailsUnpaidAndGrantsNothing()
        {
            using (var run = Registered())
            {
                OpenShop(run, "Header.OnClickAddCoin", "MoneyPanel");
                run.Until(() => run.Find<Jallerio.Remake.Shop.MoneyItemUi>() != null, "candies listed");
                run.Call("MoneyItemUi.OnClickCallBack");
                Click(run, "generic_button_5");
                Assert.Contains(Object.FindObjectsOfType<DefaultDialog>(), d => d.lblTitle.text == "dialog_text_8");
                Click(run, "generic_button_5");
                run.Wait(30);
                Assert.Equal(0, run.Account(GameMaster.Instance.id).PaidCoins);
                Assert.Equal(100000, GameMaster.Coin);
            }
        }

        [Fact]
        public void MovieCandyRewardAddsFreeCoinsAndCountsTheWatch()
        {
            using (var run = Registered())
            {
                OpenShop(run, "Header.OnClickAddCoin", "MoneyPanel");
                Click(run, "paying_currency_purchase_screen_6");
                Click(run, "OK");
                Click(run, "generic_button_1");
                run.Until(() => GameMaster.Coin == 100300, "reward coins");
                Assert.Equal(100300, run.Account(GameMaster.Instance.id).FreeCoins);
                Assert.Equal("100,300", GameMaster.Header.lblCoin.text);
                Assert.Equal(1, PlayerPrefs.GetInt("videocd_candyshop_count"));
            }
        }

        [Fact]
        public void OrnamentIsBoughtForCoinsAndRefusedWhenShort()
        {
            using (var run = Registered())
            {
                OpenShop(run, "MyPageLogic.OnClickShop", "TopPanel");
                Click(run, "_ornamentButton");
                run.Until(() => run.Find<Jallerio.Remake.Shop.OrnamentItemUi>() != null, "ornaments listed");
                run.Call("OrnamentItemUi.OnButtonClick");
                Click(run, "generic_button_5");
                run.Until(() => GameMaster.Coin == 99995, "paid");
                Assert.Equal(1, run.Account(GameMaster.Instance.id).Items["101"]);
                Click(run, "generic_button_1");
                run.Until(() => run.Find<Jallerio.Remake.Shop.OrnamentItemUi>().GetComponentsInChildren<UILabel>().Any(l => l.text == "1/999"), "count shown");

                GameMaster.Coin = 3;
                run.Call("OrnamentItemUi.OnButtonClick");
                run.Until(() => run.Find<DefaultDialog>() != null, "short of coins");
                Assert.Equal(99995, run.Account(GameMaster.Instance.id).Coins);
            }
        }

        [Fact]
        public void GachaDrawChargesTheCostAndFillsThePresentBox()
        {
            using (var run = Registered())
            {
                var account = run.Account(GameMaster.Instance.id);
                int presents;
                lock (run.Session.Server.Store) presents = account.Presents.Count;
                run.Call("MyPageLogic.OnClickGatya");
                run.Until(() => run.Find<GachaPanel>() != null && run.Find<GachaPanel>().cost1.text == "300", "gacha costs");
                run.Call("GachaPanel.OnClickCoinGachaPlay1");
                run.Call("BuyConfirmDialog.OnClickNextButton");
                run.Until(() => run.Find<ItemDictionaryScrollUi>() != null, "result listed");
                Assert.Equal(99700, account.Coins);
                Assert.Equal(presents + 1, account.Presents.Count);
                Assert.Equal("99,700", GameMaster.Header.lblCoin.text);
            }
        }

        [Fact]
        public void PresentTakenBringsItsCoinsAndEmptiesTheBadge()
        {
            using (var run = Registered())
            {
                var account = run.Account(GameMaster.Instance.id);
                lock (run.Session.Server.Store) { account.Presents.Clear(); run.Session.Server.Store.Give(account, "147", 100, "LoginBonus1"); }
                run.Call("Header.OnClickPresent");
                run.Until(() => run.Find<PresentItem>() != null, "present listed");
                run.Call("PresentItem.OnClickGet");
                Click(run, "generic_button_1");
                run.Until(() => GameMaster.Coin == 100100 && !GameMaster.Header.lblPresentCount.transform.parent.gameObject.activeSelf, "coins arrive, badge empties");
                Assert.Empty(account.Presents);
                Assert.True(GameMaster.Header.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ReadingANoticeDropsTheBadgeAndTheLogListsTheWeek()
        {
            using (var run = Registered())
            {
                var badge = GameMaster.Header.Notice.NoticeCountLabel;
                run.Until(() => badge.text == "2", "two unread");
                run.Call("Notice.OnClickShowNoticePanel");
                run.Until(() => run.Find<NoticeItem>() != null, "notices listed");
                run.Call("NoticeItem.OnClickNotice");
                run.Until(() => badge.text == "1", "one unread");
                Assert.True(run.Find<NoticeDetailPanel>() != null);

                var server = run.Session.Server.Store;
                lock (server)
                {
                    server.Follows.Add(new GameServer.Follow { From = server.Create().Id, To = GameMaster.Instance.id, Created = System.DateTime.Now.AddDays(-1) });
                    server.Follows.Add(new GameServer.Follow { From = server.Create().Id, To = GameMaster.Instance.id, Created = System.DateTime.Now.AddDays(-9) });
                }
                run.Call("NoticePanel.ShowLog");
                run.Until(() => run.Find<NoticePanel>().gridContents.GetComponentsInChildren<LogItem>().Length == 1, "the week's follower in the log");
                Assert.Equal("Log_Follower_Done", run.Find<NoticePanel>().gridContents.GetComponentInChildren<LogItem>().lblValue.text);
            }
        }

        [Fact]
        public void HelpClosesWithItsWebViewAndTheBannersPageLeftAndRight()
        {
            using (var run = Registered())
            {
                run.Login();
                run.Call("MyPageLogic.OnClickHelpButton");
                run.Until(() => run.Find<WebViewPanel>() != null, "the help web view");
                Click(run, "closeButton");
                run.Wait(2);
                Assert.Null(run.Find<WebViewPanel>());
                Assert.Null(run.Find<HelpDialog>());

                var banner = GameMaster.Instance.slideBanner;
                run.Until(() => banner.gameObject.activeInHierarchy && banner.HasItems.Count == 2, "two banners");
                bool On(int i) => ((GameObject)typeof(Jallerio.Remake.UI.SlidePoint).GetField("_enableGameObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(banner.GetHasItem(i))).activeSelf;
                run.Until(() => On(0) && !On(1), "the first banner");
                run.Call("SlideBanner.ToRight");
                Assert.True(!On(0) && On(1));
                run.Call("SlideBanner.ToLeft");
                Assert.True(On(0) && !On(1));
            }
        }
    }
}
