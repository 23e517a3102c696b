/*
 * Plays the configured sound when a collider whose tag contains "PlayerBody" enters the trigger.
 * Each hit is pushed into a SelectSwitchFirstSubject that Start builds around PlaySEAsync, and
 * OnDestroy disposes that subject.
 */
using System;
using UnityEngine;
using UniRx;
using UniRxExtensions;

namespace Decorations
{
public class HitSound : MonoBehaviour
{
	/// <summary>
	/// OnTriggerEnter2D で鳴らす音の名前
	/// </summary>
	public string sound;

	/// <summary>
	/// プレイヤーが衝突したときに鳴らす音
	/// </summary>
	SelectSwitchFirstSubject<Unit, Unit> soundSubject;

	void OnDestroy()
	{
		if (soundSubject != null)
		{
			soundSubject.Dispose();
		}
	}

	void Start()
	{
		soundSubject = new SelectSwitchFirstSubject<Unit, Unit>(_ => PlaySEAsync());
		soundSubject.Subscribe();
	}

	void OnTriggerEnter2D(Collider2D otherCollider)
	{
		// Contains matches any tag that includes "PlayerBody" as a substring, not only that exact
		// tag.
		if (!otherCollider.tag.Contains("PlayerBody"))
		{
			return;
		}

		soundSubject.OnNext(Unit.Default);
	}

	IObservable<Unit> PlaySEAsync()
	{
		if (SingletonMonoBehaviour<SoundManager>.Instance == null)
		{
			// Collabo プロジェクトの Level シーン直に入る用
			return Observable.Empty<Unit>();
		}
		// Runs only when a SoundManager singleton exists. The returned observable is what the
		// subject switches on for each hit.
		return SoundManager.PlaySEAsync(sound);
	}
}
}
