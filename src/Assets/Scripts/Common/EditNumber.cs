/*
 * Caches its SpriteRenderer on Awake so SetNumber can swap in the sprite at a given array index.
 */
using UnityEngine;

public class EditNumber : MonoBehaviour {

	SpriteRenderer spriteRenderer;

	void Awake()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
	}

	public void SetNumber (Sprite[] spriteImage, int num)
	{
		spriteRenderer.sprite = spriteImage [num];
	}
}
