/*
 * Keeps a process-wide count of requests to block NGUI touch input and switches every UICamera off
 * while the count is above zero. DisableAllUICameras raises the count and hands back the handle
 * from Increment. The constructor's subscription pushes each count change to the cameras, and
 * OnSceneLoaded reapplies the current state to cameras of a newly loaded scene.
 */
using System;
using System.Linq;
using UniRx;
using UniRxExtensions;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class NguiTouchDisablementManager
{
    public static NguiTouchDisablementManager Default { get { return instance; } }

    readonly BehaviorSubject<int> subject = new BehaviorSubject<int>(0);

    static readonly NguiTouchDisablementManager instance = new NguiTouchDisablementManager();

    NguiTouchDisablementManager()
    {
        // BehaviorSubject replays its current value on subscribe, so cameras are set enabled as
        // soon as the instance is built.
        subject
            .Select(x => x <= 0)
            .Subscribe(enabled =>
            {
                SetAllUICamerasEnabled(enabled);
            });

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    ~NguiTouchDisablementManager()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        SetAllUICamerasEnabled(subject.Value == 0);
    }

    public IDisposable DisableAllUICameras()
    {
        return subject.Increment();
    }

    static void SetAllUICamerasEnabled(bool enabled)
    {
        var uiCameras = UnityEngine.Object.FindObjectsOfType<UICamera>();
        foreach (var x in uiCameras)
        {
            x.enabled = enabled;
            // Multi-touch is allowed only while the active scene is named "Level".
            x.allowMultiTouch = SceneManager.GetActiveScene().name == "Level";
        }
    }
}
