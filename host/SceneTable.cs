// The scene table: what each scene holds that the game's code looks up (objects by name or tag, and the logic
// classes), and the prefabs the scene's objects refer to. No scene files: nothing else is in a scene.
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class SceneTable
    {
        public static void Register()
        {
            PlayerLoop.RegisterScene("initGame", InitGame);
            PlayerLoop.RegisterScene("Splash", Splash);
            PlayerLoop.RegisterScene("MyPage", MyPage);
            PlayerLoop.RegisterScene("Tutorial", () => { Camera(); Logic<GotoFirestStage>(); });
            PlayerLoop.RegisterScene("Level", Level);
            PlayerLoop.RegisterScene("Main", StageMaker);
            PlayerLoop.RegisterScene("StageEdit", StageEdit);
            PlayerLoop.RegisterScene("Dictionary", Dictionary);
            PlayerLoop.RegisterScene("Shop", Shop);
            // Loaded by SelectLogic (a player not yet registered) and StageLogic (story and event stages); no logic of the game runs in them.
            PlayerLoop.RegisterScene("Profile", () => Camera());
            PlayerLoop.RegisterScene("Journey", () => Camera());
            PlayerLoop.RegisterScene("Select", Select);
            PlayerLoop.RegisterScene("WorldClear", WorldClear);
        }

        /// <summary>The first scene: the game's managers (kept across scenes by initLogic) and the init logic.</summary>
        static void InitGame()
        {
            var master = PlayerLoop.CreateSceneObject("GameMaster", typeof(GameMaster), typeof(WorldManager), typeof(FadeManager),
                typeof(EffectObjectManager), typeof(AssetBundleManager), typeof(PartsManager), typeof(FirebaseManager), typeof(AdbrixManager),
                typeof(GameManager));
            StagePrefabs(master.GetComponent<GameManager>());
            PlayerLoop.CreateSceneObject("RemoteConfig", typeof(RemoteConfig));
            master.GetComponent<GameMaster>().header.menuPanelPrefab = MenuPrefab();
            MyProfile(master.GetComponent<GameMaster>().header);
            var dialogs = PlayerLoop.CreateSceneObject("DefaultUI", typeof(UIRoot), typeof(DialogManager)).GetComponent<DialogManager>();
            dialogs.defaultDialogPref = DialogPrefab("DefaultDialog");
            dialogs.maintenanceDialog = DialogPrefab("MaintenanceDialog");
            dialogs.reviewDialogPref = DialogPrefab("ReviewDialog");
            dialogs.DownloadingPref = PlayerLoop.CreatePrefab("ResourceDownloaderDialog", typeof(UIPanel), typeof(Jallerio.Remake.UI.Dialog.ResourceDownloaderDialog));
            dialogs.WebViewPanelPref = PlayerLoop.CreatePrefab("WebViewPanel", typeof(UIPanel), typeof(WebViewPanel));
            HeaderParts(master.GetComponent<GameMaster>().header, dialogs);
            PlayerLoop.CreateSceneObject("SoundManager", typeof(SoundManager));
            Camera();
            Logic<initLogic>();
        }

        /// <summary>What the header's buttons open: six stamina icons, the present and notice badges each under its own badge object,
        /// the present panel in its frame (rows with an icon of either kind and a get button), the notice panel in its frame (rows that
        /// take a touch), the help web view; the dialogs' UI camera, and their root on the UI layer.</summary>
        static void HeaderParts(Header header, DialogManager dialogs)
        {
            for (int i = 0; i < Utilities.Nintsuku.Config.MaxStamina; i++)
                new GameObject("stamina" + i, typeof(UISprite)).transform.SetParent(header.Staminas.transform, false);
            Parent(header.lblPresentCount.transform, "PresentBadge", header.transform);
            var notice = header.Notice;
            notice.gameObject.SetActive(true);
            notice.NoticeCountLabel.transform.SetParent(notice.NoticeBadgeFrame.transform, false);
            var presents = header.presentPanel;
            presents.gameObject.AddComponent<UIPanel>();
            presents.transform.SetParent(header.presentFrame.transform, false);
            presents.frame = header.presentFrame;
            presents.presentPref.imgItem.gameObject.AddComponent<UISprite>();
            presents.presentPref.btnGet.onClick.Add(new EventDelegate(presents.presentPref, "OnClickGet"));
            var news = notice.NoticePanel;
            news.gameObject.AddComponent<UIPanel>();
            news.transform.SetParent(notice.NoticeFrame.transform, false);
            news.noticePref = PlayerLoop.CreatePrefab("NoticeItem", typeof(UIButton), typeof(NoticeItem)).GetComponent<NoticeItem>();
            news.noticePref.GetComponent<UIButton>().onClick.Add(new EventDelegate(news.noticePref, "OnClickNotice"));
            news.noticeDetailPanel.scrollView = new GameObject("scrollView", typeof(UIScrollView)).GetComponent<UIScrollView>();
            news.noticeDetailPanel.scrollView.transform.SetParent(news.noticeDetailPanel.transform, false);
            news.noticeDetailPanel.gameObject.AddComponent<UIPanel>();
            news.logPref = PlayerLoop.CreatePrefab("LogItem", typeof(UISprite), typeof(LogItem)).GetComponent<LogItem>();
            dialogs.gameObject.layer = 5;
            var camera = new GameObject("DefaultUICamera", typeof(Camera));
            camera.tag = "DefaultUICamera";
            camera.transform.SetParent(dialogs.transform, false);
            dialogs.HelpWebViewPanelPref = PlayerLoop.CreatePrefab("HelpWebViewPanel", typeof(UIPanel), typeof(UniWebView), typeof(WebViewPanel)).GetComponent<WebViewPanel>();
        }

        /// <summary>The splash: logo, then the message and the terms panels, which the logic opens in turn.</summary>
        static void Splash()
        {
            Camera();
            var logic = Logic<SplashLogic>();
            logic.messagePanel.gameObject.SetActive(false);
            logic.termsPanel.gameObject.SetActive(false);
            logic.lblTermAttention.enabled = false;
        }

        /// <summary>The title and home screen: its logic and the home kaburins.</summary>
        static void MyPage()
        {
            Camera();
            var logic = Logic<MyPageLogic>();
            PlayerLoop.CreateSceneObject("HomeKaburinManager", typeof(HomeKaburinManager));
            PlayerLoop.CreateSceneObject("OverPanel", typeof(UIPanel));
            PlayerLoop.CreateSceneObject("MyPagePickUpCamera", typeof(Camera));
            logic.GachaPanelPref = GachaPrefab();
            Kanban(logic.kanbanKaburin);
            SlideBanner();
        }

        /// <summary>The slide banner: GameMaster's, in this scene; it waits, off, for its banners, a point each (its mark on or
        /// off), and pages with ToLeft and ToRight.</summary>
        static void SlideBanner()
        {
            var banner = Logic<Jallerio.Remake.UI.SlideBanner>();
            banner.gameObject.SetActive(false);
            banner.gameObject.AddComponent<UIScrollView>();
            banner.Prefab = PlayerLoop.CreatePrefab("SlidePoint", typeof(Jallerio.Remake.UI.SlidePoint));
            GameMaster.Instance.slideBanner = banner;
        }

        /// <summary>The gacha panel (MyPage's popup): its buy dialog, the draw animation, and the result panel with the drawn parts'
        /// scroll view, whose items show a NEW mark.</summary>
        static GameObject GachaPrefab()
        {
            var prefab = PlayerLoop.CreatePrefab("GachaPanel", typeof(UIPanel), typeof(GachaPanel));
            var gacha = prefab.GetComponent<GachaPanel>();
            Field(gacha, "_buyConfirmDialog", ExtendedDialogPrefab<Jallerio.Remake.Gacha.BuyConfirmDialog>());
            var result = (GameObject)Get(gacha, "_resultPanel");
            result.AddComponent<UIPanel>();
            var view = PlayerLoop.CreatePrefab("ResultScrollView", typeof(UIScrollView), typeof(Jallerio.Remake.ItemDictionary.ItemDictionaryScrollView)).GetComponent<Jallerio.Remake.ItemDictionary.ItemDictionaryScrollView>();
            view.transform.SetParent(result.transform, false);
            Field(gacha, "_dictionaryScrollView", view);
            view.Prefab = PlayerLoop.CreatePrefab("ResultItem", typeof(ItemDictionaryScrollUi));
            var mark = (GameObject)Get(view.Prefab.GetComponent<ItemDictionaryScrollUi>(), "_newLabel");
            mark.AddComponent<UILabel>().text = "NEW";
            return prefab;
        }

        /// <summary>The kanban kaburin: its SpriteStudio root, and the "KanbanView" collider (layer 17) that a touch at the screen's
        /// middle hits through its camera.</summary>
        static void Kanban(KanbanKaburin kanban)
        {
            kanban.gameObject.SetActive(true);
            new GameObject("kaburinView", typeof(Script_SpriteStudio_Root)).transform.SetParent(kanban.kaburin.transform, false);
            var view = new GameObject("KanbanView", typeof(BoxCollider2D));
            view.layer = 17;
            view.transform.SetParent(kanban.transform, false);
        }

        /// <summary>The shop: ShopLogic's tab buttons each show one panel of the main UiChangeManager and hide the others: the top,
        /// the candies (the store's products and the movie item), the ornaments, stamina, and the stage slot with the 10 areas.
        /// PaymentManager brings the store up before the candy panel first shows.</summary>
        static void Shop()
        {
            Camera();
            PlayerLoop.CreateSceneObject("PaymentManager", typeof(Jallerio.Remake.Payment.PaymentManager));
            var main = PlayerLoop.CreateSceneObject("ShopPanels", typeof(Jallerio.Remake.UI.UiChangeManager)).GetComponent<Jallerio.Remake.UI.UiChangeManager>();
            var top = ShopPanel<Jallerio.Remake.UI.UiChanger>(main, "TopPanel", false);
            var money = ShopPanel<Jallerio.Remake.UI.MoneyPanel>(main, "MoneyPanel", true);
            var candies = ScrollView<Jallerio.Remake.Shop.MoneyScrollView, Jallerio.Remake.Shop.MoneyItemUi>(money, "MoneyItem", "OnClickCallBack");
            foreach (var (key, count) in new[] { (1, 1200), (2, 4920), (3, 7560), (4, 12900), (5, 26400), (6, 40500), (7, 55200), (8, 115150) })
                candies.List.Add(new Jallerio.Remake.Shop.MoneyItem { ConsumableKey = "com.miveno.kaburincreator.products.candy_" + key, DisplayCount = count, SpriteName = "candy_" + key });
            candies.List.Add(new Jallerio.Remake.Shop.MoneyItem { ConsumableKey = "", IsMovieReward = true, SpriteName = "candy_movie" });
            ScrollView<Jallerio.Remake.Shop.OrnamentScrollView, Jallerio.Remake.Shop.OrnamentItemUi>(ShopPanel<Jallerio.Remake.UI.UiChanger>(main, "OrnamentPanel", true), "OrnamentItem", null);
            var stamina = ShopPanel<Jallerio.Remake.UI.StaminaPanel>(main, "StaminaPanel", true);
            stamina._mainPanel = main;
            stamina._topPanel = top;
            foreach (var button in new[] { stamina.videoButton, stamina.coinButton, stamina._cancelButton })
                new GameObject("label", typeof(UILabel)).transform.SetParent(button.transform, false);
            var stage = ShopPanel<Jallerio.Remake.UI.StagePanel>(main, "StagePanel", true);
            Field(stage, "_mainPanel", main);
            Field(stage, "_topPanel", top);
            Field(stage, "_changeManager", main);
            Field(stage, "_moneyChanger", money);
            var areas = ScrollView<Jallerio.Remake.Shop.StageScrollView, Jallerio.Remake.Shop.StageItemUi>(stage, "StageItem", null);
            var item = areas.Prefab.GetComponent<Jallerio.Remake.Shop.StageItemUi>();
            foreach (var button in new[] { item.selectButton, item.coinButton, item.videoButton })
                button.onClick.Add(new EventDelegate(item, "OnClickEvent"));
            for (int i = 1; i <= Utilities.Nintsuku.Config.UnlockAreaMaxNo; i++)
                areas.List.Add(new Jallerio.Remake.Shop.Item.StageItem { StageId = i, ImageName = "area_" + i, VideoReward = GameMaster.StageReleaseCoin[i - 1] == -1 });
            var logic = Logic<ShopLogic>();
            foreach (var (button, panel) in new (string, Jallerio.Remake.UI.UiChanger)[] { ("_topButton", top), ("_gameCurrencyButton", money),
                ("_ornamentButton", main.transform.Find("OrnamentPanel").GetComponent<Jallerio.Remake.UI.UiChanger>()), ("_staminaButton", stamina), ("_stageButton", stage) })
            {
                var show = new EventDelegate(main, "ShowPanel");
                show.parameters[0].obj = panel;
                ((UIButton)Get(logic, button)).onClick.Add(show);
            }
        }

        /// <summary>A panel of the shop's UiChangeManager (in its list); all but the top one hide themselves when they wake.</summary>
        static T ShopPanel<T>(Jallerio.Remake.UI.UiChangeManager main, string name, bool hidden) where T : Jallerio.Remake.UI.UiChanger
        {
            var panel = PlayerLoop.CreateSceneObject(name, typeof(UIPanel), typeof(T)).GetComponent<T>();
            panel.transform.SetParent(main.transform, false);
            Field(panel, "_defaultHide", hidden);
            ((System.Collections.Generic.List<Jallerio.Remake.UI.UiChanger>)Get(main, "_uiList")).Add(panel);
            return panel;
        }

        /// <summary>A scroll view in a panel (UIScrollView beside it, its grid a child) and its item prefab; a touch on the item
        /// calls the item's method, when it names one.</summary>
        static TView ScrollView<TView, TItem>(Component panel, string itemName, string onClick) where TView : Component where TItem : MonoBehaviour
        {
            var view = PlayerLoop.CreateSceneObject(typeof(TView).Name, typeof(UIScrollView), typeof(TView)).GetComponent<TView>();
            view.transform.SetParent(panel.transform, false);
            var prefab = onClick == null ? PlayerLoop.CreatePrefab(itemName, typeof(TItem)) : PlayerLoop.CreatePrefab(itemName, typeof(UIButton), typeof(BoxCollider), typeof(TItem));
            if (onClick != null) prefab.GetComponent<UIButton>().onClick.Add(new EventDelegate(prefab.GetComponent<TItem>(), onClick));
            typeof(TView).GetField("Prefab").SetValue(view, prefab);
            return view;
        }

        /// <summary>The stage scene of every mode: the player with its parts (tagged children, an animation root under its own
        /// parent for each look, a shuriken weapon) that dies at time-up, the camera, the views the map is built into, the goal, the boss walls,
        /// the out-of-stage trigger below the stage, the input buttons (a press on the jump button jumps), and the stage logic with its header
        /// (each medal label in its own frame), result panels and loading panel (its world detail with the video life button).</summary>
        static void Level()
        {
            var player = PlayerLoop.CreateSceneObject("Player", typeof(Rigidbody2D), typeof(PlayerControl));
            player.tag = "Player";
            var control = player.GetComponent<PlayerControl>();
            control.isUseTimeCount = true;
            foreach (var part in new Component[] { control.playerBody, control.playerGround, control.playerAttack, control.playerFront })
                part.gameObject.SetActive(true);
            var body = control.playerBody;
            UnityEngine.Object.DestroyImmediate(body.bodyCollider.gameObject);
            UnityEngine.Object.DestroyImmediate(body.footCollider.gameObject);
            body.bodyCollider = body.gameObject.AddComponent<CapsuleCollider2D>();
            body.footCollider = body.gameObject.AddComponent<CircleCollider2D>();
            body.tag = "PlayerBody";
            control.playerHead.AddComponent<BoxCollider2D>();
            control.playerHead.AddComponent<PlayerHead>().tag = "PlayerHead";
            control.playerFoot.AddComponent<BoxCollider2D>().isTrigger = true;
            control.playerFoot.AddComponent<PlayerFoot>().tag = "PlayerFoot";
            control.playerGround.groundCheckFront.localPosition = new Vector3(0.24f, -0.9f, 0);
            control.playerGround.groundCheckRear.localPosition = new Vector3(-0.24f, -0.9f, 0);
            control.playerAttack.weapons.Add(PlayerLoop.CreatePrefab("Shuriken", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Shuriken)));
            foreach (var root in new[] { control.normal, control.jump, control.attack, control.dash })
                Parent(root.transform, root.name + "Root", player.transform);
            Parent(Parent(control.change.transform, "changeRoot", player.transform), "changeView", player.transform).gameObject.SetActive(false);
            control.ssPartsRoot = control.normal;

            var camera = Camera();
            camera.AddComponent<TrackingCamera>();
            PlayerLoop.CreateSceneObject("LevelView");
            PlayerLoop.CreateSceneObject("FrontView");
            PlayerLoop.CreateSceneObject("GameWallLeft", typeof(BoxCollider2D));
            var remover = PlayerLoop.CreateSceneObject("Remover", typeof(BoxCollider2D), typeof(Remover));
            remover.GetComponent<BoxCollider2D>().isTrigger = true;
            remover.transform.position = new Vector3(0, -5, 0);
            foreach (var wall in new[] { "BossWall", "BossWall2" })
                PlayerLoop.CreateSceneObject(wall, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().enabled = false;
            PlayerLoop.CreateSceneObject("MapGenerator", typeof(MapGenerator));
            var goal = PlayerLoop.CreateSceneObject("GoalBlock", typeof(BoxCollider2D), typeof(Goal)).GetComponent<Goal>();
            goal.GetComponent<BoxCollider2D>().isTrigger = true;
            Parent(new GameObject("GoalCaburin", typeof(Script_SpriteStudio_Root)).transform, "GoalCaburinView", goal.transform);
            var input = PlayerLoop.CreateSceneObject("InputController", typeof(InputController)).GetComponent<InputController>();
            foreach (var button in new[] { input.leftButton, input.rightButton, input.attackButton, input.jumpButton }) button.AddComponent<UISprite>();
            var jump = input.jumpButton.AddComponent<UIEventTrigger>();
            jump.onPress.Add(new EventDelegate(input, "OnJumpButtonPressed"));
            jump.onRelease.Add(new EventDelegate(input, "OnJumpButtonReleased"));

            var logic = Logic<StageLogic>();
            foreach (var button in new[] { logic.attackButton, logic.dashButton, logic.jumpButton })
                new GameObject("cost", typeof(UILabel)).transform.SetParent(button.transform, false);
            var header = logic.statusHeader;
            header.gameObject.SetActive(true);
            header.btnPause.onClick.Add(new EventDelegate(header, "OnPushedStopButton"));
            header.lifes = new UISprite[3];
            for (int i = 0; i < header.lifes.Length; i++)
                (header.lifes[i] = new GameObject("life" + i, typeof(UISprite)).GetComponent<UISprite>()).transform.SetParent(header.transform, false);
            Parent(header.lblTime.transform, "timeFrame", header.transform).gameObject.AddComponent<UISprite>();
            foreach (var label in new[] { header.lblBronze, header.lblSilver, header.lblGold }) Parent(label.transform, label.name + "Frame", header.transform);
            var results = logic.resultPanel;
            results.gameObject.SetActive(true);
            results.btnFavorite.gameObject.AddComponent<UISprite>();
            for (int i = 0; i < 3; i++)
            {
                var panel = new GameObject(((PanelStyle)i).ToString(), typeof(UIPanel));
                panel.transform.SetParent(results.transform, false);
                if (i == (int)PanelStyle.StageFailure) FailurePanel(PlayerLoop.FillComponent<StageFailurePanel>(panel));
                results.panels.Add(panel.GetComponent<UIPanel>());
            }
            logic.loadingPanel.gameObject.SetActive(true);
            logic.loadingPanel.worldDetailPanel.gameObject.SetActive(true);
            logic.loadingPanel.worldDetailPanel.gameObject.AddComponent<UIPanel>();
            logic.loadingPanel.worldDetailPanel.gameObject.AddComponent<Jallerio.Remake.UI.UiChanger>();
            PlayerLoop.FillComponent<WorldDetailPanelVideoButton>(logic.loadingPanel.worldDetailPanel.gameObject);
            var item = (WorldSelectItem)Get(logic.loadingPanel.worldDetailPanel, "_selectItem");
            item.gameObject.SetActive(true);
            WorldRow(item);
        }

        /// <summary>The stage failure panel: its buttons show their words (retry, cancel) and take a touch.</summary>
        static void FailurePanel(StageFailurePanel panel)
        {
            foreach (var (button, text) in new[] { (panel.okButton, "Retry"), (panel.cancelButton, "Cancel"), (panel.cancelButtonCenter, "Cancel") })
            {
                button.gameObject.SetActive(true);
                button.gameObject.AddComponent<BoxCollider>();
                var label = new GameObject("label", typeof(UILabel));
                label.transform.SetParent(button.transform, false);
                label.GetComponent<UILabel>().text = text;
            }
        }

        /// <summary>Puts an object under a new parent object of that name (returns the parent).</summary>
        static Transform Parent(Transform child, string name, Transform under)
        {
            var parent = new GameObject(name).transform;
            parent.SetParent(under, false);
            child.SetParent(parent, false);
            return parent;
        }

        /// <summary>The stage prefabs that GameManager (on the GameMaster object) holds: each auto-tile block is a ground block
        /// with its "Left", "Right" and "Bottom" edges; the coin box's coin.</summary>
        static void StagePrefabs(GameManager manager)
        {
            foreach (var field in typeof(GameManager).GetFields().Where(f => f.Name.StartsWith("AutoTile")))
            {
                var block = PlayerLoop.CreatePrefab(field.Name, typeof(SpriteRenderer), typeof(BoxCollider2D));
                block.layer = LayerMask.NameToLayer("Ground");
                foreach (var edge in new[] { "Left", "Right", "Bottom" }) new GameObject(edge).transform.SetParent(block.transform, false);
                field.SetValue(manager, block);
            }
            manager.CoinBoxPrefab = Resources.Load<GameObject>("Parts/8");
        }

        /// <summary>A DefaultDialog prefab: its body scales in and out (TweenScale, finishing in ShowFinished);
        /// its buttons take a touch (BoxCollider, UIButton calling OnClickButton).</summary>
        static GameObject DialogPrefab(string name)
        {
            var prefab = PlayerLoop.CreatePrefab(name, typeof(UIPanel), typeof(DefaultDialog));
            var dialog = prefab.GetComponent<DefaultDialog>();
            Wire(dialog, dialog.dialogBody, dialog.buttonPref);
            return prefab;
        }

        /// <summary>A dialog of the DialogExtends family, built as DialogPrefab builds a DefaultDialog.</summary>
        static T ExtendedDialogPrefab<T>() where T : DialogExtends
        {
            var dialog = PlayerLoop.CreatePrefab(typeof(T).Name, typeof(UIPanel), typeof(T)).GetComponent<T>();
            Wire(dialog, dialog.dialogBody, dialog.buttonPref);
            return dialog;
        }

        static void Wire(MonoBehaviour dialog, GameObject body, DefaultDialogButton buttonPref)
        {
            body.AddComponent<TweenScale>().onFinished.Add(new EventDelegate(dialog, "ShowFinished"));
            buttonPref.gameObject.AddComponent<BoxCollider>();
            buttonPref.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(buttonPref, "OnClickButton"));
        }

        /// <summary>The menu (Header.OnClickMenu): its buttons are named by their index, which OnClickMenu reads; its detail
        /// panels stand at those indexes (options at 4, web pages at 2, 3 and 6); the character buttons are named after
        /// the character (OnClickChangeCharacter reads it); the takeover dialogs it opens.</summary>
        static GameObject MenuPrefab()
        {
            var prefab = PlayerLoop.CreatePrefab("MenuPanel", typeof(UIPanel), typeof(MenuPanel));
            var menu = prefab.GetComponent<MenuPanel>();
            for (int i = 0; i <= 13; i++)
            {
                new GameObject(i.ToString(), typeof(UIButton)).transform.SetParent(prefab.transform, false);
                var detail = new GameObject("detail" + i);
                detail.SetActive(false);
                detail.transform.SetParent(prefab.transform, false);
                if (i == 4) Options(PlayerLoop.FillComponent<OptionsSettingPanel>(detail));
                if (i == 2 || i == 3 || i == 6) PlayerLoop.FillComponent<MenuWebViewPanel>(detail);
                menu.menuDetailPanels.Add(detail);
            }
            menu.btnNindo.name = "Nindo";
            menu.btnNazuna.name = "Nazuna";
            var caution = ExtendedDialogPrefab<Jallerio.Remake.DataMoving.CautionDialog>();
            new GameObject("input_takeoverPassword", typeof(UIInput)).transform.SetParent(caution.transform, false);
            Field(menu, "_cautionDialog", caution);
            var publish = ExtendedDialogPrefab<Jallerio.Remake.MenuPanel.TakeOverPublishInputDialog>();
            var code = (UIInput)Get(publish, "_codeInput");
            code.label = new GameObject("code", typeof(UILabel)).GetComponent<UILabel>();
            code.label.transform.SetParent(code.transform, false);
            Field(menu, "_publishInputDialog", publish);
            return prefab;
        }

        /// <summary>The header's profile panel (Header.OnClickNewMyPage): its frame is the panel itself, which both the header
        /// (DissmissNewMyPage) and the panel (Close) turn off and OnClickNewMyPage turns on again; the name editor
        /// (a UiChanger that hides itself at start, carrying ChangeUserName, which refreshes this panel); the follow and
        /// like-ranking popups and the achievement rows and progress panel it opens.</summary>
        static void MyProfile(Header header)
        {
            var panel = header.NewMyPagePanelRef;
            UnityEngine.Object.Destroy(header.NewMyPageFrame);
            header.NewMyPageFrame = panel.gameObject;
            var changer = (Jallerio.Remake.UI.UiChanger)Get(panel, "_userNameEditorChanger");
            Field(changer, "_defaultHide", true);
            changer.gameObject.SetActive(true);
            var rename = PlayerLoop.FillComponent<Jallerio.Remake.Profile.UserName.ChangeUserName>(changer.gameObject);
            UnityEngine.Object.Destroy(((Component)Get(rename, "_myPagePanel")).gameObject);
            Field(rename, "_myPagePanel", panel);

            var follows = PlayerLoop.CreatePrefab("FollowFollowerPopUp", typeof(UIPanel), typeof(UIScrollView), typeof(FollowFollowerPopUp), typeof(MyPageWorldListPanel)).GetComponent<FollowFollowerPopUp>();
            follows.FollowSelectItemPrefab = PlayerLoop.CreatePrefab("FollowSelectItem", typeof(MyPageFollowingSelectItem));
            follows.PublicStagePanelPrefab = PlayerLoop.CreatePrefab("PublicStagePanel", typeof(UIPanel), typeof(PublicStagePopUp), typeof(MyPageWorldListPanel));
            Field(panel, "_followFollowerPanelPrefab", follows.gameObject);
            var likes = PlayerLoop.CreatePrefab("LikeRankingPanel", typeof(UIPanel), typeof(Jallerio.Remake.Profile.LikeRankingPanel));
            Field(likes.GetComponent<Jallerio.Remake.Profile.LikeRankingPanel>(), "_itemPrefab", PlayerLoop.CreatePrefab("LikeRankingItem", typeof(Jallerio.Remake.Profile.LikeRankingItem)));
            Field(panel, "_likeRankingPanelPrefab", likes);
            Field(panel, "_achievementProgressPanelPrefab", PlayerLoop.CreatePrefab("AchievementProgressPanel", typeof(UIPanel), typeof(AchievementProgressPanel)).GetComponent<AchievementProgressPanel>());
            var achievements = (Jallerio.Remake.Profile.AchievementScrollView)Get(panel, "_achievementScrollView");
            achievements.gameObject.SetActive(true);
            achievements.gameObject.AddComponent<UIScrollView>();
            achievements.UiGrid = new GameObject("UiGrid", typeof(UIGrid)).GetComponent<UIGrid>();
            achievements.UiGrid.transform.SetParent(achievements.transform, false);
            achievements.Prefab = PlayerLoop.CreatePrefab("AchievementItem", typeof(UISprite), typeof(Jallerio.Remake.Profile.AchievementItemUi));
        }

        /// <summary>The options: the sliders call their handlers; each language button shows a label.</summary>
        static void Options(OptionsSettingPanel options)
        {
            options.sliderBGM.onChange.Add(new EventDelegate(options, "OnValueChangeBGM"));
            options.sliderSE.onChange.Add(new EventDelegate(options, "OnValueChangeSE"));
            foreach (var button in new[] { options.Japanese, options.English, options.spanish, options.portuguese, options.korean })
                new GameObject("label", typeof(UILabel)).transform.SetParent(button.transform, false);
        }

        /// <summary>The stage maker's home (MainLogic): the stage and world tabs' grids, the row prefabs, the area list with its ten
        /// areas ("AreaType1".."AreaType10"), the world's stage slots "0".."3", and the dialogs, closed until the logic opens them.</summary>
        static void StageMaker()
        {
            Camera();
            var logic = Logic<MainLogic>();
            foreach (var tab in new[] { "stageGrid", "worldGrid" })
                logic.contents.Add(Child(logic.mainScrollView.gameObject, tab, typeof(UIGrid)));
            logic.StageItem = Template(logic.StageItem, typeof(UIButton), typeof(ClickStage), typeof(UIDragScrollView));
            Wire(logic.StageItem.GetComponent<ClickStage>(), "OnClickStage");
            logic.StageAddItem = Template(logic.StageAddItem, typeof(UIButton));
            logic.WorldAddItem = Template(logic.WorldAddItem, typeof(UIButton));
            logic.PublicWorldItem = Template(logic.PublicWorldItem, typeof(UIButton), typeof(WorldSelectItem));
            var world = logic.PublicWorldItem.GetComponent<WorldSelectItem>();
            WorldRow(world);
            world.playButton = Child(world.gameObject, "playButton", typeof(UIButton)).GetComponent<UIButton>();
            logic.StageSetItem = Template(logic.StageSetItem, typeof(UIButton), typeof(ClickSetStage));
            Wire(logic.StageSetItem.GetComponent<ClickSetStage>(), "OnClickStage");
            logic.deleteSprite.gameObject.AddComponent<UIButton>();

            var areas = logic.stageScrollView;
            areas.gameObject.AddComponent<UIScrollView>();
            areas.Prefab = Template(areas.Prefab, typeof(Jallerio.Remake.Shop.StageItemUi));
            for (int i = 1; i <= Utilities.Nintsuku.Config.UnlockAreaMaxNo; i++)
                areas.List.Add(new Jallerio.Remake.Shop.Item.StageItem { StageId = i, ImageName = "Stage" + i, VideoReward = GameMaster.StageReleaseCoin[i - 1] == -1 });
            Under(logic.AreaSelectDialog, areas);
            areas.gameObject.SetActive(true);

            Under(logic.AreaSelectConfirmDialog, logic.imgStageConfirmArea, logic.lblAreaName, logic.lblAreaDescription, logic.lblAreaSizeVerticalValue,
                logic.lblAreaSizeHorizontalValue, logic.lblAreaHasCeiling, TextBox(logic.inputStageName));
            for (int i = 1; i <= Utilities.Nintsuku.Config.UnlockAreaMaxNo; i++)
                logic.imgAreaSizeList.Add(Child(logic.AreaSelectConfirmDialog, i.ToString()));
            Child(logic.AreaSelectConfirmDialog, "btnStageEditStart", typeof(UIButton), typeof(BoxCollider));

            Flag(logic.clearFlag);
            for (int i = 0; i < 4; i++) logic.stageDetailInfoLabels.Add(Child(logic.StageDetailDialog, "info" + i, typeof(UILabel)).GetComponent<UILabel>());
            Under(logic.StageDetailDialog, TextBox(logic.inputDetailStageName), logic.detailSgtageItem);
            logic.detailSgtageItem.gameObject.SetActive(true);

            Under(logic.WorldSetDialog, logic.MyStageParent.transform, logic.lblWorldCostValue, TextBox(logic.inputWorldName), logic.btnUpload);
            logic.btnUpload.gameObject.AddComponent<BoxCollider>();
            for (int i = 0; i < Utilities.Nintsuku.Config.MaxStageCount - 1; i++)
            {
                var slot = Child(logic.MyStageParent, i.ToString(), typeof(UISprite), typeof(BoxCollider), typeof(UIButton), typeof(ClickMyStage));
                Wire(slot.GetComponent<ClickMyStage>(), "OnClickStage");
            }
            Under(logic.StageSelectDialog, logic.lblClearNothing, logic.StageDialogParent.transform);
            logic.StageDialogParent.AddComponent<UIGrid>();
            foreach (var dialog in new[] { logic.AreaSelectDialog, logic.AreaSelectConfirmDialog, logic.StageDetailDialog, logic.WorldSetDialog, logic.StageSelectDialog, logic.deleteBackground })
                dialog.SetActive(false);
        }

        /// <summary>The stage editor: the map (one MapGenerator that the logic, EditItem and the camera share) built into "LevelView",
        /// the player standing in "StagePlayerPos", "MainCamera" with its edge marks, the extra-item manager, and under "2D UI" the
        /// logic ("Logic") with its four palettes (scroll view, bar and grid each; the grids are named as the code finds them), the
        /// part button prefab, the eraser ("0") and scroll ("-1") tools, the time panel with its drums and the trash; the extra-parts video offer.</summary>
        static void StageEdit()
        {
            var map = PlayerLoop.CreateSceneObject("MapGenerator", typeof(MapGenerator)).GetComponent<MapGenerator>();
            map.isEditStage = true;
            PlayerLoop.CreateSceneObject("LevelView");
            var player = PlayerLoop.CreateSceneObject("Player", typeof(Rigidbody2D), typeof(PlayerControl));
            player.tag = "Player";
            player.transform.SetParent(PlayerLoop.CreateSceneObject("StagePlayerPos").transform, false);
            var control = player.GetComponent<PlayerControl>();
            foreach (var part in new Component[] { control.playerBody, control.playerGround, control.playerAttack, control.playerFront })
                part.gameObject.SetActive(true);
            var camera = PlayerLoop.CreateSceneObject("MainCamera", typeof(Camera), typeof(StageEditCamera));
            camera.tag = "MainCamera";
            var edges = camera.GetComponent<StageEditCamera>();
            edges.mapGenerator = map;
            foreach (var edge in new[] { edges.Left, edges.Bottom, edges.Right, edges.Top }) edge.SetParent(null, false);
            edges.Left.position = new Vector3(10.7f, 0, 0);
            edges.Bottom.position = new Vector3(0, 3.95f, 0);
            PlayerLoop.CreateSceneObject("StageEditExtraItemManager", typeof(StageEditExtraItemManager));

            var ui = PlayerLoop.CreateSceneObject("2D UI", typeof(UIRoot));
            var logic = PlayerLoop.CreateSceneObject("Logic", typeof(StageEditLogic)).GetComponent<StageEditLogic>();
            logic.transform.SetParent(ui.transform, false);
            foreach (var placeholder in new Component[] { logic.mapGenerator, logic.playerControl, logic.currentParts })
                UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
            logic.mapGenerator = map;
            logic.playerControl = control;
            logic.currentParts = null;
            var edit = logic.mEditItem;
            edit.stage = map.gameObject;
            edit.mainCamera = camera;
            edit.gameObject.SetActive(true);
            edit.VideoRewardDialogPrefab = Resources.Load<VideoRewardDialog>("Dialogs/VideoRewardDialog");
            logic.StartPosButton.gameObject.AddComponent<UISprite>();
            logic.btnRec.gameObject.AddComponent<BoxCollider>();

            logic.BasePartsPref.AddComponent<UIButton>();
            Wire(PlayerLoop.FillComponent<ClickParts>(logic.BasePartsPref), "OnClickParts");
            foreach (var (tool, key) in new[] { (logic.eraserParts, "0"), (Child(logic.gameObject, "-1", typeof(ClickParts)).GetComponent<ClickParts>(), "-1") })
            {
                tool.name = tool.partsKey = key;
                tool.gameObject.AddComponent<UIButton>();
                Wire(tool, "OnClickParts");
                tool.gameObject.SetActive(true);
            }
            foreach (var shown in new[] { logic.selectParts, logic.mClickParts }) shown.gameObject.SetActive(true);
            foreach (var grid in new[] { "grid_block", "gird_enemy", "grid_gimmick", "grid_seal" })
            {
                var view = Child(logic.partsPanel, grid.Substring(grid.IndexOf('_') + 1), typeof(UIScrollView));
                logic.scrollViews.Add(view.GetComponent<UIScrollView>());
                logic.scrollBars.Add(Child(view, "bar", typeof(UIScrollBar)).GetComponent<UIScrollBar>());
                logic.gridContents.Add(Child(view, grid, typeof(UIGrid)).GetComponent<UIGrid>());
            }

            var time = logic.TimeEditPanel;
            UnityEngine.Object.DestroyImmediate(time.logic.gameObject);
            time.logic = logic;
            time.gameObject.SetActive(true);
            foreach (var (drum, count) in new[] { (time.minuts, 9), (time.seconds, 59), (time.period, 0) })
            {
                Field(drum, "timeNum", count);
                var items = (GameObject)Get(drum, "_EmptyGameObject");
                items.name = drum.name + "Items";
                items.transform.SetParent(time.transform, false);
                items.AddComponent<UICenterOnChild>();
                items.AddComponent<UIWrapContent>();
                Field(drum, "_timeItemPrefab", PlayerLoop.CreatePrefab("time", typeof(UILabel)));
                drum.gameObject.SetActive(true);
            }
        }

        /// <summary>The item dictionary: under a UI root on the UI layer (5, where the dictionary dialog opens), the logic with its
        /// grid, the icon prefab (its NEW mark a label) and the close button.</summary>
        static void Dictionary()
        {
            Camera();
            var root = PlayerLoop.CreateSceneObject("UI Root", typeof(UIRoot));
            root.layer = 5;
            var logic = Logic<Jallerio.Remake.Logic.DictionaryLogic>();
            logic.transform.SetParent(root.transform, false);
            var grid = (Transform)Get(logic, "parentGrid");
            grid.gameObject.AddComponent<UIGrid>();
            var placeholder = (Component)Get(logic, "uiItem");
            var icon = Template(placeholder.gameObject, typeof(ItemDictionaryScrollUi)).GetComponent<ItemDictionaryScrollUi>();
            var mark = (GameObject)Get(icon, "_newLabel");
            mark.AddComponent<UILabel>().text = "NEW";
            Field(logic, "uiItem", icon);
        }

        /// <summary>World search (SearchManagement): the user and official tabs (a sprite each), the list buttons, the ID box (an input
        /// that shows in idsearchLabel), the search dialog (a UiChanger hidden until the search button shows it), the offline logo (off
        /// until an offline start), and the list: its grids, the scroll bar paging the DataScroller, and the row prefabs (world,
        /// official stage, creator), each dragging the scroll view and taking a touch on its play or follow button.</summary>
        static void Select()
        {
            Camera();
            var logic = Logic<Jallerio.Remake.StageSelect.SearchManagement>();
            foreach (var tab in new[] { logic.userTab, logic.officialTab }) tab.gameObject.AddComponent<UISprite>();
            logic.idsearchLabel.gameObject.AddComponent<UIInput>().label = logic.idsearchLabel;
            logic.offlineLogo.SetActive(false);
            var dialog = logic.searchDialog;
            UnityEngine.Object.DestroyImmediate(dialog.uiChanger.gameObject);
            dialog.uiChanger = dialog.gameObject.AddComponent<Jallerio.Remake.UI.UiChanger>();
            Field(dialog.uiChanger, "_defaultHide", true);
            dialog.gameObject.SetActive(true);
            logic.searchButton.onClick.Add(new EventDelegate(dialog.uiChanger, "Show"));
            var list = logic.scrollView;
            list.gameObject.SetActive(true);
            list.dataScroller.gameObject.SetActive(true);
            list.scrollBar.onChange.Add(new EventDelegate(list.dataScroller, "OnChangeScrollEvent"));
            var world = PlayerLoop.CreatePrefab("WorldSelectItem", typeof(WorldSelectItem), typeof(UIDragScrollView)).GetComponent<WorldSelectItem>();
            WorldRow(world);
            world.playButton.onClick.Add(new EventDelegate(world, "OnClickPlayButton"));
            list.userItemPrefab = world.gameObject;
            list.officialItemPrefab = PlayerLoop.CreatePrefab("OfficialSelectItem", typeof(Jallerio.Remake.StageSelect.Official.OfficialSelectItem), typeof(UIDragScrollView), typeof(UIButton));
            Wire(list.officialItemPrefab.GetComponent<Jallerio.Remake.StageSelect.Official.OfficialSelectItem>(), "OnClickPlayButton");
            list.creatorRankingItemPrefab = PlayerLoop.CreatePrefab("CreatorRankingItem", typeof(CreatorRankingItem), typeof(UIDragScrollView), typeof(UIButton));
            Wire(list.creatorRankingItemPrefab.GetComponent<CreatorRankingItem>(), "OnClickRanking");
        }

        /// <summary>World clear (WorldClearLogic): the result animation, then (under UIParent) the world's name, the times, the coin count
        /// (a tweened label), the bonus marks (first play, best time, first clear: each off until earned, its label on it), the return
        /// button (its collider off until the coins are counted), the kanban (its button offers the video) and the creator's frame: name,
        /// like count, like (a sprite with its word), bad (a collider) and follow (a label) buttons; the offline panel with its two
        /// titles, each off under its own holder.</summary>
        static void WorldClear()
        {
            Camera();
            var logic = Logic<WorldClearLogic>();
            var ui = logic.UIParent;
            ui.SetActive(false);
            Under(ui, logic.lblWorldName, logic.StageLabel, logic.lblClearTime, logic.lblBestTime, logic.lblCoinCount, logic.gridDropItems, logic.btnReturn, logic.kanbanKaburin);
            logic.lblCoinCount.gameObject.SetActive(true);
            logic.btnReturn.gameObject.AddComponent<BoxCollider>().enabled = false;
            foreach (var (mark, label) in new[] { (logic.firstPlay, logic.globalFirstPlayLabel), (logic.bestTime, logic.bestTimeLabel), (logic.firstClear, logic.localFirstPlayLabel) })
            {
                mark.transform.SetParent(ui.transform, false);
                mark.SetActive(false);
                label.transform.SetParent(mark.transform, false);
            }
            var frame = logic.userFollowFrame;
            frame.transform.SetParent(ui.transform, false);
            Under(frame, logic.lblCreaterName, logic.lblFollow, logic.imgIcon, logic.btnLike, logic.btnBad, logic.btnFollow);
            logic.btnLike.gameObject.AddComponent<UISprite>();
            Child(logic.btnLike.gameObject, "label", typeof(UILabel));
            logic.btnBad.gameObject.AddComponent<BoxCollider>();
            Child(logic.btnFollow.gameObject, "label", typeof(UILabel));
            logic.Offline.SetActive(false);
            foreach (var title in new[] { logic.lblTitle, logic.lblOfflineTitle })
                Parent(title.transform, title.name + "Frame", logic.Offline.transform).gameObject.SetActive(false);
        }

        /// <summary>A prefab in place of the empty object that stood for it: the components a row carries, their fields filled.</summary>
        static GameObject Template(GameObject placeholder, params Type[] components)
        {
            var name = placeholder.name;
            UnityEngine.Object.DestroyImmediate(placeholder);
            return PlayerLoop.CreatePrefab(name, components);
        }

        /// <summary>A row's button calls the row's handler.</summary>
        static void Wire(MonoBehaviour row, string method)
        {
            row.GetComponent<UIButton>().onClick.Add(new EventDelegate(row, method));
        }

        /// <summary>A clear flag: a coloured sprite with its word on it.</summary>
        /// <summary>A world row: its cleared flag, and its creator's name under a sprite of its own (the row hides the name's
        /// parent widget when the creator has no name).</summary>
        static void WorldRow(WorldSelectItem row)
        {
            Flag(row.clearFlag);
            row.lblCreatorName.transform.SetParent(Child(row.gameObject, "creator", typeof(UISprite)).transform, false);
        }

        static void Flag(GameObject flag)
        {
            flag.AddComponent<UISprite>();
            Child(flag, "label", typeof(UILabel));
        }

        /// <summary>A text box that shows its value in its label.</summary>
        static UIInput TextBox(UIInput input)
        {
            input.label = Child(input.gameObject, "label", typeof(UILabel)).GetComponent<UILabel>();
            return input;
        }

        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = PlayerLoop.CreateSceneObject(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        static void Under(GameObject parent, params Component[] children)
        {
            foreach (var child in children) child.transform.SetParent(parent.transform, false);
        }

        static void Field(Component target, string name, object value) { FieldOf(target, name).SetValue(target, value); }

        static object Get(Component target, string name) { return FieldOf(target, name).GetValue(target); }

        /// <summary>A field of the target's class or of a class it derives from (private fields of a base class included).</summary>
        static System.Reflection.FieldInfo FieldOf(Component target, string name)
        {
            for (var type = target.GetType(); ; type = type.BaseType)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (field != null) return field;
            }
        }

        static GameObject Camera()
        {
            var camera = PlayerLoop.CreateSceneObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            return camera;
        }

        static T Logic<T>() where T : Component
        {
            return PlayerLoop.CreateSceneObject(typeof(T).Name, typeof(T)).GetComponent<T>();
        }
    }
}
