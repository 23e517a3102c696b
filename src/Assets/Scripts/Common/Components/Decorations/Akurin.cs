/*
 * Walks the object back and forth along local X within distance of its starting X, flipping its X
 * scale to face the way it moves. This only happens in the scene named "Level": elsewhere sign
 * stays 0 and Update returns before any movement. In Level it also plays the "DecoAkurin" sound
 * while the SpriteStudio root is on frame 20 and the player is less than 13 units away
 * horizontally.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Decorations
{
public class Akurin : MonoBehaviour
{
	public Script_SpriteStudio_Root root;
	public float speed;
	public float distance;

	Transform cachedTransform;
	int sign;
	float startPosition;

	GameObject player;

	void Awake()
	{
		cachedTransform = transform;
	}

	void Start()
	{
		startPosition = cachedTransform.localPosition.x;
		if (SceneManager.GetActiveScene().name == "Level")
		{
			// A positive sign makes the first leg go right. Any other scene leaves the default 0,
			// which disables the walk.
			sign = 1;
		}
		player = GameObject.FindWithTag("Player");
	}

	void Update()
	{
		if (SceneManager.GetActiveScene().name == "Level")
		{
			// The unary bool check on player skips the sound when no object tagged "Player" was
			// found in Start.
			if (player && root.FrameNoNow == 20)
			{
				var d = Mathf.Abs(this.transform.position.x - player.transform.position.x);

				if (d < 13)
				{
					SoundManager.PlaySE("DecoAkurin", 1, 0, false);
				}
			}
		}
		
		if (sign == 0)
			return;
		if (sign > 0)
		{
			cachedTransform.localScale = new Vector3(+1, 1, 1);

			// Example: with start 0 and distance 3, it moves right until x reaches 3, then flips
			// and moves left until x reaches -3. The full span is twice distance.
			if (cachedTransform.localPosition.x < startPosition + distance)
			{        
				cachedTransform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);
			}
			else
			{
				sign = -1;
			}
		}
		else
		{
			cachedTransform.localScale = new Vector3(-1, 1, 1);

			if (cachedTransform.localPosition.x > startPosition - distance)
			{
				cachedTransform.localPosition -= new Vector3(speed * Time.deltaTime, 0, 0);
			}
			else
			{
				sign = +1;
			}
		}
	}
}
}
