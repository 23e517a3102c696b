/*
 * Loads and instantiates an upload confirmation dialog from resources, and logs the optional event
 * names for OK and cancel. OK clicks are forwarded to subscribers, while cancel destroys the
 * dialog.
 */
using System;
using UniRx;
using UnityEngine;

public class UploadConfirmDialog : MonoBehaviour
{
	public UIButton okButton;
	public UIButton cancelButton;

	private string okEventName;
	private string cancelEventName;

	private Subject<Unit> okClick;
    public IObservable<Unit> ObserveOKClick()
	{
		// Created lazily, so OK clicks made before anyone calls ObserveOKClick are only logged.
		return (okClick = okClick ?? new Subject<Unit>());
	}
	
	public static UploadConfirmDialog Create(string okEventName = null, string cancelEventName = null)
	{
		var instance = Instantiate(Resources.Load<UploadConfirmDialog>("Dialogs/UploadConfirmDialog"));
		instance.okEventName = okEventName;
		instance.cancelEventName = cancelEventName;
		return instance;
	}

	void Start()
	{
		// OK does not close the dialog; both subscriptions end when the object is destroyed.
		okButton.onClick.AsObservable()
			.TakeUntilDestroy(gameObject)
			.Subscribe(_ =>
			{
				if (okEventName != null)
					FirebaseUtils.LogEvent(okEventName);
				if (okClick != null)
					okClick.OnNext(Unit.Default);
			});

		cancelButton.onClick.AsObservable()
			.TakeUntilDestroy(gameObject)
			.Subscribe(_ =>
			{
				if (cancelEventName != null)
					FirebaseUtils.LogEvent(cancelEventName);
				Destroy(gameObject);
			});
	}
}
