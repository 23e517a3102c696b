/*
 * Only in the "Level" scene, waits for root's GameObject to first become active, then for its
 * animation to start, then to stop, and destroys this object delay seconds later. TakeUntilDestroy
 * ends the chain if the object goes away first.
 */
using UnityEngine;
using UniRx;
using UniRxExtensions;
using UnityEngine.SceneManagement;

namespace Decorations
{
// SpriteStudio のアニメーション終了時に gameObject を削除
public class DestroyOnAnimationStop : MonoBehaviour
{
	public Script_SpriteStudio_Root root;
	public float delay;
	void Reset()
	{
		// Reset runs in the editor when the component is added or reset, and fills root from the
		// children.
		root = GetComponentInChildren<Script_SpriteStudio_Root>();
	}

	void Start()
	{
		if (SceneManager.GetActiveScene().name == "Level")
		{
			root.gameObject.ObserveEveryValueChanged(x => x.activeSelf)
				.Where(x => x)
				.Take(1)
				.AsUnitObservable()
				.ContinueWith(_ => root.ObserveStart())
				.ContinueWith(_ => root.ObserveStop())
				.TakeUntilDestroy(this.gameObject)
				.SubscribeWithState(this, (_, self) => self.OnStop());
		}
	}

	void OnStop()
	{
		Destroy(this.gameObject, delay);
	}
}
}
