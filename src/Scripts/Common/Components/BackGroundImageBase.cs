/*
 * Shows the Renderer only while the object's Collider2D bounds intersect the view frustum of a
 * camera found by tag, "BGCamera" by default. Awake looks up the camera. Start adds a trigger
 * BoxCollider2D if none exists and sets the initial visibility. Update then switches the renderer
 * only when visibility changes. If no object has the tag, Start and Update leave the renderer
 * untouched.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class BackGroundImageBase : MonoBehaviour {
	[SerializeField]
	private string targetCameraTagName = "BGCamera";
	public string TargetCameraTagName
	{
		get {return targetCameraTagName;}
		private set {targetCameraTagName = value;}
	}
	private Camera targetCamera;
	private GameObject targetCameraObject;

	private bool isInScreen;

	void Awake()
	{
		ChangeTargetCamera (TargetCameraTagName);
	}

	// Use this for initialization
	void Start () {
		//カメラが見つからなかったらスルー
		if(targetCameraObject != null)
		{
			CheckCollider();
			//スプライトを最初だけ画面に映っているかチェック
			this.GetComponent<Renderer>().enabled = isInScreen = IsVisibleFrom();
		}
	}

	// Update is called once per frame
	void Update () {
		//カメラが見つからなかったらスルー
		if(targetCamera != null)
		{
			// Only a change between frames touches the renderer. A steady state writes nothing.
			bool isInScreenNext = IsVisibleFrom ();
			if(!isInScreen && isInScreenNext)
			{
				//画面外から画面内に移り変わったとき
				this.GetComponent<Renderer>().enabled = true;
				isInScreen = isInScreenNext;
			}
			else if(isInScreen && !isInScreenNext)
			{
				//画面内から画面外に移り変わったとき
				this.GetComponent<Renderer>().enabled = false;
				isInScreen = isInScreenNext;
			}
		}
	}

	private bool IsVisibleFrom()
	{
		// The frustum planes are recomputed on every call, so camera movement is always reflected.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(targetCamera);
		return GeometryUtility.TestPlanesAABB(planes, this.GetComponent<Collider2D>().bounds);
	}

	/// <summary>
	/// If no object carries the new tag, targetCamera keeps whatever camera it held before.
	/// </summary>
	public void ChangeTargetCamera(string targetCameraTagName)
	{
		this.targetCameraTagName = targetCameraTagName;
		targetCameraObject = GameObject.FindWithTag (TargetCameraTagName);
		if (targetCameraObject != null) {
			targetCamera = targetCameraObject.GetComponent<Camera> ();
		}
	}

	//もしコライダーがなかったら付ける(Bounds取得に必要)
	private void CheckCollider()
	{
		if (this.GetComponent<Collider2D>() == null)
		{
			BoxCollider2D col = this.gameObject.AddComponent<BoxCollider2D>();
			col.isTrigger = true;
			// Collider size is in local space while renderer bounds are in world space. Example: a
			// world width of 4 at scale 2 gives a collider width of 2.
			col.size = new Vector2(
				this.GetComponent<Renderer>().bounds.size.x / this.transform.localScale.x,
				this.GetComponent<Renderer>().bounds.size.y / this.transform.localScale.y
				);
		}
	}
}
