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

        public void Dispose()
        {
            Session.Stop();
            PlayerLoop.Reset();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
