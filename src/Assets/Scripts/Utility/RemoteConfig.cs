/*
 * Loads Firebase Remote Config once Firebase's dependencies check out, installs in-code defaults,
 * and fetches again on every resume from pause. Start runs the dependency check asynchronously and
 * moves Init back onto the main thread. Init keeps the object across scenes, sets the defaults,
 * wires fetchSubject to a fetch coroutine, fires the first fetch and then completes initSubject.
 * The static getters read the currently active values, which are the defaults until a fetch has
 * been activated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase;
using Firebase.RemoteConfig;
using UniRx;
using UnityEngine;

public class RemoteConfig : MonoBehaviour
{
    /// <summary>
    /// Its selector turns each OnNext into a run of the fetch observable. It stays null until Init
    /// runs.
    /// </summary>
    UniRxExtensions.SelectSwitchFirstSubject<Unit, Unit> fetchSubject;

    /// <summary>
    /// Replays its single signal to late subscribers, so a resume after Init fetches at once and a
    /// resume before Init waits for it.
    /// </summary>
    readonly ReplaySubject<Unit> initSubject = new ReplaySubject<Unit>(1);

    public static double VideoWorldClearCoinRate() { return FirebaseRemoteConfig.GetValue("video_worldclear_coinrate").DoubleValue; }

    public static int VideoKanbanKaburinCoins() { return (int)FirebaseRemoteConfig.GetValue("video_kanbankaburin_coins").LongValue; }
    public static double VideoKanbanKaburinCooldownMinutes() { return (int)FirebaseRemoteConfig.GetValue("video_kanbankaburin_cooldown").LongValue; }
    public static int VideoKanbanKaburinAdsPerCooldown() { return (int)FirebaseRemoteConfig.GetValue("video_kanbankaburin_ads_per_cooldown").LongValue; }

    public static int VideoCoinShopCoins() { return (int)FirebaseRemoteConfig.GetValue("video_coinshop_coins").LongValue; }
    public static double VideoCoinShopCooldownMinutes() { return (int)FirebaseRemoteConfig.GetValue("video_coinshop_cooldown").LongValue; }
    public static int VideoCoinShopAdsPerCooldown() { return (int)FirebaseRemoteConfig.GetValue("video_coinshop_ads_per_cooldown").LongValue; }

    public static int StaminaPriceCoins() { return (int)FirebaseRemoteConfig.GetValue("stamina_price_coins").LongValue; }

    public static int PlayerSkinAttackCoins() { return (int)FirebaseRemoteConfig.GetValue("player_skin_attack_coins").LongValue; }
    public static int PlayerSkinDashCoins() { return (int)FirebaseRemoteConfig.GetValue("player_skin_dash_coins").LongValue; }
    public static int PlayerSkinJumpCoins() { return (int)FirebaseRemoteConfig.GetValue("player_skin_jump_coins").LongValue; }

    void OnApplicationPause(bool pause)
    {
        if (pause) return;
        // Waiting on initSubject keeps fetchSubject from being used before Init creates it.
        // Because initSubject has completed by then, each of these subscriptions ends after its
        // one fetch request.
        initSubject.TakeUntilDestroy(gameObject)
            .Subscribe(_ => fetchSubject.OnNext(Unit.Default));
    }

    void Start()
    {
        // The scheduler is captured here on the main thread, because the continuation below may
        // run on another thread.
        var mainThreadScheduler = Scheduler.MainThread;
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            if (task.Result == DependencyStatus.Available)
            {
                // Unity's overloaded check is false once the component has been destroyed, so a
                // late continuation does nothing.
                if (!this) return;
                Observable.Start(() =>
                {
                    Init();
                }, mainThreadScheduler)
                    .Subscribe();
            }
            else
            {
                Debug.LogError(
                    "Could not resolve all Firebase dependencies: " + task.Result);
            }
        });
    }

    void OnDestroy()
    {
        if (fetchSubject != null) fetchSubject.Dispose();
    }

    void Init()
    {
        DontDestroyOnLoad(gameObject);
        // The interstitial strings are read one character per entry by Interstitial below, and the
        // numbers back the static getters above.
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>()
        {
            {"interstitial_gameclear", "FFT"},
            {"interstitial_editend", "T"},
            {"interstitial_worldupload", "T"},
            {"video_worldclear_coinrate", 2},
            {"video_kanbankaburin_coins", 300},
            {"video_kanbankaburin_cooldown", 60},
            {"video_kanbankaburin_ads_per_cooldown", 3},
            {"video_coinshop_coins", 300},
            {"video_coinshop_cooldown", 60},
            {"video_coinshop_ads_per_cooldown", 3},
            {"stamina_price_coins", 1000},
            {"player_skin_attack_coins", 500},
            {"player_skin_dash_coins", 500},
            {"player_skin_jump_coins", 500},
        });
        // Fetch failures are logged and swallowed, which leaves the current values in place.
        var fetchObservable = Observable.FromMicroCoroutine<Unit>(observer => Fetch(observer))
            .CatchIgnore((Exception e) =>
            {
                Debug.LogWarning("Remote config fetch failed: " + e);
            });
        fetchSubject = new UniRxExtensions.SelectSwitchFirstSubject<Unit, Unit>(_ => fetchObservable);
        fetchSubject.Subscribe();
        fetchSubject.OnNext(Unit.Default);
        // This is signalled only after fetchSubject is assigned, which the pause handler relies
        // on.
        initSubject.OnNext(Unit.Default);
        initSubject.OnCompleted();
    }

    /// <summary>
    /// Micro-coroutines resume once per frame on yield return null. The loop polls the task each
    /// frame and reports one Unit when the fetched values were activated, or an error otherwise.
    /// </summary>
    IEnumerator Fetch(IObserver<Unit> observer)
    {
        var fetchTask = FirebaseRemoteConfig.FetchAsync();
        while (true)
        {
            if (fetchTask.IsCompleted)
            {
                // ActivateFetched makes the fetched values the ones the getters return; a false
                // result is reported as an error.
                if (FirebaseRemoteConfig.ActivateFetched())
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                else
                {
                    observer.OnError(new InvalidOperationException("ActivateFetched failed."));
                }

                yield break;
            }

            if (fetchTask.IsFaulted)
            {
                observer.OnError(fetchTask.Exception);
                yield break;
            }

            if (fetchTask.IsCanceled)
            {
                observer.OnError(new InvalidOperationException("Fetch is cancelled."));
                yield break;
            }

            yield return null;
        }
    }


    public static class Interstitial
    {
        public static bool[] GameClearFrequency()
        {
            return GetInterstitialFrequency("interstitial_gameclear");
        }

        public static bool[] EditEndFrequency()
        {
            return GetInterstitialFrequency("interstitial_editend");
        }

        public static bool[] WorldUploadFrequency()
        {
            return GetInterstitialFrequency("interstitial_worldupload");
        }

        /// <summary>
        /// Example: "FFT" gives [false, false, true]. Any character other than 'T' reads as false,
        /// and a null string gives an empty array.
        /// </summary>
        static bool[] GetInterstitialFrequency(string key)
        {
            var frequencyString = FirebaseRemoteConfig.GetValue(key).StringValue;
            if (frequencyString == null) return new bool[0];
            var frequency = new bool[frequencyString.Length];
            for (var i = 0; i < frequency.Length; i++)
            {
                if (frequencyString[i] == 'T') frequency[i] = true;
            }
            return frequency;
        }
    }
}
