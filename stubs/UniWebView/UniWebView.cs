// Stand-in for the UniWebView plugin: no page is shown; a load completes successfully a frame later and no message ever comes from a page.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public enum UniWebViewTransitionEdge { None }

public struct UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public struct UniWebViewMessage
{
    public string path;
    public Dictionary<string, string> args;
}

public static class UniWebViewHelper
{
    public static int screenHeight { get { return Screen.height; } }

    public static int screenWidth { get { return Screen.width; } }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event LoadCompleteDelegate OnLoadComplete;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation { add { } remove { } }
    public event ReceivedMessageDelegate OnReceivedMessage { add { } remove { } }

    public string url;
    public bool backButtonEnable = true;

    public void SetShowSpinnerWhenLoading(bool show) { }

    public void Load()
    {
        StartCoroutine(Loaded());
    }

    public void LoadHTMLString(string htmlString, string baseUrl)
    {
        url = baseUrl;
        StartCoroutine(Loaded());
    }

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        if (finishAction != null) finishAction();
    }

    IEnumerator Loaded()
    {
        yield return null;
        if (OnLoadComplete != null) OnLoadComplete(this, true, null);
    }
}
