/*
 * Hosts a web page inside a menu panel, sized from the sizeSource widget and the camera tagged
 * DefaultUICamera. SetURL replaces any previous view and escape session, and can notify an
 * observer once when the page closes. OnDisable removes both the view and the session.
 */
using System;
using Utilities.Nintsuku;
using UnityEngine;
using UniRx;
using UniRxExtensions;
public class MenuWebViewPanel : MonoBehaviour
{
    public UIWidget sizeSource;
    [SerializeField]
    private string startURL;

     GameObject webView;
     IEscapeSession escapeSession;
    public void SetURL(string url, IObserver<Unit> closeObserver=null)
    {
        if(webView != null)
        {
            Destroy(webView);
        }
        // Any earlier view is destroyed first, so the panel holds at most one view at a time.
        webView= DialogManager.ShowHelpWebView(url, gameObject,0, null, new WebViewSizeSource(sizeSource, FindDefaultUICamera())).gameObject;

        if(escapeSession != null)
        {
            escapeSession.Dispose();
        }
        escapeSession = EscapeManager.Default.BeginSession();

        if(closeObserver != null)
        {
            // Each frame, the component is looked up. When it first comes back null, the observer
            // gets OnNext and then OnCompleted. Watching stops if this panel is destroyed.
            this.webView
         .ObserveEveryValueChanged(x => x.GetComponent<UniWebView>())
         .TakeFirst(x => x == null)
         .TakeUntilDestroy(this)
         .Subscribe(_ => {
             closeObserver.OnNext(Unit.Default);
             closeObserver.OnCompleted();
         });
        }
    }

    static Camera FindDefaultUICamera()
    {
        return GameObject.FindWithTag("DefaultUICamera").GetComponent<Camera>();
    }
    void OnDisable()
    {
        if (webView != null)
        {
            Destroy(webView);
        }
        if(escapeSession != null)
        {
            escapeSession.Dispose();
            escapeSession = null;
        }
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(startURL))
        {
            SetURL(startURL);
        }
    }
}
