/*
 * Builds, shows and closes the game's NGUI dialogs from prefabs that DialogManager supplies. The
 * static factories clone a prefab, call SetStyle before SetValues (SetValues branches on the style
 * just set), add buttons, then call Show, which plays the body tween forward and registers the
 * object with DialogManager. Every button added through AddButton runs its callback and then
 * starts Dismiss, which plays the tween in reverse and completes through DismissObservable.
 * ShowFinished removes the dialog only after isFinishShown has been cleared. ShowDialogAsync wraps
 * the same flow in an IObservable that emits one DialogResult per subscription, building a new
 * dialog each time it is subscribed.
 */
using System;
using UnityEngine;
using System.Collections;
using UniRx;
using UniRxExtensions;
using Utilities.Nintsuku;

public class DefaultDialog : MonoBehaviour 
{
	//ダイアログスタイルタイプ
	public enum DialogFixedStyle
	{
		GemNotEnoughConfirmation	= 0,	// ジェム不足確認
		GemBuyConfirmation			= 1,	// ジェム購入確認
		CoinNotEnoughConfirmation	= 2,	// コイン不足確認
		CoinBuyConfirmation			= 3,	// コイン購入確認
		StaminaRecoveryConfirmation = 4,	// スタミナ回復確認
		AddItemBoxConfirmation		= 5,	// アイテムBOX追加確認
		AddStageFrameConfirmation	= 6,	// ステージ枠追加確認
    };     

	public DefaultDialogButton buttonPref;
	public DialogStyle dialogStyle;
	[Header("ダイアログ")]
	public GameObject dialogBody;
	public UISprite bodyBackBody;

	public UITexture background;
	public UILabel lblTitle;
	public UILabel lblMessage;
	public UILabel lblProcessing;		//処理中・アップデート時表示ラベル

	public UIGrid gridButtonsContainer;

	public UIButton btnExit;
	public UIButton btnShare;
	public UIButton btnMovie;
	public UILabel lblValue1;
	public UILabel lblValue2;
	public UILabel lblValue3;

	[Header("コンテンツダウンロード")]
	public UIProgressBar progressBar;
	public UITexture imgLoadingIndicator;

	[Header("通知")]
	public GameObject notificationBody;
	public UILabel lblNotificarion;
	public UILabel lblSubNotificarion;

	[Header("報酬")]
	public GameObject rewardBody;
	public UISprite imgReward;
	public GameObject gemEffect;
	public GameObject coinEffect;
	public UILabel lblReward;
	public UILabel lblSubReward;

	/// <summary>
	/// True from Show until a dismiss begins. It keeps the Processing text loop running and makes
	/// ShowFinished do nothing while the dialog is up.
	/// </summary>
	bool isFinishShown = false;

	/// <summary>
	/// Runs when a reward or notification closes, either after the timeout in Notification or on a
	/// tap in OnDismissNotification.
	/// </summary>
	VoidDelegate notificationCompletion;
	VoidDelegate exitSelected;
	VoidDelegate shareSelected;
	VoidDelegate movieSelected;
	/// <summary>
	/// Set for the first two seconds of a reward shown with no timeout, so taps in that window do
	/// not close it.
	/// </summary>
	bool tapCancel;

	/// <summary>
	/// Clones the default prefab and styles it. The dialog is not visible until Show is called. For
	/// Processing it also starts DialogManager's loading animation.
	/// </summary>
	public static DefaultDialog Instantiate(DialogStyle style = DialogStyle.Buttons, string title = "", string message = "")
	{
		GameObject obj = Instantiate(DialogManager.DefaultDialogPrefab());
		DefaultDialog dialog = obj.GetComponent<DefaultDialog>();

		dialog.SetStyle(style);
		dialog.SetValues(title, message);

		if (style == DialogStyle.Processing)
		{
			DialogManager.CreateLoadingAnime();
		}

		return dialog;
	}

