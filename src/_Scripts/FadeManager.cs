/*
 * Runs full-screen fades through one shared EMTransition, either around a scene load or on their
 * own. Each coroutine waits until no other fade is running, then sets isFading and plays the
 * transition to cover the screen while the NGUI UI cameras are disabled, and then calls the
 * completion callback. It then flips the curve and plays it again to uncover the screen, and
 * finally clears isFading and disposes the camera session.
 */
using System;
using UnityEngine;
using System.Collections;
using UniRx;
using Utilities.Jallerio;

/// <summary>
/// シーン切り替えフェード
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
	private bool isFading = false;
	public static bool IsFading
	{
		get { return SingletonMonoBehaviour<FadeManager>.Instance.isFading; }
	}

	private VoidDelegate completionDelegate;

	public EMTransition transition;

	/// <summary>
	/// A request made while a fade is running is dropped, together with its completion callback.
	/// </summary>
	public static void LoadLevel(string scene, float interval = 0.3f, VoidDelegate completion=null,InterstitialAdConfig interstitialAdConfig=null)
	{
		if (!SingletonMonoBehaviour<FadeManager>.Instance.isFading)
		{
			SingletonMonoBehaviour<FadeManager>.Instance.completionDelegate = completion;
			SingletonMonoBehaviour<FadeManager>.Instance.StartCoroutine(SingletonMonoBehaviour<FadeManager>.Instance.TransScene(scene, interval, interstitialAdConfig));
		}
	}

	/// <summary>
	/// Unlike LoadLevel, this never drops a request: the coroutine waits for any running fade, but
	/// completionDelegate is overwritten at once.
	/// </summary>
	public static void TransFade(float interval,VoidDelegate completion=null)
	{
		SingletonMonoBehaviour<FadeManager>.Instance.completionDelegate = completion;
		SingletonMonoBehaviour<FadeManager>.Instance.StartCoroutine(SingletonMonoBehaviour<FadeManager>.Instance.TransFade(interval));
	}

	IEnumerator TransFade(float interval)
	{
		// The callback is copied before the first yield, so a later call that replaces
		// completionDelegate does not change this fade's callback.
		var completion = completionDelegate;
		while (isFading)
		{
			yield return null;
		}

		var isPlaying = true;
		isFading = true;

		transition.gameObject.SetActive(true);
		transition.duration = interval;
		transition.flipAfterAnimation = false;
		transition.flip = false;

		// Listeners from the previous phase are removed first, so only this phase's callback
		// fires.
		transition.onTransitionComplete.RemoveAllListeners();
		transition.onTransitionComplete.AddListener(() =>
		{
			if (completion != null)
				completion();
			isPlaying = false;
		});
		var uiCameraDisablementSession = NguiTouchDisablementManager.Default.DisableAllUICameras();
		transition.Play();

		while (isPlaying)
		{
			yield return null;
		}

		// Flipping reverses the curve so that the second Play uncovers the screen. The listener
		// flips it back so that the next fade starts by covering again.
		transition.FlipAnimationCurve();
		transition.onTransitionComplete.RemoveAllListeners();
		transition.onTransitionComplete.AddListener(() =>
		{
			transition.gameObject.SetActive(false);
			isFading = false;

			transition.FlipAnimationCurve();
			transition.onTransitionComplete.RemoveAllListeners();

			uiCameraDisablementSession.Dispose();

		});

		transition.Play();

	}

	IEnumerator TransScene(string scene, float interval, InterstitialAdConfig interstitialAdConfig=null)
	{
		var completion = completionDelegate;
		while (isFading)
		{
			yield return null;
		}

		var isPlaying = true;
		isFading = true;

		transition.gameObject.SetActive(true);
		transition.duration = interval;
		transition.flipAfterAnimation = false;
		transition.flip = false;

		transition.onTransitionComplete.RemoveAllListeners();
		transition.onTransitionComplete.AddListener(() =>
		{
			if (completion != null)
				completion();
			isPlaying = false;
		});
		var uiCameraDisablementSession = NguiTouchDisablementManager.Default.DisableAllUICameras();
		transition.Play();

		// フェードエフェクト切り替え前にEffectObjectManager初期化
		SingletonMonoBehaviour<EffectObjectManager>.instance.Effects.Clear();

		while (isPlaying)
		{
			yield return null;
		}
		var op = Application.LoadLevelAsync(scene);
		op.allowSceneActivation = false;
		op.allowSceneActivation = true;

		// When an ad unit is set and CanShow allows it, the cover is hidden and the CM overlay is
		// shown until it finishes. The load and then the ad are awaited before the overlay is
		// destroyed and the cover is restored. Update runs whenever an ad unit is set, whether or
		// not the ad was shown.
		if (interstitialAdConfig != null && interstitialAdConfig.AdUnitId != null)
		{
			if (interstitialAdConfig.CanShow())
			{
				using (var ad = CreateInterstitialAd(interstitialAdConfig.AdUnitId))
				{
					yield return new WaitForSeconds(0.5f);
					transition.gameObject.SetActive(false);

					var cm = (Instantiate(Resources.Load<CM>("CM")) as CM);
					DontDestroyOnLoad(cm.gameObject);
					//CM表示完了待ち
					yield return cm.ObserveDone().ToYieldInstruction();

					//シーン切り替え待ち
					while (!op.isDone) {	
						yield return null;
					}

					// Passing false makes an error go to HasError instead of being thrown, so a
					// failed ad is only logged and the fade still completes.
					using (var adResult = ((IObservable<Unit>)ad).ToYieldInstruction(false))
					{
						yield return adResult;
						if (adResult.HasError)
						{
							Debug.LogError(adResult.Error);
						}
					}

					Destroy(cm.gameObject);
					transition.gameObject.SetActive(true);
				}
			}

			interstitialAdConfig.Update();
		}else {
			//シーン切り替え待ち
			while (!op.isDone) {	
				yield return null;
			}
		}

		transition.FlipAnimationCurve();
		transition.onTransitionComplete.RemoveAllListeners();
		transition.onTransitionComplete.AddListener(() =>
		{
			transition.gameObject.SetActive(false);
			isFading = false;

			transition.FlipAnimationCurve();
			transition.onTransitionComplete.RemoveAllListeners();

			uiCameraDisablementSession.Dispose();

		});

		transition.Play();
	}

	private static IObservableInterstitialAd CreateInterstitialAd(string adUnitId)
	{
		return new ObservableInterstitialAd(adUnitId);
	}
}
