/*
 * Keeps a scene-wide stack of NGUI dialogs and hands out dialog prefabs. Show puts a dialog under
 * the dialog root and gives its UIPanel a depth one above the last stacked dialog, starting at
 * 100. Dismiss removes the dialog from the stack and destroys it. The static isShowLoadingAnime
 * flag tracks a single loading animation: CreateLoadingAnime creates it, and DestroyDialogAnime
 * removes it. Dismiss calls DestroyDialogAnime once the stack empties, and some prefab getters
 * call it before returning. The web view helpers instantiate panels directly and never join the
 * stack.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRxExtensions;
using UnityEngine;
using Utilities.Jallerio;
public class DialogManager : SingletonMonoBehaviour<DialogManager> {
	public GameObject defaultDialogPref;
	public GameObject itemOverDialogPref;
	public GameObject WebViewPanelPref;
	public GameObject reviewDialogPref;
	public WebViewPanel HelpWebViewPanelPref;
	/// <summary>
	/// Dialogs in display order; the last entry is the topmost and sets the next depth.
	/// </summary>
	public List<GameObject> dialogContainer;
	public DialogShare dialogSharePref;
	public GameObject NewMyPagePref;
	public GameObject DownloadingPref;
	public GameObject LoadingAnime;
	public GameObject maintenanceDialog;
	public Transform loadingParent;
	/// <summary>
	/// Resolved in Awake: the object named "DefaultUI" if one exists, otherwise the scene's UIRoot.
	/// </summary>
	Transform dialogParent;
	public GameObject dialogAnime;
	/// <summary>
	/// Guards CreateLoadingAnime against creating a second animation while one is shown.
	/// </summary>
	public static bool isShowLoadingAnime = false;

	protected override void Awake ()
	{
		base.Awake ();

		var defaultUI = GameObject.Find ("DefaultUI");
		dialogParent = defaultUI != null ? defaultUI.transform : null;
		if (dialogParent == null) {
			dialogParent = FindObjectOfType<UIRoot> ().transform;
		}
	}

	public static bool IsDialogShown() {
		return instance.dialogContainer.Count > 0;
	}

	/// <summary>
	/// Show the specified dialog.
	/// </summary>
	/// <param name="dialog">Dialog.</param>
	public static void Show(GameObject dialog = null)
	{

		dialog.transform.parent = instance.dialogParent;
		dialog.ResetScale ();

		// Example: an empty stack gives depth 100; with dialogs at 100 and 101 on the stack, the
		// new one gets 102.
		if (Instance.dialogContainer.Count == 0)
		{
			dialog.GetComponent<UIPanel>().depth = 100;
		}
		else
		{
			var prev = Instance.dialogContainer[Instance.dialogContainer.Count-1];
			var prevDepth = prev.GetComponent<UIPanel>().depth+1;

			dialog.GetComponent<UIPanel>().depth = prevDepth;
		}


		Debug.Log("Dialog Depth : " + dialog.GetComponent<UIPanel>().depth);

		Instance.dialogContainer.Add (dialog);
	}

	/// <summary>
	/// Dismiss the specified dialog.
	/// </summary>
	/// <param name="dialog">Dialog.</param>
	public static void Dismiss(GameObject dialog)
	{
		Instance.dialogContainer.Remove (dialog);
		Destroy (dialog);
		// The loading animation is removed only when the last stacked dialog closes.
		if (Instance.dialogContainer.Count == 0 && isShowLoadingAnime) {
			DestroyDialogAnime ();
		}
	}

	public static void DestroyDialogAnime()
	{
		isShowLoadingAnime = false;
		Destroy(Instance.dialogAnime);
	}

	public static GameObject DefaultDialogPrefab()
	{
		return Instance.defaultDialogPref;
	}

	public static GameObject ReviewDialogPrefab()
	{
		return Instance.reviewDialogPref;
	}

	public static GameObject NewMyPagePrefab()
	{
		return Instance.NewMyPagePref;
	}

	public static GameObject ResourceDownloaderPrefab()
	{
		// Any loading animation is cleared before the downloader prefab is handed out.
		DestroyDialogAnime ();
		return Instance.DownloadingPref;
	}

	/// <summary>
	/// 種類を指定してダイアログを作る (show が true ならそのまま表示する)
	/// </summary>
	public static MonoBehaviour CreateNormalDialog(Jallerio.Remake.DialogType type, bool show)
	{
		// Only ResourceDownloaderDialog is handled; any other type returns null and nothing is
		// shown.
		MonoBehaviour dialog = null;
		switch (type) {
		case Jallerio.Remake.DialogType.ResourceDownloaderDialog:
			dialog = DefaultDialog.ShowResourceDownloaderDialog ();
			break;
		}
		if (show && dialog != null) {
			// SendMessage calls a method named Show on the components of the dialog's GameObject.
			dialog.SendMessage ("Show");
		}
		return dialog;
	}

	public static GameObject MaintenancePrefab() {
		DestroyDialogAnime ();
		return Instance.maintenanceDialog;
	}

	public static void CreateLoadingAnime()
	{
		if (isShowLoadingAnime)
			return;

		// Placed under loadingParent and kept in dialogAnime so that DestroyDialogAnime can remove
		// it.
		Instance.dialogAnime = Instantiate (Instance.LoadingAnime, Instance.loadingParent);
		isShowLoadingAnime = true;
	}

	public static void ItemOverDialogShow(int itemLimitOver) {
	}

	public static GameObject ShowWebView(string url, IObserver<Unit> closeObserver = null) {
		var dialog = Instantiate (instance.WebViewPanelPref);
		dialog.ResetScale ();
		dialog.ResetLocalPosition ();

		WebViewPanel wvp = dialog.GetComponent<WebViewPanel>();
		wvp.ShowWeb (url);
		// The escape session stays open while the web view is shown and is disposed in Finally,
		// both on close and when the manager is destroyed.
		IEscapeSession escapeSession = EscapeManager.Default.BeginSession();
		// Checks the panel's UniWebView component every frame and stops at the first value that
		// reads as false, i.e. once the component is gone; closeObserver then gets one OnNext and
		// OnCompleted.
		wvp.ObserveEveryValueChanged(x => x.GetComponent<UniWebView>()).TakeFirst(x => !(bool)x).TakeUntilDestroy(instance.gameObject).Finally(() => 
			{escapeSession.Dispose();}).Subscribe(_ => 
				{
					if (closeObserver != null) {
						closeObserver.OnNext (Unit.Default);
						closeObserver.OnCompleted();
					}
				});
		return dialog;
	}

	public static WebViewPanel ShowHelpWebView(string url, GameObject parent ,int close_show = 1, VoidDelegate closed = null, WebViewSizeSource sizeSource = null) {
		WebViewPanel dialog = Instantiate (instance.HelpWebViewPanelPref);
		dialog.ShowWeb (url, close_show, closed, WebViewPanel.ShowType.HELP, sizeSource);
		return dialog;
	}

	public static void ShowWebViewHTML(string html, string url, GameObject parent, int close_show = 1, VoidDelegate closed = null) {
		var dialog = Instantiate (instance.WebViewPanelPref);
		// Unlike ShowWebView, this places the panel under the given parent.
		dialog.transform.parent = parent.transform;
		dialog.ResetScale ();
		dialog.ResetLocalPosition ();

		WebViewPanel wvp = dialog.GetComponent<WebViewPanel>();
		wvp.ShowWebHTML (html, url, close_show, closed, WebViewPanel.ShowType.HELP);
	}

	public  void ShowShareDialog(VoidDelegate completion = null) {
		var dialog = Instantiate (dialogSharePref);
		dialog.AddButton (DDButtonColor.Red, Localization.Get ("Edit_Game_Failure_Main"), () => {
			dialog.Dismiss();
			if (completion != null)
				completion.Invoke ();
		});

		dialog.Show ();
		// Runs after dialog.Show and lowers by 10 whatever depth that call set.
		dialog.GetComponent<UIPanel> ().depth = dialog.GetComponent<UIPanel> ().depth + -10;
	}
}
