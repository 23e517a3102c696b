/*
 * Shows a modal reward-video prompt, loaded from a resources prefab, and reports the player's
 * choice as an observable. Each subscription registers the dialog with DialogManager and plays the
 * scale tween forward. It then waits for the first of OK, Cancel or an escape signal, plays the
 * tween back, logs any configured event, dismisses the dialog and emits one result. The interface
 * version maps OK to true and Cancel to false.
 */
using System;
using UnityEngine;
using UniRx;
using UniRxExtensions;

public class VideoRewardDialog : MonoBehaviour, IVideoAdConfirmation {
	public UIButton okButton;
	public UIButton cancelButton;
	public UILabel body;
	public TweenScale scaleTween;

	string okEventName;
	string cancelEventName;

	public void SetBody(string body) {
		this.body.text = body;
	}

	public void SetEventNames(string okEventName, string cancelEventName) {
		this.okEventName = okEventName;
		this.cancelEventName = cancelEventName;
	}

	/// <summary>
	/// Event names left null or empty mean no event is logged when the dialog closes.
	/// </summary>
	public static VideoRewardDialog Create(string body, string okEventName=null, string cancelEventName=null) {
		var dialog = Instantiate(Resources.Load<VideoRewardDialog>("Dialogs/VideoRewardDialog"));
		dialog.body.text = body;
		dialog.okEventName = okEventName;
		dialog.cancelEventName = cancelEventName;
		return dialog;
	}

	public IObservable<DialogResult> ShowAsync() {
		return new ShowObservable(this);
	}

	/// <summary>
	/// Any result other than OK or Cancel throws InvalidOperationException inside the mapping.
	/// </summary>
	IObservable<bool> IVideoAdConfirmation.Show() {
		return new ShowObservable(this).Select(result => {
			switch(result) {
            case DialogResult.OK:     return true;
            case DialogResult.Cancel: return false;
			default:
				throw new System.InvalidOperationException();
			}
		});
	}

	class ShowObservable : IObservable<DialogResult> {
		readonly VideoRewardDialog parent;
		public ShowObservable(VideoRewardDialog parent) {
			this.parent = parent;
		}
		/// <summary>
		/// Nothing is shown until subscription, and each new subscription shows the dialog again.
		/// </summary>
		public System.IDisposable Subscribe(IObserver<DialogResult> observer) {
			DialogManager.Show(parent.gameObject);
			return parent.scaleTween.PlayForwardAsync()
				.ContinueWith(_ => ObservableEx.Using(() => EscapeManager.Default.BeginSession(), session => {
					var ok = parent.okButton.onClick.AsObservable().Select(__ => DialogResult.OK);
					var cancel = parent.cancelButton.onClick.AsObservable().Select(__ => DialogResult.Cancel);
					// Pressing escape during the session counts as Cancel.
					var escape = session.Select(__ => DialogResult.Cancel);
					return UniRx.Observable.Merge(ok, cancel, escape).Take(1);
				}))
				.ContinueWith(result => parent.scaleTween.PlayReverseAsync().Select(_ => result))
				.Subscribe(result => {
					if(result == DialogResult.OK) {
						if(!string.IsNullOrEmpty(parent.okEventName)) {
							SendFirebaseEvent(parent.okEventName);
						}
					} else {
						if(!string.IsNullOrEmpty(parent.cancelEventName)) {
							SendFirebaseEvent(parent.cancelEventName);
						}
					}
					// Dismissal comes after the reverse tween finishes and before the observer
					// receives the result.
					DialogManager.Dismiss(parent.gameObject);
					observer.OnNext(result);
					observer.OnCompleted();
				});
		}

		static void SendFirebaseEvent(string eventName) {
			FirebaseUtils.LogEvent(eventName);
		}
	}
}
