/*
 * Hosts a UniWebView on this object that loads a URL or an HTML string behind a processing dialog,
 * shows the page when loading completes and sizes it by show type. The close button stays hidden
 * until the load ends and then appears only when close_show is 1. Closing destroys the panel and
 * then calls the closed callback; an application pause, the offline error dialog and an "open_url"
 * message with close_show 1 all close it this way. The static isShowWeb is true from a load until
 * the panel is disabled.
 */
using System;
using UnityEngine;
using Utilities.Jallerio;

public class WebViewPanel : MonoBehaviour
{
	public enum ShowType
	{
		DEFAULT,
		HELP,
		NOTICE
	}

	private static class Utils
	{
		/// <summary>
		/// Converts a widget's corners to screen pixels and returns insets as top, left, bottom,
		/// right; screen y grows upward, so the top inset is screen height minus max.y. Example: on
		/// a 1000 by 800 screen, corners at (100, 50) and (900, 700) give top 100, left 100, bottom
		/// 50, right 100.
		/// </summary>
		public static UniWebViewEdgeInsets EdgeInsetsForWidget(UIWidget widget, Camera camera)
		{
			float screenWidth = Screen.width;
			float screenHeight = Screen.height;
			Vector3 min;
			Vector3 max;
			WebViewPanel.Utils.GetMinMax(widget, out min, out max);
			min = camera.WorldToScreenPoint(min);
			max = camera.WorldToScreenPoint(max);
			// PixelConverter returns 1, so the insets stay in screen pixels.
			float scale = WebViewPanel.Utils.PixelConverter();
			return new UniWebViewEdgeInsets(Mathf.RoundToInt((screenHeight - max.y) * scale), Mathf.RoundToInt(min.x * scale), Mathf.RoundToInt(min.y * scale), Mathf.RoundToInt((screenWidth - max.x) * scale));
		}

		private static float PixelConverter()
		{
			return 1f;
		}

		private static void GetMinMax(UIWidget widget, out Vector3 min, out Vector3 max)
		{
			// pivotOffset is the pivot as a fraction of the size, so a 200-wide widget with pivot
			// x 0.5 spans local x -100 to 100.
			Vector2 pivotOffset = widget.pivotOffset;
			float left = -pivotOffset.x * widget.width;
			float bottom = -pivotOffset.y * widget.height;
			float x = left + widget.width;
			float y = bottom + widget.height;
			Transform transform = widget.transform;
			min = transform.TransformPoint(left, bottom, 0f);
			max = transform.TransformPoint(x, y, 0f);
		}
	}

	private const int TabletIdiom = 1;

	public static bool isShowWeb = false;

	private UniWebView _webView;

	private VoidDelegate _closed;

	/// <summary>
	/// 1 means the close button appears after loading and the default layout keeps a bottom strip
	/// free.
	/// </summary>
	private int _close_show = 1;

	private WebViewSizeSource sizeSource;

	private GameObject loadingDialog;

	private WebViewPanel.ShowType showType;

	public UIButton btnClose;

