/*
 * A bubble that does nothing until Float is called. After that it moves by addFloatingPosition
 * every frame, blinks BlinkTarget during its last BlinkTime seconds, and is destroyed after
 * destroyTime. Touching Wall, SpecialBlock or DestroyedBlock destroys it early. Any destruction
 * while the game is playing and the bubble is floating spawns an explosion with fragments disabled
 * and plays a sound.
 */
using UnityEngine;

public class Bubble : MonoBehaviour {
	private bool isFloating;
	private Vector3 addFloatingPosition;
	[SerializeField]
	private GameObject explosion;

	private float destroyTime;
	[SerializeField]
	private float blinkTime;
	[SerializeField]
	private float blinkSpeed;
	[SerializeField]
	private GameObject blinkTarget;

	public bool IsFloating
	{
		get {return isFloating;}
		set {isFloating = value;}
	}
	public Vector3 AddFloatingPosition
	{
		get {return addFloatingPosition;}
		set {addFloatingPosition = value;}
	}
	public GameObject Explosion
	{
		get{return explosion;}
		set{explosion = value;}
	}
	public float DestroyTime
	{
		get{return destroyTime;}
		private set{destroyTime = value;}
	}
	public float BlinkTime
	{
		get{return blinkTime;}
		set{blinkTime = value;}
	}
	public float BlinkSpeed
	{
		get{return blinkSpeed;}
		set{blinkSpeed = value;}
	}
	public GameObject BlinkTarget
	{
		get{return blinkTarget;}
		set{blinkTarget = value;}
	}

	private Blinker blinker;

	private bool isBlinkEnable = false;

	void Start(){
		// The Blinker is built in Start from the serialized target and speed, and is advanced only
		// after Blink has been invoked.
		blinker = new Blinker (BlinkTarget, BlinkSpeed);
	}

	// Update is called once per frame
	void Update () {
		if (IsFloating) {
			// The offset is added once per frame, not scaled by deltaTime.
			gameObject.transform.position += addFloatingPosition;
			if(isBlinkEnable){
				blinker.Update ();
			}
		}
	}

	private void Blink(){
		isBlinkEnable = true;
	}

	public void Float(Vector3 addFloatingPosition, float destroyTime){
		AddFloatingPosition = addFloatingPosition;
		IsFloating = true;
		DestroyTime = destroyTime;
		Destroy (gameObject, DestroyTime);
		// Example: destroyTime 3 and BlinkTime 1 start blinking at 2 s, one second before removal.
		// Invoke calls the method by name, so "Blink" must match it.
		Invoke ("Blink", DestroyTime - BlinkTime);
	}

	void OnTriggerEnter2D(Collider2D col){
		if (GameManager.IsPlaying ()) {
			switch (col.tag) {
			case "Wall":
			case "SpecialBlock":
			case "DestroyedBlock":
				Destroy (gameObject, 0.01f);
				break;
			default:
				break;
			}
		}
	}

	private void OnDestroy(){
		// OnDestroy covers both the timeout and the early wall destruction, so either path
		// explodes.
		if (GameManager.IsPlaying () && IsFloating) {
			BomExplosion ();
		}
	}

	private void BomExplosion(){
		GameObject setExpro = Instantiate (explosion, transform.position, Quaternion.identity)
			as GameObject;
		Destroyer destroyer = setExpro.GetComponent<Destroyer> ();
		destroyer.spawnFragment = false;
		SoundManager.PlaySE ("se_bakuhatsu", 1, 0, false);
	}
}
