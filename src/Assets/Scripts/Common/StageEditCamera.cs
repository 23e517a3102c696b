/*
 * Drives an orthographic editor camera over a generated map. Each frame, Update compares the
 * position against the Left, Right, Bottom and Top markers and starts a coroutine that eases back
 * toward any marker that was crossed. Two flags keep one ease per axis, and AddCameraPosition
 * ignores input on an axis while it is easing. ResetCameraPosition must run first because it is
 * the only place the camera field is assigned.
 */
using UnityEngine;
using System.Collections;

// カメラコンポーネントをアタッチします
public class StageEditCamera : MonoBehaviour {

	const float DefaultMinLimitX = 10.7f;
	const float DefaultMinLimitY = 3.95f; 
    const float DefaultMinLimitZ = -10f;

	public MapGenerator mapGenerator;
	
	public Transform Left;
	public Transform Bottom;
	public Transform Right;
	public Transform Top;

	/// <summary>
	/// Horizontal shift for screens whose aspect differs from DefaultAspect. It keeps its previous
	/// value when the aspect matches.
	/// </summary>
	float aspectMargineX = 0f;

	const float DefaultScreenHeight = 640f; 
	const float DefaultScreenWidth = 1138f; 
	const float DefaultAspect = 1.78f; 
	const float DefaultDiffalence = 89f; 
	const float DefaultGoalWidth = 15f; 
	const float DefaultSkyHeight = 6.3f; 

	Camera camera;
	bool isEasingHorizontal = false;
	bool isEasingVertical = false;

    public void ResetCameraPosition(float size = 6.8f) {

		// カメラのコンポーネントを取得
		camera = GetComponent<Camera> ();

		// Orthographic Sizeを変更
		camera.orthographicSize = size;

		// x補正値を計算
		float sc = (float)Screen.width / (float)Screen.height;
		// An aspect within ±0.01 of 1.78 counts as the default.
		if( DefaultAspect < sc + 0.01f && sc - 0.01f < DefaultAspect ) {
			// 誤差0.01の範囲内ならば、何もしない
		} else {
			float multiply = DefaultScreenHeight / (float)Screen.height;
			float width = (float)Screen.width * multiply;
			// Example: at 960x640 the multiply is 1, the width is 960, and the margin is
			// (1138-960)/89 = 2. The start x then becomes 10.7-2 = 8.7.
			aspectMargineX = (DefaultScreenWidth - width) / DefaultDiffalence;
		}

		this.transform.localPosition = new Vector3(DefaultMinLimitX - aspectMargineX,DefaultMinLimitY,DefaultMinLimitZ);
	}

	void Start()
	{
		// Places the Right and Top limits relative to the map's extent. Top reuses Right's z.
		Right.transform.position = new Vector3(mapGenerator.xMax - 9.4f,Right.transform.position.y,Right.transform.position.z);
		Top.transform.position = new Vector3(Top.transform.position.x, mapGenerator.yMax-1.4f, Right.transform.position.z);
	}

	void Update() {
		// The flag checks stop a second coroutine from starting on an axis that is already easing.
		if (!isEasingHorizontal && transform.position.x < Left.position.x) {
			StartCoroutine( EasingBack(Left,true) );
		}
		if (!isEasingHorizontal && transform.position.x > Right.position.x) {
			StartCoroutine( EasingBack(Right,true) );
		}
		if (!isEasingVertical && transform.position.y < Bottom.position.y) {
			StartCoroutine( EasingBack(Bottom,false) );
		}
		if (!isEasingVertical && transform.position.y > Top.position.y) {
			StartCoroutine( EasingBack(Top,false) );
		}
	}

	/// <summary>
	/// Moves 10% of the remaining distance each frame until within 0.01 of the marker's captured
	/// position. Then it clears that axis's flag.
	/// </summary>
	IEnumerator EasingBack(Transform point, bool isHorizontal)
	{
		float target = 0f;
		if (isHorizontal) {
			target = point.position.x;
			isEasingHorizontal = true;
		} else {
			target = point.position.y;
			isEasingVertical = true;
		}

		// 許容差の0.01f以上離れていれば戻し処理を実行する
		if (isHorizontal) {
			while (Mathf.Abs(this.transform.position.x-target) > 0.01f) {
				Vector3 pos = this.transform.position;
				pos.x = target;
				this.transform.position = Vector3.Lerp(this.transform.position, pos, 0.1f);
				yield return 0;
			}
			isEasingHorizontal = false;
		} else {
			while (Mathf.Abs(this.transform.position.y-target) > 0.01f) {
				Vector3 pos = this.transform.position;
				pos.y = target;
				this.transform.position = Vector3.Lerp(this.transform.position, pos, 0.1f);
				yield return 0;
			}
			isEasingVertical = false;
		}
	}

	/// <summary>
	/// This uses the camera field, so it requires a prior ResetCameraPosition call.
	/// </summary>
	public void SetCameraSize(float size = 6.8f) {
		camera.orthographicSize = size;
	}

	public void AddCameraPosition(float addX, float addY) {
		Vector3 pos = this.transform.localPosition;
		// Drag input on an axis is dropped while that axis eases back.
		if (!isEasingHorizontal) { pos.x += addX; }
		if (!isEasingVertical) { pos.y += addY; }
		this.transform.localPosition = pos;
	}

	// ある地点まで移動
	public void MovingMap(float x = -1f, float y = -1f)
	{
		Vector2 min = new Vector2 (DefaultMinLimitX - aspectMargineX, DefaultMinLimitY);
		Vector2 max = new Vector2 (mapGenerator.xMax - DefaultGoalWidth + aspectMargineX, mapGenerator.yMax - DefaultSkyHeight);
		Vector3 position = this.transform.localPosition;
		if (x != -1f) {
			float diff = max.x - min.x;
			position.x = min.x + (diff * x);
		} else if (y != -1f) {
			float diff = max.y - min.y;
			position.y = min.y + (diff * y);
		}
		this.transform.localPosition = position;
	}

}
