/*
 * Extension methods that turn Script_SpriteStudio_Root state into one-shot UniRx signals. Each one
 * polls a value with ObserveEveryValueChanged, filters it, takes the first match and completes.
 */
using System;
using UniRx;

public static class ObservableSpriteStudioRoot
{
	/// <summary>
	/// 指定したアニメーションが始まったかどうか。始まったら1回だけ通知する
	/// </summary>
	public static IObservable<Unit> ObserveStart(this Script_SpriteStudio_Root root, string animationName)
	{
		// ObserveEveryValueChanged also emits the current value on subscription, so this fires at
		// once if the named animation is already current.
		return root.ObserveEveryValueChanged(x => x.DataAnimation.ListDataAnimation[x.IndexAnimation].Name)
			.Where(x => x == animationName)
			.Take(1)
			.AsUnitObservable();
	}

	/// <summary>
	/// アニメーションが始まったかどうか。始まったら1回だけ通知する
	/// </summary>
	public static IObservable<Unit> ObserveStart(this Script_SpriteStudio_Root root)
	{
		return root.ObserveEveryValueChanged(x => x.StatusIsPlaying)
			.Where(x => x)
			.Take(1)
			.AsUnitObservable();
	}

	/// <summary>
	/// アニメーションが止まったかどうか。止まったら1回だけ通知する
	/// </summary>
	public static IObservable<Unit> ObserveStop(this Script_SpriteStudio_Root root)
	{
		// This fires immediately if the root is not playing when subscribed. Callers such as
		// DestroyOnAnimationStop chain it after ObserveStart for that reason.
		return root.ObserveEveryValueChanged(x => x.StatusIsPlaying)
			.Where(x => !x)
			.Take(1)
			.AsUnitObservable();
	}
}
