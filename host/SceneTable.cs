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

        /// <summary>The stage scene of every mode: the player with its parts (tagged children, an animation root under its own
        /// parent for each look, a shuriken weapon), the camera, the views the map is built into, the goal, the boss walls,
        /// the input buttons, and the stage logic with its header, result panels and loading panel.</summary>
        static void Level()
        {
            var player = PlayerLoop.CreateSceneObject("Player", typeof(Rigidbody2D), typeof(PlayerControl));
            player.tag = "Player";
            var control = player.GetComponent<PlayerControl>();
            foreach (var part in new Component[] { control.playerBody, control.playerGround, control.playerAttack, control.playerFront })
                part.gameObject.SetActive(true);
            var body = control.playerBody;
            UnityEngine.Object.DestroyImmediate(body.bodyCollider.gameObject);
            UnityEngine.Object.DestroyImmediate(body.footCollider.gameObject);
            body.bodyCollider = body.gameObject.AddComponent<CapsuleCollider2D>();
            body.footCollider = body.gameObject.AddComponent<CircleCollider2D>();
            body.bodyCollider.isTrigger = true;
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
            foreach (var wall in new[] { "BossWall", "BossWall2" })
                PlayerLoop.CreateSceneObject(wall, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().enabled = false;
            PlayerLoop.CreateSceneObject("MapGenerator", typeof(MapGenerator));
            var goal = PlayerLoop.CreateSceneObject("GoalBlock", typeof(BoxCollider2D), typeof(Goal)).GetComponent<Goal>();
            goal.GetComponent<BoxCollider2D>().isTrigger = true;
            Parent(new GameObject("GoalCaburin", typeof(Script_SpriteStudio_Root)).transform, "GoalCaburinView", goal.transform);
            var input = PlayerLoop.CreateSceneObject("InputController", typeof(InputController)).GetComponent<InputController>();
            foreach (var button in new[] { input.leftButton, input.rightButton, input.attackButton, input.jumpButton }) button.AddComponent<UISprite>();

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
            var results = logic.resultPanel;
            results.gameObject.SetActive(true);
            for (int i = 0; i < 3; i++)
            {
                var panel = new GameObject(((PanelStyle)i).ToString(), typeof(UIPanel));
                panel.transform.SetParent(results.transform, false);
                if (i == (int)PanelStyle.StageFailure) FailurePanel(PlayerLoop.FillComponent<StageFailurePanel>(panel));
                results.panels.Add(panel.GetComponent<UIPanel>());
            }
            logic.loadingPanel.gameObject.SetActive(true);
            logic.loadingPanel.worldDetailPanel.gameObject.SetActive(true);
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
            var code = (UIInput)publish.GetType().GetField("_codeInput", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(publish);
            code.label = new GameObject("code", typeof(UILabel)).GetComponent<UILabel>();
            code.label.transform.SetParent(code.transform, false);
            Field(menu, "_publishInputDialog", publish);
            return prefab;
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
