/*
 * A projectile that destroys itself destroyTime seconds after Start and pulses its sprite's grey
 * level each time flashingColorTimer fires. While the game is playing, it reacts to trigger hits
 * by tag. Wall-type tags freeze it and remove it after hitDestroyTime. Player body parts damage
 * the player and remove it at once. A "PlayerAttack" collider destroys both the arrow and that
 * collider's object.
 */
using UnityEngine;
using static CommonLib;

public class Arrow : MonoBehaviour {
	public float destroyTime = 3.0f;
	public float hitDestroyTime = 0.5f;

	public float flashingIntarvalTime = 0.3f;
	public float colorFlashingPercent = 0.25f;

	private bool isHit = false;

	/// <summary>
	/// The grey level, on all three channels, that the sprite starts from and that flashing steps
	/// away from.
	/// </summary>
	public const float PrimaryColor = 0.5f;
	private float flashColor = PrimaryColor;
	private Timer flashingColorTimer = new Timer();
	private int colorDirection = -1;

	//個体差をなくす調整値
	private const float ColorEarliness = 0.07f;

	private SpriteRenderer spriteRenderer;

	private void Awake(){
		spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
	}

	void Start () {
		flashingColorTimer.waitingTime = flashingIntarvalTime;
		Destroy (gameObject, destroyTime);
		if (spriteRenderer != null) {
			spriteRenderer.color = new Color (PrimaryColor, PrimaryColor, PrimaryColor, 1.0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(flashingColorTimer.Update()){
			if(spriteRenderer != null){
				colorDirection *= -1;
				// Example with the defaults 0.5 and 0.25: the step is 0.125. The first tick flips
				// the direction from -1 to +1, giving 0.625. The next tick flips it back, giving
				// 0.5, so the colour toggles between these two values.
				flashColor += PrimaryColor * colorFlashingPercent * colorDirection;
				spriteRenderer.color = new Color (flashColor, flashColor, flashColor, 1.0f);
			}
		}
	}

	//弓がぶつかったとき
	void OnTriggerEnter2D(Collider2D col){
		if(GameManager.IsPlaying ()){
			switch(col.tag){
			case "Wall":
			case "SpecialBlock":
			case "Damage":
				// isHit stops a second wall contact from rescheduling destruction or disabling
				// again.
				if (!isHit) {
					isHit = true;
					//子供オブジェクトの当たり判定を消す
					Destroy (GetComponent<Collider2D> (), 0.01f);
					Destroy (gameObject, hitDestroyTime);
					// Retagging means tag checks against this object no longer see its former tag.
					gameObject.tag = "Untagged";
					DisableArrow ();
				}
				break;
			case "GameWall":
				Destroy (gameObject);
				break;
			case "PlayerBody":
			case "PlayerFoot":
			case "PlayerHead":
				// Damage is dealt only if the arrow has not already stuck into a wall. The arrow
				// is destroyed either way.
				if (!isHit) {
					GameObject player = GameObject.FindWithTag ("Player");
					if (player != null) {
						PlayerControl playerControl = player.GetComponent<PlayerControl> ();
						if (playerControl != null) {
							playerControl.TakeDamage ();
						}
					}
					DisableArrow ();
				}
				Destroy (gameObject);
				break;
			case "PlayerAttack":
				isHit = true;
				Destroy (gameObject);
				Destroy (col.gameObject);
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Sets the Rigidbody2D to kinematic so physics stops moving the arrow, then disables the
	/// PolygonCollider2D components on this object and on its children.
	/// </summary>
	private void DisableArrow() {
		// もう動かないようにとめる
		GetComponent<Rigidbody2D>().isKinematic = true;
		// 当たり判定を消す
		PolygonCollider2D[] arrowColliders = GetComponents<PolygonCollider2D>();
		foreach(PolygonCollider2D arrowCollider in arrowColliders) {
			arrowCollider.enabled = false;
		}
		// 子供の当たり判定をけす
		PolygonCollider2D[] arrowChildColliders = GetComponentsInChildren<PolygonCollider2D>();
		foreach(PolygonCollider2D arrowCollider in arrowChildColliders) {
			arrowCollider.enabled = false;
		}
	}
}
