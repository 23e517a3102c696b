/*
 * Hosts an embedded web view inside a panel with a title and a close button. SetURL replaces any
 * existing view with one sized to sizeSource, and subscribes the close button to destroy the whole
 * panel. OnDisable removes the view. Start loads startURL when it is set.
 */
using UnityEngine;
using UniRx;

public class CommonWebViewPanel : MonoBehaviour
{

    public UIWidget sizeSource;
    public UILabel titleLabel;
    public UIButton closeButton;
    [SerializeField]
    string startURL;
    GameObject webView;

    public void SetTitle(string title)
    {
        titleLabel.text = title;
    }

    public void SetURL(string url)
    {
        // Only one view is kept: the previous one is destroyed before a new one is made.
        if (webView)
        {
            Destroy( webView );
        }
        // The view is sized to sizeSource through the UI camera and parented under this panel.
        webView = DialogManager.ShowHelpWebView(url, gameObject, 0, null, new WebViewSizeSource( sizeSource, FindDefaultUICamera() )).gameObject;
        // TakeUntilDestroy ends the subscription when the panel is destroyed.
        closeButton.onClick.AsObservable().TakeUntilDestroy(gameObject).Subscribe(_ => {
            
            Destroy( gameObject );
        });
    }

    /// <summary>
    /// An object tagged DefaultUICamera must be in the scene. FindWithTag returns null otherwise,
    /// and GetComponent would then throw.
    /// </summary>
    static Camera FindDefaultUICamera()
    {
        return GameObject.FindWithTag( "DefaultUICamera" ).GetComponent<Camera>();
    }

    /// <summary>
    /// The view is removed when the panel is disabled, so a panel that is enabled again needs
    /// SetURL called again.
    /// </summary>
    private void OnDisable()
    {
        if (webView)
        {
            Destroy( webView );
        }
    }



    /// <summary>
    /// Panels set up in the inspector load their URL on start. Panels created in code call SetURL
    /// themselves.
    /// </summary>
    void Start()
    {
        if (!string.IsNullOrEmpty( startURL ))
        {
            SetURL( startURL );
        }
    }

}
