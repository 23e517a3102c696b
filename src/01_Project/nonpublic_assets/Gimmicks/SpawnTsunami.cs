/*
 * On its first contact with a Wall or SpecialBlock while the game is playing, it throws
 * fragmentNumber debris pieces that are destroyed after 3 seconds. It then spawns spawnObject
 * under LevelView and sends it sideways at childSpeed, passing the same direction to its
 * MizugameWater. isSpawned keeps this to once.
 */
using UnityEngine;

public class SpawnTsunami : MonoBehaviour {
	public GameObject spawnObject;
	public float childSpeed = 5f;
	public float fragmentNumber = 4f;
	public Rigidbody2D collisionRigidBody2d;
	public GameObject fragment;

	private bool isSpawned = false;

	void OnTriggerEnter2D(Collider2D col){
		if (GameManager.IsPlaying ()) {
			switch (col.tag) {
			case "Wall":
			case "SpecialBlock":
				if (isSpawned) {
					return;
				}
				// fragmentNumber is a float, so 4 gives four pieces and 4.5 would give five.
				for(int i = 0; i < fragmentNumber; i++) {
					GameObject obj = Instantiate (fragment, new Vector3 (transform.position.x, transform.position.y, 0.0f), Quaternion.identity);
					obj.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (Random.Range (-200, 200), Random.Range (400, 700)));
					obj.GetComponent<Rigidbody2D> ().AddTorque (Random.Range (700, 1100));
					Destroy (obj, 3.0f);
				}
				isSpawned = true;
				Transform parentTransform = GameObject.Find ("LevelView").transform;
				GameObject spawneGameObject = (GameObject)Instantiate (spawnObject, transform.position, Quaternion.identity, parentTransform);

				MizugameWater spawnObjectScript = spawneGameObject.GetComponentInChildren<MizugameWater> ();
				// A rightward velocity gives 1; zero or leftward gives -1, so a stationary body
				// sends the wave left.
				int direction = collisionRigidBody2d.velocity.x > 0 ? 1 : -1;
				spawnObjectScript.Direction (direction);
				spawneGameObject.GetComponent<Rigidbody2D> ().velocity = Vector2.right * childSpeed * direction;
				break;
			}
		}
	}
}
