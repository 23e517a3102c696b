/*
 * Only in the "Level" scene, eases the object 5 units up over about one second once the animation
 * "02_Start" begins. A separate subscription destroys the object whenever the animation stops.
 */
using UnityEngine;
using UniRx;

namespace Decorations
{
// SpriteStudio のデコレーション"花びら"用コンポーネント
public class Hanabirin : MonoBehaviour
{
	public Script_SpriteStudio_Root root;

	void Start()
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Level")
		{
			// 02_Start が始まったら上に移動し、アニメーションが止まったら削除
			root.ObserveStart("02_Start")
			.Concat(Observable.FromMicroCoroutine(() => Move()))
			.TakeUntilDestroy(this.gameObject)
			.Subscribe();
			root.ObserveStop()
			.TakeUntilDestroy(this.gameObject)
			.Subscribe(_ => Destroy(this.gameObject));
		}
	}

	System.Collections.IEnumerator Move()
	{
		var pos = transform.localPosition;
		// t advances by deltaTime, so the rise takes about one second. The last frame has t just
		// under 1, so the offset stays slightly below 5.
		for (var t = 0f; t < 1f; t += Time.deltaTime / 1f)
		{
			transform.localPosition = pos + new Vector3(0f, 5f * EasingCurves.QuadraticOut(t), 0f);
			yield return null;
		}
	}
}
}