	/// <summary>
	/// Same setup as Instantiate, but cloned from a different DialogManager prefab.
	/// </summary>
	public static DefaultDialog Review(DialogStyle style = DialogStyle.Buttons, string title = "", string message = "")
	{
		GameObject obj = Instantiate(DialogManager.ReviewDialogPrefab());
		DefaultDialog dialog = obj.GetComponent<DefaultDialog>();

		dialog.SetStyle(style);
		dialog.SetValues(title, message);

		if (style == DialogStyle.Processing)
		{
			DialogManager.CreateLoadingAnime();
		}

		return dialog;
	}

	public static Jallerio.Remake.UI.Dialog.ResourceDownloaderDialog ShowResourceDownloaderDialog()
	{
		GameObject obj = Instantiate(DialogManager.ResourceDownloaderPrefab());
		Jallerio.Remake.UI.Dialog.ResourceDownloaderDialog dialog = obj.GetComponent<Jallerio.Remake.UI.Dialog.ResourceDownloaderDialog>();

        return dialog;
	}

	/// <summary>
	/// Only sets the texts and applies no style, so SetValues uses whatever dialogStyle the prefab
	/// was saved with.
	/// </summary>
	public static DefaultDialog ShowMaintenanceDialog(string title = "", string message = "")
	{
		GameObject obj = Instantiate(DialogManager.MaintenancePrefab());
		DefaultDialog dialog = obj.GetComponent<DefaultDialog>();

		dialog.SetValues(title, message);
        return dialog;
	}


	/// <summary>
	/// Runs completion at once if it is given. The title, message and showTime arguments are not
	/// read.
	/// </summary>
	public static void ShowNotification(string title = "", string message = "", float showTime = 1.5f, VoidDelegate completion = null)
	{
		if(completion != null)
		{
			completion();
		}
	}


	public static void ShowReward(bool isGem = true, string title = "", string message = "", VoidDelegate completion = null)
	{
		const bool isCompleted = true;
		GameObject obj = Instantiate(DialogManager.DefaultDialogPrefab());
		DefaultDialog dialog = obj.GetComponent<DefaultDialog>();

		dialog.SetStyle(DialogStyle.Reward);
		dialog.SetValues(title, message);
		// With a timeout of zero, Notification takes the branch that has no timeout.
		// StartCoroutine runs it up to its first yield, so the dialog is registered and the sound
		// plays before the lines below run.
		dialog.StartCoroutine(dialog.Notification(0));
		dialog.background.enabled = false;
		dialog.imgReward.spriteName = (isGem == true) ? "icon_gem" : "coin";
		// Because isCompleted is true, the gem effect is active exactly when isGem is true, and
		// the coin effect is active otherwise.
		dialog.gemEffect.SetActive((isGem == isCompleted));
		dialog.coinEffect.SetActive((isGem != isCompleted));
		// The zero-timeout branch never reads this field, so setting it after the coroutine starts
		// still reaches OnDismissNotification.
		dialog.notificationCompletion = completion;		
	}

	/// <summary>
	/// Turns on the renderer of whichever reward effect ShowReward activated.
	/// </summary>
	public void RewardShown()
	{
		if (gemEffect.activeSelf)
		{
			gemEffect.GetComponent<Renderer>().enabled = true;
		}
		if (coinEffect.activeSelf)
		{
			coinEffect.GetComponent<Renderer>().enabled = true;
		}
	}


	/// <summary>
	/// Writes texts into the labels of the current dialogStyle, so SetStyle must run first.
	/// Processing, Updating and Loading have no case here and change nothing.
	/// </summary>
	public void SetValues(string title = "", string message = "")
	{
		switch (dialogStyle)
		{
		case DialogStyle.Reward:
			lblReward.text = title;
			lblSubReward.text = message;
			break;
		case DialogStyle.Notification:
			lblNotificarion.text = title;
			// A non-empty message adds a line break to the title and fills the sub label. An empty
			// message leaves the sub label as it was.
			if (message.Length > 0)
			{
				lblNotificarion.text += "\n";
				lblSubNotificarion.text = message;
			}

			break;
		case DialogStyle.Buttons:
			// A null label is skipped. An empty string hides its label instead of showing a blank
			// line.
			if (lblTitle != null)
			{
				if (title.Length > 0)
				{
					lblTitle.gameObject.SetActive(true);
					lblTitle.text = title;
				}
				else
				{
					lblTitle.gameObject.SetActive(false);
				}
			}
			if (lblMessage != null)
			{
				if (message.Length > 0)
				{
					lblMessage.gameObject.SetActive(true);
					lblMessage.text = message;
				}
				else
				{
					lblMessage.gameObject.SetActive(false);
				}
			}
			break;
		case DialogStyle.Downloading:
			// Downloading always shows both labels, even when the text is empty.
			lblTitle.gameObject.SetActive(true);
			lblTitle.text = title;	
			lblMessage.gameObject.SetActive(true);
			lblMessage.text = message;
			break;
		}
	}

