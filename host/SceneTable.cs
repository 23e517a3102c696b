// The scene table: what each scene holds that the game's code looks up (objects by name or tag, and the logic
// classes), and the prefabs the scene's objects refer to. No scene files: nothing else is in a scene.
using System;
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
            PlayerLoop.RegisterScene("Tutorial", () => Camera());
            // Loaded by SelectLogic (a player not yet registered) and StageLogic (story and event stages); no logic of the game runs in them.
            PlayerLoop.RegisterScene("Profile", () => Camera());
            PlayerLoop.RegisterScene("Journey", () => Camera());
        }

        /// <summary>The first scene: the game's managers (kept across scenes by initLogic) and the init logic.</summary>
        static void InitGame()
        {
            var master = PlayerLoop.CreateSceneObject("GameMaster", typeof(GameMaster), typeof(WorldManager), typeof(FadeManager),
                typeof(EffectObjectManager), typeof(AssetBundleManager), typeof(PartsManager), typeof(FirebaseManager), typeof(AdbrixManager));
            PlayerLoop.CreateSceneObject("RemoteConfig", typeof(RemoteConfig));
            master.GetComponent<GameMaster>().header.menuPanelPrefab = MenuPrefab();
            MyProfile(master.GetComponent<GameMaster>().header);
            var dialogs = PlayerLoop.CreateSceneObject("DefaultUI", typeof(UIRoot), typeof(DialogManager)).GetComponent<DialogManager>();
            dialogs.defaultDialogPref = DialogPrefab("DefaultDialog");
            dialogs.maintenanceDialog = DialogPrefab("MaintenanceDialog");
            dialogs.DownloadingPref = PlayerLoop.CreatePrefab("ResourceDownloaderDialog", typeof(UIPanel), typeof(Jallerio.Remake.UI.Dialog.ResourceDownloaderDialog));
            dialogs.WebViewPanelPref = PlayerLoop.CreatePrefab("WebViewPanel", typeof(UIPanel), typeof(WebViewPanel));
            PlayerLoop.CreateSceneObject("SoundManager", typeof(SoundManager));
            Camera();
            Logic<initLogic>();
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
            Logic<MyPageLogic>();
            PlayerLoop.CreateSceneObject("HomeKaburinManager", typeof(HomeKaburinManager));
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
            var code = (UIInput)publish.GetType().GetField("_codeInput", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(publish);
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

        static void Field(Component target, string name, object value)
        {
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }

        static object Get(Component target, string name)
        {
            return target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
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
