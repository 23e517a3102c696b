/*
 * Only in the "Level" scene does Start show the rock. On the first trigger contact, the object
 * hides the rock and records its local X. After delay seconds it walks right at speed until it has
 * moved distance, then destroys itself.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.SceneManagement;

namespace Decorations
{
public class Rockrin : MonoBehaviour
{
	/// <summary>
	/// 岩転がるまでの時間
	/// </summary>
	public float delay;
	public float speed;
	public float distance;
	public GameObject rock;

	Transform cachedTransform;
	bool done;
	bool walk;
	float startPosition;

	void Awake()
	{
		cachedTransform = transform;
	}

	void Start()
	{
		if (SceneManager.GetActiveScene().name == "Level")
		{
			rock.SetActive(true);
		}
	}

	void OnTriggerEnter2D(Collider2D otherCollider)
	{
		if (done)
		{
			return;
		}

		done = true;
		rock.SetActive(false);

		// The start position is taken at contact time, not in Start, so the walk is measured from
		// wherever the object is then.
		startPosition = cachedTransform.localPosition.x;

		// TakeUntilDestroy cancels the pending timer if the object is destroyed before it fires.
		Observable.Timer(TimeSpan.FromSeconds(delay))
			.TakeUntilDestroy(this.gameObject)
			.Subscribe(_ => walk = true);
	}

	void Update()
	{
		if (!walk)
		{
			return;
		}

		if (cachedTransform.localPosition.x < startPosition + distance)
		{
			cachedTransform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
}