	/// <summary>
	/// Lays out three labels side by side and centres them as a group, with a 20-unit gap between
	/// the first and second label.
	/// </summary>
	public void SetValue(string text1, string value, string text2)
	{
		lblValue1.gameObject.SetActive(true);
		lblValue2.gameObject.SetActive(true);
		lblValue3.gameObject.SetActive(true);

		lblValue1.text = text1;
		lblValue2.text = value;
		lblValue3.text = text2;

		// Total width of the row. For example, widths 100, 40 and 60 give df 220. Label 1 then
		// centres at -60, label 2 at -10 + 20 + 20 = 30 and label 3 at 50 + 30 = 80, so the row
		// spans -110 to 110.
		float df = lblValue1.width + lblValue2.width + lblValue3.width + 20;

		// left
		Vector3 pos = lblValue1.transform.localPosition;
		pos.x = (-1 * (df / 2)) + (lblValue1.width / 2);
		lblValue1.transform.localPosition = pos;

		// center
		float afterX = lblValue1.transform.localPosition.x + (lblValue1.width / 2);
		Vector3 pos2 = lblValue2.transform.localPosition;
		pos2.x = afterX + ((lblValue2.width / 2f) + 20);
		lblValue2.transform.localPosition = pos2;

		// right
		afterX = lblValue2.transform.localPosition.x + (lblValue2.width / 2);
		Vector3 pos3 = lblValue3.transform.localPosition;
		pos3.x = afterX + (lblValue3.width / 2f);
		lblValue3.transform.localPosition = pos3;
	}

	/// <summary>
	/// Records the style, then switches the prefab's sections. Reward and Notification hide the
	/// main body and show their own. The three waiting styles hide the body's backing sprite.
	/// </summary>
	public void SetStyle(DialogStyle style)
	{
		dialogStyle = style;
		switch (style)
		{
		case DialogStyle.Reward:
			dialogBody.SetActive(false);
			rewardBody.SetActive(true);
			break;
		case DialogStyle.Notification:
			dialogBody.SetActive(false);
			notificationBody.SetActive(true);
			break;
		case DialogStyle.Processing://汎用時・マスト・ロビー入室時・ミニゲーム終了・ミニゲーム参加時
			bodyBackBody.enabled = false;
			break;
		case DialogStyle.Updating://更新時はDetail表示を薄くして操作不能にする
			bodyBackBody.enabled = false;
			break;
		case DialogStyle.Loading:
			bodyBackBody.enabled = false;
			break;
		case DialogStyle.Downloading:
            // dialogStyle is already Downloading here, so this call lands in the Downloading case
            // of SetValues. Instantiate calls SetValues right after with its own title and
            // message, and that replaces this text.
            SetValues(Localization.Get("wait_screen_2", true), string.Empty);

			progressBar.gameObject.SetActive(true);
			imgLoadingIndicator.gameObject.SetActive(true);

			break;
		}
	}

