/*
 * In Awake, sets the camera's viewport rect from screen proportions, then removes this component.
 * The viewport width is size multiplied by the screen's height/width ratio divided by 4/6, and it
 * is centred on x. For example, a 1080×1920 screen gives a width of about 0.667 and a left edge of
 * about 0.067. previewbg enlarges both width and height by 5%.
 */
using UnityEngine;

public class CameraInit : MonoBehaviour {
	public bool previewbg;
	public float size = 0.25f;
	public float y = 0.22f;
	public float x = 0.4f;

	void Awake () {
		Camera camera = this.gameObject.GetComponent<Camera>();
		float targetRatio = 4.0f/6.0f;
		float sampleHeight = (float)Screen.height / Screen.width;
		float provRatio = sampleHeight/targetRatio;

			provRatio *= size;
			if(previewbg){
				provRatio *= 1.05f;
				size *= 1.05f;
			}
			x = x-provRatio/2.0f;
			camera.rect = new Rect(x,y,provRatio,size);
		Destroy(this);
	}
}
