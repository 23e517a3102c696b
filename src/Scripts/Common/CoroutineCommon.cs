using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// MonoBehaviour を持たない所からでも、少し後に処理を呼ぶ
/// </summary>
public static class CoroutineCommon
{
    // コルーチンを動かすためのシーンをまたいで残るオブジェクト
    private class Runner : MonoBehaviour
    {
    }

    private static Runner runner;

    private static Runner GetRunner()
    {
        if (runner == null)
        {
            var go = new GameObject("CoroutineCommon");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        return runner;
    }

    /// <summary>
    /// 1フレーム後に呼ぶ
    /// </summary>
    public static void CallWaitForOneFrame(Action action)
    {
        GetRunner().StartCoroutine(WaitForOneFrame(action));
    }

    /// <summary>
    /// seconds 秒後に呼ぶ (Time.timeScale の影響を受ける)
    /// </summary>
    public static void CallWaitForSeconds(float seconds, Action action)
    {
        GetRunner().StartCoroutine(WaitForSeconds(seconds, action));
    }

    /// <summary>
    /// seconds 秒後に呼ぶ (Time.timeScale の影響を受けない)
    /// </summary>
    public static void CallWaitForSecondsIgnoreTimescale(float seconds, Action action)
    {
        GetRunner().StartCoroutine(WaitForSecondsRealtime(seconds, action));
    }

    private static IEnumerator WaitForOneFrame(Action action)
    {
        yield return null;
        action();
    }

    private static IEnumerator WaitForSeconds(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    private static IEnumerator WaitForSecondsRealtime(float seconds, Action action)
    {
        yield return new WaitForSecondsRealtime(seconds);
        action();
    }
}
