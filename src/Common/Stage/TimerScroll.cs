/*
 * Each frame, shifts the material's texture offset left by scrollSpeed1 per second while holding
 * the y offset at -0.01.
 */
using UnityEngine;

public class TimerScroll : MonoBehaviour 
{
	public	float scrollSpeed1 = 0.5f;

	void Update()
	{
		this.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(GetComponent<Renderer>().material.mainTextureOffset.x - Time.deltaTime*scrollSpeed1, -0.01f);
	}
}
