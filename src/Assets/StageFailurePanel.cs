/*
 * Shows a stage-failure prompt whose buttons are switched per mode by Show, and exposes their
 * clicks as observables.
 */
using System;
using UniRx;
using UnityEngine;

public class StageFailurePanel : MonoBehaviour
{
	public UIButton okButton;

	public UIButton cancelButton;

	public UIButton cancelButtonCenter;

	public UIBasicSprite movieIcon;

	private IObservable<Unit> ok;

	private IObservable<Unit> cancel;

	public IObservable<Unit> ObserveOK()
	{
		// Built once and cached; Share lets all subscribers use one button subscription, and
		// TakeUntilDestroy completes the stream when the panel is destroyed.
		return this.ok ?? (this.ok = this.okButton.onClick.AsObservable().TakeUntilDestroy(base.gameObject).Share<Unit>());
	}

	public IObservable<Unit> ObserveCancel()
	{
		// Clicks on either cancel button, side or centered, arrive on one shared stream.
		return this.cancel ?? (this.cancel = Observable.Merge<Unit>(new IObservable<Unit>[]
		{
			this.cancelButton.onClick.AsObservable(),
			this.cancelButtonCenter.onClick.AsObservable()
		}).TakeUntilDestroy(base.gameObject).Share<Unit>());
	}

	public void Show(StageFailurePanelMode mode)
	{
		// CancelOnly leaves only the centered cancel button visible; unlisted modes leave every
		// button as it was.
		switch (mode)
		{
		case StageFailurePanelMode.RetryOrCancel:
			this.okButton.gameObject.SetActive(true);
			this.cancelButton.gameObject.SetActive(true);
			this.cancelButtonCenter.gameObject.SetActive(false);
			this.movieIcon.gameObject.SetActive(false);
			return;
		case StageFailurePanelMode.VideoRetryOrCancel:
			this.okButton.gameObject.SetActive(true);
			this.cancelButton.gameObject.SetActive(true);
			this.cancelButtonCenter.gameObject.SetActive(false);
			this.movieIcon.gameObject.SetActive(true);
			return;
		case StageFailurePanelMode.CancelOnly:
			this.okButton.gameObject.SetActive(false);
			this.cancelButton.gameObject.SetActive(false);
			this.cancelButtonCenter.gameObject.SetActive(true);
			this.movieIcon.gameObject.SetActive(false);
			return;
		default:
			return;
		}
	}
}
