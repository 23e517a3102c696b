/*
 * On the first trigger contact, jumps to startPosition + startOffset on local X, then slides left
 * at speed until X reaches startPosition + endOffset, and then destroys itself. Example:
 * startOffset 10 and endOffset -5 slide from x0+10 down to x0-5.
 */
using UnityEngine;

namespace Decorations
{
// OnTriggerEnter2D で初めて衝突した時に画面外からスライドしてきてしばらくして消えるオブジェクト
public class Operin : MonoBehaviour
{
	public float speed;
	public float startOffset;
	public float endOffset;

	Transform cachedTransform;
	int sign;
	float startPosition;

	bool done;
	bool move;

	void Awake()
	{
		cachedTransform = transform;
	}

	void Start()
	{
		startPosition = cachedTransform.localPosition.x;
	}

	void OnTriggerEnter2D(Collider2D otherCollider)
	{
		if (done)
		{
			return;
		}

		// done makes later contacts ignored, so the slide starts only once.
		done = true;

		var pos = cachedTransform.localPosition;
		pos.x = startPosition + startOffset;
		cachedTransform.localPosition = pos;
		move = true;
	}

	void Update()
	{
		if (!move)
		{
			return;
		}

		if (cachedTransform.localPosition.x > startPosition + endOffset)
		{
			cachedTransform.localPosition -= new Vector3(speed * Time.deltaTime, 0, 0);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
}
