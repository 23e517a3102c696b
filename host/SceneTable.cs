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
        }

        /// <summary>The first scene: the game's managers (kept across scenes by initLogic) and the init logic.</summary>
        static void InitGame()
        {
            var master = PlayerLoop.CreateSceneObject("GameMaster", typeof(GameMaster), typeof(WorldManager), typeof(FadeManager),
                typeof(EffectObjectManager), typeof(AssetBundleManager));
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
            dialog.dialogBody.AddComponent<TweenScale>().onFinished.Add(new EventDelegate(dialog, "ShowFinished"));
            var button = dialog.buttonPref.gameObject;
            button.AddComponent<BoxCollider>();
            button.AddComponent<UIButton>().onClick.Add(new EventDelegate(dialog.buttonPref, "OnClickButton"));
            return prefab;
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
