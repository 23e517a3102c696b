/*
 * A balloon gimmick that sinks at fallSpeed while something rides it, rises back to its start
 * height when released, then bobs up and down. StatusUpdate works out the target velocities each
 * frame. FixedStatusUpdate applies them to the Rigidbody2D when CheckFixedUpdate passes, and
 * otherwise makes the body kinematic. BalloonCollider feeds FireStay2D and FireExit2D. FirePunk
 * stops all of this, spawns an explosion and switches to punkGravity.
 */
using UnityEngine;
using static CommonLib;

public class BalloonTub : GimmickBase {
	public GameObject punkObjects;//破裂時に削除する物をまとめた物
	public float fallSpeed = 2;//風船が落下するスピード
	public bool isMovableX;//X軸に動かすかどうか(しないにすると手前から見た時の様に動かない)

	public float punkGravity = 1;//破裂した時再度適用する重力

	public GameObject explosionPosition;
	public GameObject explosion;
	private Vector2 fallVelocity;
	private Vector3 startPos;
	private bool isRidden = false;

	private bool isPunk = false;

	private Timer timer;
	public float floatingSpeed = 10;
	public float floatingTime = 0.5f;
	private Vector2 floatingVelocity;
	private Vector2 calVelocity;

	private Vector2 balloonVelocity;
	private int balloonDirection = 1;

	protected override void Awake(){
		base.Awake ();
		isLongAwakeDistance = true;
	}

	// Use this for initialization
	protected override void Start (){
		base.Start ();
		startPos = transform.position;
		fallVelocity = Vector2.zero;
		floatingVelocity = Vector2.zero;
		fallVelocity = Vector2.zero;
		balloonVelocity = Vector2.zero;
		timer = new Timer();
		timer.waitingTime = floatingTime;
	}

	protected override void StatusUpdate(){
		//X軸に動かすかどうか
		if(!isMovableX){
			// X is pinned to the start position before the base update runs.
			transform.position = to2DVector3(transform.position, startPos.x, transform.position.y);
		}

		base.StatusUpdate ();

		if (GameManager.IsPlaying ()) {
			if (!isPunk) {
				//プレイヤーが乗ったかどうか
				if (isRidden) {
					fallVelocity.y = fallSpeed * -1;
				} else {
					//プレイヤーに乗られて落ち終わったとき床判定に接しない様にする
					if (!timer.Enable &&
						transform.position.y <= startPos.y) {
						fallVelocity.y = fallSpeed;
					} else {
						fallVelocity.y = 0;
						timer.Enable = true;
					}
				}

				if (timer.Enable) {
					if (timer.Update ()) {
						// Each timer expiry flips the bob direction. Example: floatingSpeed 10,
						// floatingTime 0.5 and 60 fps give a Y velocity of about ±0.167 that
						// alternates every 0.5 s.
						balloonDirection *= -1;
					}

					float speed = floatingSpeed * balloonDirection * Time.deltaTime;
					balloonVelocity.y = speed;
					floatingVelocity = balloonVelocity;
				}
			}
		}
	}

	//体の一部が触れているかどうか
	public void FireStay2D (Collider2D col){
		// These tags are ignored. Any other collider touching the balloon counts as a rider: it
		// stops bobbing and resets the direction to up.
		switch(col.tag){
		case "GhostBody":
		case "EnemyTrigger":
		case "Untagged":
		case "NoDamageAttack":
			break;
		default:
			isRidden = true;
			timer.Enable = false;
			balloonDirection = 1;
			break;
		}
	}
	/// <summary>
	/// An ignored tag leaving only stops bobbing. Any other tag leaving clears the ridden state, so
	/// the balloon starts rising.
	/// </summary>
	public void FireExit2D (Collider2D col){
		//接しなくなったら落とす
		switch(col.tag){
		case "GhostBody":
		case "EnemyTrigger":
		case "Untagged":
		case "NoDamageAttack":
			timer.Enable = false;
			break;
		default:
			isRidden = false;
			balloonDirection = 1;
			break;
		}
	}

	private void FixedUpdate () {
		FixedStatusUpdate ();
	}

	//物理演算を使ったStatusUpdate
	protected override void FixedStatusUpdate(){
		if (CheckFixedUpdate ()) {
			//風船が動くようにする
			if (GetComponent<Rigidbody2D> ().isKinematic) {
				GetComponent<Rigidbody2D> ().isKinematic = false;
			}

			//落ちる速度を0にしてX速度を入れる
			if (!isMovableX) {
				// Without X movement, horizontal velocity is zeroed and Y is kept. This matters
				// after popping, when the velocities below are no longer written.
				calVelocity = Vector2.zero;
				calVelocity.y = GetComponent<Rigidbody2D> ().velocity.y;
				GetComponent<Rigidbody2D> ().velocity = calVelocity;
			}

			if (!isPunk) {
				if(timer.Enable){
					// Bobbing velocity takes priority over fall velocity while the timer is
					// enabled.
					transform.GetComponent<Rigidbody2D> ().velocity = floatingVelocity;
				}else{
					transform.GetComponent<Rigidbody2D> ().velocity = fallVelocity;
				}
			}
		} else {
			//風船を動かさないようにする
			GetComponent<Rigidbody2D> ().isKinematic = true;
		}
	}

	public void FirePunk(){
		// The isPunk guard makes the pop happen only once. Once it is set, StatusUpdate and
		// FixedStatusUpdate stop overriding velocity, so gravity takes over.
		if (!isPunk) {
			SoundManager.PlaySE ("se_haretsu", 1, 0, false);
			isPunk = true;


			GameObject setExpro = Instantiate (explosion, transform.position, Quaternion.identity)
				as GameObject;
			// The explosion is spawned at the balloon and then moved to the explosionPosition
			// marker.
			setExpro.transform.position = explosionPosition.transform.position;
			Destroyer destroyer = setExpro.GetComponent<Destroyer> ();
			destroyer.spawnFragment = false;

			//子供オブジェクトの当たり判定を消す
			Destroy(punkObjects, 0.01f);

			//与える重力を変える
			GetComponent<Rigidbody2D>().gravityScale = punkGravity;
		}
	}
}
