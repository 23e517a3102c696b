/*
 * A camera that follows the object tagged Player during the play and clear states. It keeps y at
 * or above a floor and bounds x between a left limit and a point short of the stage's right end,
 * both shifted by an aspect margin. Start sets the orthographic size, derives that margin from the
 * screen size and places the camera. On boss stages x is pinned to a fixed value.
 */
using UnityEngine;

// カメラ追従

public class TrackingCamera : MonoBehaviour 
{
	private const float BossMinCameraPosX = 12.5f;
	private const float DefaultMinLimitX = 10.7f;
	private const float DefaultMinLimitY = 6.3f;
	private const float DefaultMinLimitZ = -10f;

	private const float DefaultScreenHeight = 640.0f;
	private const float DefaultScreenWidth = 1138.0f;
	private const float DefaultAspect = 1.7800f;
	private const float DefaultDiffalence = 89.0f;
	private const float DefaultGoalWidth = 13.0f;

    GameObject target;

	public float AspectMargineX;
	public float AspectCameraSize = 1.0f;

	void Start () 
	{
        target = GameObject.FindWithTag("Player");
		GetComponent<Camera>().orthographicSize = 6.8f;

		float currentWidth = Screen.width;
		float currentHeight = Screen.height;

		float currentAspect = currentWidth / currentHeight;

		// 誤差認識
		if (currentAspect + 0.01f > DefaultAspect && DefaultAspect > currentAspect - 0.01f) {

		} else {
			// 見れているカメラの大きさを細かく修正
			float rateDefaultByCurrent = DefaultScreenHeight / Screen.height;
			float correctValue = Screen.width * rateDefaultByCurrent;
			// For example, a 960 by 640 screen gives a scale rate of 1, a width of 960 and a
			// margin of (1138 − 960) / 89 = 2. That moves the left limit from 10.7 to 8.7. Screens
			// wider than the reference give a negative margin.
			AspectMargineX = (DefaultScreenWidth - correctValue) / DefaultDiffalence;

			AspectCameraSize = DefaultScreenWidth - correctValue;
		}

		// オブジェクトの表示が13.0f表示。一律
		// AspectMargineXで見ているカメラを判別する

		transform.localPosition = new Vector3 (DefaultMinLimitX - AspectMargineX, DefaultMinLimitY, DefaultMinLimitZ);

		// ボスの場合、特定の場所に動かない
		if (WorldManager.IsBossStage()) 
		{
			Vector3 bossWorldCameraPosition = transform.position;
			bossWorldCameraPosition.x = BossMinCameraPosX;
			transform.position = bossWorldCameraPosition;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		switch (GameManager.GetGamePlayState ()) 
		{
		case GamePlayState.Play:
		case GamePlayState.Clear:
			{ 
				Vector3 position = target.transform.position;

				position.z = DefaultMinLimitZ;
				position.y = position.y < DefaultMinLimitY ? DefaultMinLimitY : position.y;

				// ボスの場合、特定の場所に動かない
				if (WorldManager.IsBossStage()) 
				{
					position.x = BossMinCameraPosX;
				}
				else
				{ 
					// GoalLineの判定は16:9の時の基準地点で、カメラの拡大率による14hitボックス？の位置基準にする
					if (position.x < DefaultMinLimitX - AspectMargineX || 
						position.x > SingletonMonoBehaviour<GameManager>.Instance.xMax - DefaultGoalWidth + AspectMargineX)
					{
						// When the target is out of range, x keeps the camera's current value. If
						// the target is past the right bound, x snaps to that bound.
						position.x = transform.position.x;

						if (target.transform.position.x > 
							SingletonMonoBehaviour<GameManager>.Instance.xMax - DefaultGoalWidth + AspectMargineX)
							position.x = SingletonMonoBehaviour<GameManager>.Instance.xMax - DefaultGoalWidth + AspectMargineX;
					}
				}

				transform.position = position;
			}
			break; 
		}
	}
}