	/// <summary>
	/// Clones buttonPref into the grid and wires it so that a click plays a sound, runs selected,
	/// then closes the dialog. Blue buttons play the negative sound; every other colour plays the
	/// positive one.
	/// </summary>
	public DefaultDialogButton AddButton(DDButtonColor color = DDButtonColor.White, DDBIcon icon = DDBIcon.Non, string title = "", VoidDelegate selected = null, bool isEnable = true)
	{
		var button = Instantiate(buttonPref);
        
		VoidDelegate d0 = delegate()
		{
			if (color == DDButtonColor.Blue){
				SoundManager.PlaySE("ButtonNegative", 1f, 0f, false);
			} else {
				SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
			}

			if(selected != null){
				// Runs before Dismiss, so the callback sees the dialog still open.
				selected();
			}

			Dismiss(false);// ダイアログ終了時に二重でタッチ入力が入ることを想定して、最初の入力を受け取った時点で後をブロックするように即時dismissする
		};

		button.SetValue(color, icon, title, d0);

		gridButtonsContainer.AddChild(button.transform);
		// Reset after parenting so the clone sits at the grid's scale and origin before the grid
		// lays it out.
		button.gameObject.ResetScale();
		button.gameObject.ResetLocalPosition();

		// Asks the grid to lay out its children again, so each added button lines up.
		gridButtonsContainer.repositionNow = true;

		// 非アクティブになっているボタンなら制御を入れといてやる
		if(!isEnable){
			// A disabled button gets no collider hits, its component is turned off and it is
			// greyed.
			button.GetComponent<Collider>().enabled = false;
			button.enabled = false;
			button.SetColor (DDButtonColor.DarkGray);
		}

        return button;
	}


	public DefaultDialogButton AddOKButton(VoidDelegate selected = null, bool isRed = true)
    {
		// OK and Yes default to red. Passing isRed false makes the button blue, which also
		// switches its click sound to the negative one.
		DDButtonColor color = (isRed ? DDButtonColor.Red : DDButtonColor.Blue);
		string title = Localization.Get("generic_button_1", true);
		return AddButton(color, DDBIcon.Non, title, selected);
	}

	public DefaultDialogButton AddYesButton(VoidDelegate selected = null, bool isRed = true)
    {
		DDButtonColor color = (isRed ? DDButtonColor.Red : DDButtonColor.Blue);
		string title = Localization.Get("generic_button_5", true);

		return AddButton(color, DDBIcon.Non, title, selected);
	}

	public DefaultDialogButton AddCancelButton(VoidDelegate selected = null)
    {
		DDButtonColor color = DDButtonColor.Blue;
		string title = Localization.Get("generic_button_2", true);
		var button = AddButton(color, DDBIcon.Non, title, selected);
		// Cancel and No answer the escape key. OK and Yes do not, unless the caller turns it on,
		// as ShowDialog does.
		button.SetClickOnEscape(true);
		return button;
	}

	public DefaultDialogButton AddNoButton(VoidDelegate selected = null)
    {
		DDButtonColor color = DDButtonColor.Blue;
		string title = Localization.Get("generic_button_6", true);
		var button = AddButton(color, DDBIcon.Non, title, selected);
		button.SetClickOnEscape(true);
		return button;
	}

    [HideInInspector]
	public void OnExitButton(VoidDelegate selected = null)
    {
		// Reveals the exit button and stores its callback.
		btnExit.gameObject.SetActive(true);
		exitSelected = selected;
	}

	/// <summary>
	/// Plays the sound only when a callback is set, but always starts an animated Dismiss.
	/// </summary>
	public void OnClickExit()
	{
		if(exitSelected != null){
			SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
			exitSelected();
		}

		Dismiss();
	}

    [HideInInspector]
	public void OnShareButton(VoidDelegate selected = null)
    {
		btnShare.gameObject.SetActive(true);
		shareSelected = selected;
	}

	public void OnClickShare()
	{
		// Unlike exit, share and movie clicks leave the dialog open.
		if(shareSelected != null){
			SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
			shareSelected();
		}
	}

    [HideInInspector]
	public void OnMovieButton(VoidDelegate selected = null)
    {
		// When Movie.RecOn() is false, the button stays hidden and the callback is not stored.
		if(Utilities.Nintsuku.Movie.RecOn()){
			btnMovie.gameObject.SetActive(true);
			movieSelected = selected;
		}
	}

	public void OnClickMovie()
	{
		if(movieSelected != null){
			SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
			movieSelected();
		}
	}

	public void ChangeProgressBar(float percent)
	{
		progressBar.value = percent;		
	}

