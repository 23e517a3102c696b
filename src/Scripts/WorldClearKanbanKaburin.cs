/*
 * Slides this banner in along an arc and then waits for one tap on its button, which offers a
 * rewarded video. When the video completes and the extra coins are added, the banner hides itself,
 * shows a confirmation dialog and emits the boosted coin total to the subscriber. Only the first
 * subscription does anything, and an ApiErrorException ends the sequence with no value.
 */
using System;
using UnityEngine;
using System.Linq;
using UniRx;
using UniRxExtensions;

public class WorldClearKanbanKaburin : MonoBehaviour
{
	public UIButton button;

	/// <summary>
	/// Set on the first subscribe, so later subscribers get an immediate completion with no
	/// animation and no value.
	/// </summary>
	bool shown = false;

	/// <summary>
	/// Nothing runs until the returned observable is subscribed.
	/// </summary>
	public IObservable<int> ShowAsync(int resultCoins)
	{
		return new ShowObservable(this, resultCoins);
	}

	class ShowObservable : IObservable<int>
	{
		private readonly WorldClearKanbanKaburin parent;
		private readonly int resultCoins;

		public ShowObservable(WorldClearKanbanKaburin parent, int resultCoins)
		{
			this.parent = parent;
			this.resultCoins = resultCoins;
		}

		public System.IDisposable Subscribe(IObserver<int> observer)
		{
			if (parent.shown)
			{
				observer.OnCompleted();
				return Disposable.Empty;
			}
			parent.shown = true;
			var tr = parent.transform;
			// The start point is 200 units to the right of the resting position, and the end point
			// is the resting position.
			var from = tr.localPosition + new Vector3(200f, 0f, 0f);
			var to = tr.localPosition;
			var height = new Vector3(0f, 200f, 0f);
			ObservableTween.Timer(1f, 0f, 1f)
				.Select(t => Parabola(t, from, to, height))
				.TakeUntilDestroy(parent.gameObject)
				.SubscribeWithState(tr, (pos, t) => t.localPosition = pos);

			var coinRate = RemoteConfig.VideoWorldClearCoinRate();
			// SwitchFirst ignores further taps while a video flow is still running, so one reward
			// flow runs at a time.
			return parent.button.onClick
				.AsObservable()
				.Select(_ =>
				{
					SoundManager.PlaySE("WorldClear009", 1f);
					var message = Localization.Get("add_clear_reward_1");
					var dialog = VideoRewardDialog.Create(message, "video_worldclear_ok", "video_worldclear_cancel");
					return VideoAd.ShowAsync(VideoAdConfig.Ads.LoadWorldClear(), dialog, false).SingleOrDefault().Where(reward => reward != null)
					// 動画視聴完了時のみ
					.ContinueWith(__ =>
					{
						// Only the extra share is added on the server: with resultCoins 100 and a
						// rate of 1.5, that is round(100 * 0.5) = 50.
						var freeCoins = (int)System.Math.Round(resultCoins * (coinRate - 1f));
						return SingletonMonoBehaviour<GameMaster>.Instance.AddFreeCoinsAsync(freeCoins);
					})
					.Do(__ =>
					{
						parent.button.enabled = false;
						parent.gameObject.SetActive(false);
					})
					.ContinueWith(__ =>
					{
						// サーバーでの加算永続化成功時のみ、ダイアログを出す
						return DefaultDialog.ShowDialogAsync(Localization.Get("add_clear_reward_2"), string.Empty, DialogButtons.OK);
					});
				})
				.SwitchFirst()
				.TakeUntilDestroy(parent.gameObject)
				.Subscribe(
					_ =>
					{
						// Emits the whole boosted amount (150 in the same example), so the caller
						// can count up from the base amount to it.
						observer.OnNext((int)System.Math.Round(resultCoins * coinRate));
						observer.OnCompleted();
					},
					error =>
					{
						// Server errors finish quietly without a value, and every other error is
						// passed on.
						if (error is ApiErrorException)
						{
							observer.OnCompleted();
						}
						else
						{
							observer.OnError(error);
						}
					});
		}
	}

	static Vector3 Parabola(float t, Vector3 from, Vector3 to, Vector3 height)
	{
		// s runs from -1 to 1, so 1 - s² is 0 at both ends and 1 at t = 0.5, where the point is at
		// the midpoint raised by the full height.
		var s = t * 2f - 1f;
		return (to - from) * t + from + height * (1f - (s * s));
	}
}
