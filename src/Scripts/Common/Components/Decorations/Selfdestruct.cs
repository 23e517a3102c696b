/*
 * In Start, subscribes to the WakeUpAnimator's wake-up signal and schedules destruction lifespan
 * seconds after each signal. Reset fills wakeUpAnimator from the same object.
 */
using UnityEngine;
using UniRx;

namespace Decorations
{
// 起動してから lifespan 秒後に自動消滅する
public class Selfdestruct : MonoBehaviour
{
	public WakeUpAnimator wakeUpAnimator;
	public float lifespan;

	void Reset()
	{
		wakeUpAnimator = GetComponent<WakeUpAnimator>();
	}

	void Start()
	{
		wakeUpAnimator.ObserveWakeUp()
			.TakeUntilDestroy(this.gameObject)
			.Subscribe(_ => Destroy(this.gameObject, lifespan));
	}
}
}