	public void ShowWeb(string url, int close_show = 1, VoidDelegate closed = null, WebViewPanel.ShowType type = WebViewPanel.ShowType.DEFAULT, WebViewSizeSource sizeSource = null)
	{
		this.sizeSource = sizeSource;
		// Offline, nothing loads; an error dialog whose OK closes the panel is shown instead.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			this._webView = base.GetComponent<UniWebView>();
			if (this._webView)
			{
				this.loadingDialog = DefaultDialog.Instantiate(DialogStyle.Processing, string.Empty, string.Empty).gameObject;
				this.loadingDialog.GetComponent<DefaultDialog>().Show();
				this._close_show = close_show;
				this._closed = closed;
				this.showType = type;
				this._webView.SetShowSpinnerWhenLoading(true);
				this._webView.OnLoadComplete += new UniWebView.LoadCompleteDelegate(this.OnLoadComplete);
				this._webView.InsetsForScreenOreitation += new UniWebView.InsetsForScreenOreitationDelegate(this.InsetsForScreenOreitation);
				this._webView.OnReceivedMessage += new UniWebView.ReceivedMessageDelegate(this.OnReceivedMessage);
				this._webView.backButtonEnable = true;
			}
			this._webView.url = url;
			this._webView.Load();
			WebViewPanel.isShowWeb = true;
			this.btnClose.gameObject.SetActive(false);
			return;
		}
		string message = Localization.Get("exception_screen_1");
		DefaultDialog errorDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, message, string.Empty);
		errorDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", delegate
		{
			this.OnClickWebClose();
		}, true);
		errorDialog.Show();
	}

	private void OnDisable()
	{
		WebViewPanel.isShowWeb = false;
	}

	public void ShowWebHTML(string html, string url, int close_show = 1, VoidDelegate closed = null, WebViewPanel.ShowType type = WebViewPanel.ShowType.HELP)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			this._webView = base.GetComponent<UniWebView>();
			if (this._webView)
			{
				this.loadingDialog = DefaultDialog.Instantiate(DialogStyle.Processing, string.Empty, string.Empty).gameObject;
				this.loadingDialog.GetComponent<DefaultDialog>().Show();
				this._close_show = close_show;
				this._closed = closed;
				this.showType = type;
				this._webView.SetShowSpinnerWhenLoading(true);
				this._webView.OnLoadComplete += new UniWebView.LoadCompleteDelegate(this.OnLoadComplete);
				this._webView.InsetsForScreenOreitation += new UniWebView.InsetsForScreenOreitationDelegate(this.InsetsForScreenOreitation);
				this._webView.OnReceivedMessage += new UniWebView.ReceivedMessageDelegate(this.OnReceivedMessage);
				this._webView.backButtonEnable = true;
			}
			this._webView.LoadHTMLString(html, url);
			WebViewPanel.isShowWeb = true;
			this.btnClose.gameObject.SetActive(false);
			return;
		}
		string message = Localization.Get("exception_screen_1");
		DefaultDialog errorDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, message, string.Empty);
		errorDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", delegate
		{
			this.OnClickWebClose();
		}, true);
		errorDialog.Show();
	}

	private void OnApplicationPause(bool pause)
	{
		// Pausing the application closes the panel, which also runs the closed callback.
		if (pause && this.gameObject != null)
		{
			this.OnClickWebClose();
		}
	}

	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		// Both outcomes dismiss the processing dialog and reveal the close button when close_show
		// is 1; only a successful load shows the page.
		if (this.loadingDialog != null)
		{
			DialogManager.Dismiss(this.loadingDialog);
		}
		if (success)
		{
			webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			if (this._close_show == 1)
			{
				this.btnClose.gameObject.SetActive(true);
			}
		}
		else
		{
			Debug.Log("Something wrong in webview loading: " + errorMessage);
			if (this._close_show == 1)
			{
				this.btnClose.gameObject.SetActive(true);
			}
		}
	}

	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
	{
		WebViewPanel.ShowType showType = this.showType;
		// DEFAULT fills the screen, leaving the bottom eighth free when close_show is 1, e.g. 100
		// pixels on an 800-pixel-tall screen. HELP and NOTICE follow the sizeSource widget when
		// one is set, otherwise fixed fractions: top 32%, bottom 12% and 12% per side, or top 37%
		// and bottom 21% when the idiom is TabletIdiom.
		if (showType != WebViewPanel.ShowType.HELP && showType != WebViewPanel.ShowType.NOTICE)
		{
			if (this._close_show == 1)
			{
				return new UniWebViewEdgeInsets(0, 0, (int)(UniWebViewHelper.screenHeight * 0.125f), 0);
			}
			return new UniWebViewEdgeInsets(0, 0, 0, 0);
		}
		else
		{
			if (this.sizeSource != null)
			{
				return WebViewPanel.Utils.EdgeInsetsForWidget(this.sizeSource.Widget, this.sizeSource.Camera);
			}
			if (Everyplay.GetUserInterfaceIdiom() != TabletIdiom)
			{
				return new UniWebViewEdgeInsets((int)(UniWebViewHelper.screenHeight * 0.32f), (int)(UniWebViewHelper.screenWidth * 0.12f), (int)(UniWebViewHelper.screenHeight * 0.12f), (int)(UniWebViewHelper.screenWidth * 0.12f));
			}
			return new UniWebViewEdgeInsets((int)(UniWebViewHelper.screenHeight * 0.37f), (int)(UniWebViewHelper.screenWidth * 0.12f), (int)(UniWebViewHelper.screenHeight * 0.21f), (int)(UniWebViewHelper.screenWidth * 0.12f));
		}
	}

	public void OnClickWebClose()
	{
		if (this.loadingDialog != null)
		{
			DialogManager.Dismiss(this.loadingDialog);
		}
		SoundManager.PlaySE("CloseWindow", 1f, 0f, false);
		// Destroy takes effect at the end of the frame, so the closed callback below still runs on
		// a live object.
		UnityEngine.Object.Destroy(this.gameObject);
		if (this._closed != null)
		{
			this._closed();
		}
	}

	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		// Only "open_url" messages are handled: the panel closes first when close_show is 1, then
		// the url argument is opened outside the app.
		if (message.path == "open_url")
		{
			if (this.gameObject != null && this._close_show == 1)
			{
				this.OnClickWebClose();
			}
			Application.OpenURL(string.Empty + message.args["url"]);
		}
	}
}
