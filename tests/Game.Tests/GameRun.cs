using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>The game started as the host starts it, on its own data folder.</summary>
    public sealed class GameRun : IDisposable
    {
        public readonly string DataFolder;
        public readonly StringWriter Output = new StringWriter();
        public Session Session { get; private set; }

        /// <summary>The server's store file: one server for the devices (data folders) of a test.</summary>
        public readonly string ServerStore;

        public GameRun(string dataFolder = null, string serverStore = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            ServerStore = serverStore ?? Path.Combine(DataFolder, "server-store.json");
            Start();
        }

        /// <summary>Starts (again) from the first scene, as a new launch of the program on the same data folder.</summary>
        public void Start()
        {
            Session?.Stop();
            Application.persistentDataPath = DataFolder;
            Session = new Session(Output) { ServerStoreFile = ServerStore };
            Session.Start();
        }

        public void Wait(int frames) { Session.Wait(frames); }
        public void Call(string spec, params string[] args) { Session.Call(spec, args); Session.Wait(1); }
        public void Set(string spec, string value) { Session.Set(spec, value); Session.Wait(1); }

        public void WaitForScene(string scene)
        {
            for (int i = 0; i < 300 && PlayerLoop.ActiveScene != scene; i++) Session.Wait(1);
            Assert.Equal(scene, PlayerLoop.ActiveScene);
        }

        public T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        public void Until(Func<bool> condition, string what)
        {
            for (int i = 0; i < 600 && !condition(); i++) Session.Wait(1);
            Assert.True(condition(), what);
        }

        public void Tap()
        {
            Input.SetMouseButton(0, true);
            Wait(1);
            Input.SetMouseButton(0, false);
        }

        public GameServer.Account Account(long id)
        {
            lock (Session.Server.Store) return Session.Server.Store.Accounts[id];
        }

        /// <summary>A new player up to MyPage: splash, terms, provisional save.</summary>
        public void AcceptTerms()
        {
            WaitForScene("Splash");
            Call("SplashLogic.ShowFinishLogo");
            Call("SplashLogic.OnClickMessageOK");
            Set("SplashLogic.toggleTerm", "true");
            Call("SplashLogic.OnClickTermOK");
        }

        /// <summary>A registered player: terms, the tutorial stage to its goal, then the home tutorial: a name, and its last page closes.</summary>
        public void Register()
        {
            ToHomeTutorial();
            TypeName("Hanako");
            Call("TutorialPrefab.Next");
            Until(() => GameMaster.IsLogin && GameMaster.Coin == 100000, "registered, logged in, start coins");
        }

        /// <summary>Terms and the tutorial stage to its goal: MyPage opens the home tutorial at its name page.</summary>
        public void ToHomeTutorial()
        {
            AcceptTerms();
            StartTutorialStage();
            Contact("Player/playerBody", "GoalBlock");
            WaitForScene("MyPage");
            Until(() => Find<TutorialPrefab>() != null, "the home tutorial opens");
            Wait(2);
        }

        /// <summary>A name typed on the home tutorial's name page, and its OK touched.</summary>
        public void TypeName(string name)
        {
            Call("InputField.set_text", name);
            Session.Click("OK");
            Wait(2);
        }

        /// <summary>The tutorial stage (after the terms), its guidance closed: the player can move.</summary>
        public void StartTutorialStage()
        {
            WaitForScene("Level");
            Until(() => Find<TutorialPrefab>() != null, "the stage guidance opens");
            Call("TutorialPrefab.Next");
        }

        public void Contact(string a, string b) { Session.Contact(a, b); Session.Wait(1); }

        /// <summary>The next start of a registered player, logged in from the title.</summary>
        public void Login()
        {
            Start();
            WaitForScene("Splash");
            Tap();
            WaitForScene("MyPage");
            Call("MyPageLogic.OnClickStart");
            Until(() => GameMaster.IsLogin && GameMaster.achievementData != null, "logged in");
        }

        public void Dispose()
        {
            Session.Stop();
            PlayerLoop.Reset();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