	/// <summary>
	/// Refreshes lblProcessing with localized waiting text about every 0.2 s plus one frame while
	/// isFinishShown is true, so the loop ends once a dismiss begins.
	/// </summary>
	IEnumerator Processing()
	{
		int count = 1;
		while(isFinishShown)
		{
			yield return new WaitForSeconds(0.2f);
			if(count > 4){
				count = 1;
			}

			string dot = string.Empty;

			if(dialogStyle == DialogStyle.Processing){
				lblProcessing.text = Localization.Get("wait_screen_1", true) + dot;
			} else if (dialogStyle == DialogStyle.Updating) {
				lblProcessing.text = Localization.Get("wait_screen_1", true) + dot;
			} else if (dialogStyle == DialogStyle.Loading) {
				lblProcessing.text = Localization.Get("wait_screen_2", true) + dot;
			}

			count++;
			yield return null;
		}
	}

	public void Show()
	{
		// Set first, so ShowFinished cannot close the dialog during the opening tween and the
		// Processing loop below sees true.
		isFinishShown = true;

		dialogBody.GetComponent<TweenScale>().PlayForward();
		background.enabled = true;
        DialogManager.Show(this.gameObject);
        
        if (dialogStyle == DialogStyle.Processing || dialogStyle == DialogStyle.Updating || dialogStyle == DialogStyle.Loading)
        {
			// For the waiting styles, the text loop runs with an EscapeManager session that begins
			// on subscription. The finally action disposes that session, so it lasts until the
			// loop ends or the GameObject is destroyed.
			Processing().ToObservable().DoOnSubscribeFinally(() => EscapeManager.Default.BeginSession(), session => session.Dispose())
				.TakeUntilDestroy(gameObject).Subscribe();
        }
	}

	/// <summary>
	/// With a non-zero viewTime it waits, runs the completion and dismisses. With zero it only
	/// plays a sound and blocks taps for two seconds, leaving the close to OnDismissNotification.
	/// </summary>
	IEnumerator Notification(float viewTime = 1.5f)
	{
		DialogManager.Show(this.gameObject);

		if(viewTime != 0){
			yield return new WaitForSeconds(viewTime);
			
			if(this.gameObject != null)
			{
				if(notificationCompletion != null){
					notificationCompletion();
				}
				DialogManager.Dismiss(this.gameObject);
			}
		}
		else{
			SoundManager.PlaySE("se_fresh", 1f, 0f, false);
			tapCancel = true;
			yield return new WaitForSeconds(2.0f);
			tapCancel = false;
		}
	}

	public void OnDismissNotification()
	{
		// Ignored while tapCancel is set. Otherwise it runs the completion first, then removes the
		// dialog and plays the tap sound.
		if(!tapCancel)
		{
			if(notificationCompletion != null){
				notificationCompletion();
			}
			DialogManager.Dismiss(this.gameObject);
			SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
		}
	}

	/// <summary>
	/// Dismiss the specified immediate.
	/// </summary>
	/// <param name="immediate">If set to <c>true</c> immediate.</param>
	public void Dismiss(bool immediate = false) {
		// Fire-and-forget form of DismissAsync. Subscribing is what starts the close.
		DismissAsync(immediate).Subscribe();
	}

	public IObservable<Unit> DismissAsync(bool immediate = false)
	{
		// Nothing happens until the result is subscribed, and each subscription starts its own
		// close.
		return new DismissObservable(this, immediate);
	}

	public void ShowFinished()
	{
		// Acts only once isFinishShown is false, that is, after a close has begun. It then hides
		// the backdrop and hands the object to DialogManager.Dismiss.
		if (!isFinishShown)
		{
			background.enabled = false;
		
			DialogManager.Dismiss(this.gameObject);
		}
	}

	//ダイアログ表示
	public static DefaultDialog ShowDialog(string title = "", string message = "", VoidDelegate okCallback = null, VoidDelegate cancelCallback = null)
	{
		var dialog = Instantiate(DialogStyle.Buttons, title, message);

		// Cancel ボタン
		if( cancelCallback != null ) dialog.AddCancelButton(cancelCallback);

		var okButton = dialog.AddOKButton(okCallback, true);
		// Escape goes to Cancel when there is one, else to OK, so only one button answers it.
		if (cancelCallback == null) okButton.SetClickOnEscape(true);

		dialog.Show();

		return dialog;
	}
	public static IObservable<DialogResult> ShowDialogAsync(string title = "", string message = "", DialogButtons buttons = DialogButtons.OK)
	{
		// Cold: each subscription builds and shows a new dialog.
		return new ShowDialogObservable(title, message, buttons);
	}

	class ShowDialogObservable : IObservable<DialogResult>
	{
		private readonly string title;
		private readonly string message;
		private readonly DialogButtons buttons;

		public ShowDialogObservable(string title, string message, DialogButtons buttons)
		{
			this.title = title;
			this.message = message;
			this.buttons = buttons;
		}

		public System.IDisposable Subscribe(IObserver<DialogResult> observer)
		{
			// Handed back to the subscriber. Once it is disposed, button presses still close the
			// dialog but no longer reach the observer. Each button callback disposes it as well,
			// so a second press, such as escape after a tap, is ignored.
			var cancel = new BooleanDisposable();

			var dialog = Instantiate(DialogStyle.Buttons, title, message);
			switch (buttons)
			{
			case DialogButtons.OK:
				// A single OK button, which also answers escape and maps to DialogResult.OK.
				var okButton = dialog.AddOKButton(() =>
				{
					if (cancel.IsDisposed) return;
					observer.OnNext(DialogResult.OK);
					observer.OnCompleted();
					cancel.Dispose();
				});
				okButton.SetClickOnEscape(true);
				break;
			case DialogButtons.OKCancel:
				// Cancel and No both map to DialogResult.Cancel, and both answer escape through
				// AddCancelButton and AddNoButton.
				dialog.AddCancelButton(() =>
				{
					if (cancel.IsDisposed) return;
					observer.OnNext(DialogResult.Cancel);
					observer.OnCompleted();
					cancel.Dispose();
				});
				dialog.AddOKButton(() =>
				{
					if (cancel.IsDisposed) return;
					observer.OnNext(DialogResult.OK);
					observer.OnCompleted();
					cancel.Dispose();
				});
				break;
			case DialogButtons.YesNo:
				dialog.AddNoButton(() =>
				{
					if (cancel.IsDisposed) return;
					observer.OnNext(DialogResult.Cancel);
					observer.OnCompleted();
					cancel.Dispose();
				});
				dialog.AddYesButton(() =>
				{
					if (cancel.IsDisposed) return;
					observer.OnNext(DialogResult.OK);
					observer.OnCompleted();
					cancel.Dispose();
				});
				break;
			default:
				// Thrown from Subscribe for any other DialogButtons value.
				throw new System.InvalidOperationException("Unknown dialog buttons.");
			}
			
			dialog.Show();

			return cancel;
		}
	}

	/// <summary>
	/// Closes the dialog when subscribed and signals once the close has finished.
	/// </summary>
	class DismissObservable : IObservable<Unit>
	{
		private readonly DefaultDialog dialog;
		private readonly bool immediate;

		public DismissObservable(DefaultDialog dialog, bool immediate)
		{
			this.dialog = dialog;
			this.immediate = immediate;
		}

		public System.IDisposable Subscribe(IObserver<Unit> observer)
		{
			// The immediate path skips the reverse tween and completes synchronously, leaving
			// nothing to cancel.
			if (immediate)
			{
				dialog.isFinishShown = false;
				dialog.ShowFinished();
				observer.OnNext(Unit.Default);
				observer.OnCompleted();
				return Disposable.Empty;
			}

			var tween = dialog.dialogBody.GetComponent<TweenScale>();

			// Subscribed before PlayReverse so that a finish raised right away is not missed.
			// Take(1) ignores any later tween finish.
			var disposable = tween.onFinished.AsObservable().Take(1)
				.Subscribe(x =>
				{
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
				});
			// Cleared before reversing, so a ShowFinished call made as the tween ends goes on to
			// remove the dialog.
			dialog.isFinishShown = false;
			tween.PlayReverse();

			return disposable;
		}
	}

	public static IObservable<DialogResult> ShowCoinBuyingConfirmationAsync(int coins)
    {
		// コインをタップしたのでコインの値をものにしておく
		string CoinOnTap = Localization.Get("trap_8", true) + " " + coins.ToString("#,0");
        // コイン %%COIN%% を購入しますか？
        string message = Localization.Format("dialog_text_8", new object[] { CoinOnTap });

        // The question goes in the title slot with an empty message.
        return ShowDialogAsync(message, string.Empty, buttons: DialogButtons.YesNo); 
    }

    /// <summary>
    /// Same Yes/No question, with the part's display name in place of the coin text.
    /// </summary>
    public static IObservable<DialogResult> ShowDecorationBuyingConfirmationAsync(string partsKey, int category)
    {
        // 「%%TEXT%%」を購入しますか？
        string message = Localization.Format("dialog_text_8", new object[] { PartUtils.GetName(partsKey, category) });

        return ShowDialogAsync(message, string.Empty, buttons: DialogButtons.YesNo);
    }

	/// <summary>
	/// Fills the title and message from localized strings for the given style. The %%GEM%% and
	/// %%COIN%% placeholders are replaced with value, and %%STAGE%% with the configured
	/// CreateStageIncreaseValue.
	/// </summary>
	private void SetFixedStyle(DialogFixedStyle style, int value = 0)
	{
		switch (style)
        {
            case DialogFixedStyle.GemBuyConfirmation:
				// ジェム %%GEM%% を購入しますか？
                SetValues(Localization.Get("Shop_GemBuyDialogTitle", true).Replace("%%GEM%%", ""+ value.ToString("#,0")), string.Empty);
                break;
			case DialogFixedStyle.CoinBuyConfirmation:
				// コイン %%COIN%% を購入しますか？
				SetValues(Localization.Get("in_game_currency_purchase_screen_1", true).Replace("%%COIN%%", value.ToString("#,0")), string.Empty);
                break;
            case DialogFixedStyle.GemNotEnoughConfirmation:
				// ジェムが不足しています
                SetValues(Localization.Get("Payment_NotEnoughGem", true), Localization.Get("Payment_NotEnoughGemMessage", true));
                break;
            case DialogFixedStyle.CoinNotEnoughConfirmation:
	            // コインが不足しています
	            SetValues(Localization.Get("gacha_purchase_screen_4", true), string.Empty);
                break;
            case DialogFixedStyle.StaminaRecoveryConfirmation:
	            // （ユーザー名）のスタミナを回復する
	            SetValues(Localization.Get("shop_top_screen_9", true), string.Empty);
                break;
            case DialogFixedStyle.AddStageFrameConfirmation:
	            // ステージの枠を追加しますか
	            SetValues(Localization.Get("Payment_AddStageFrame", true),
					Localization.Get("Payment_AddStageFrameMessage", true)
	                .Replace("%%GEM%%", value.ToString("#,0"))
	                .Replace("%%STAGE%%", Utilities.Nintsuku.Config.CreateStageIncreaseValue.ToString("#,0")));
                break;
        }
	}

	/// <summary>
	/// Builds a dialog with a Cancel button that answers escape and a red OK button around
	/// SetFixedStyle. It returns nothing, so the callbacks are the only way to react.
	/// </summary>
	public static void ShowFixedStyleDialog(DialogFixedStyle style, int value = 0, VoidDelegate yesSelected = null, VoidDelegate noSelected = null)
	{
		var dialog = Instantiate(DialogStyle.Buttons, string.Empty, string.Empty);
		dialog.SetFixedStyle(style, value);
        dialog.AddCancelButton(noSelected);
		dialog.AddOKButton(yesSelected);

		dialog.Show();
    }

    public static void ShowNotEnoughCoinsDialog(int coins)
    {
		// Format inserts coins into the localized text. The dialog gets a single OK button, which
		// also answers escape.
		string title = Localization.Format("dialog_text_2", coins);
        string message = string.Empty;
		ShowDialog(title, message, okCallback: ()=>{});
    }

    public static void ShowNotEnoughGemsDialog(int gems)
    {
		string title = Localization.Get("Payment_NotEnoughGem", true);
        string message = Localization.Get("Payment_NotEnoughGemMessage", true);

	    ShowDialog(title, message, okCallback: ()=>{});
    }
}
