/*
 * A turret block that fires repeatedly at a nearby player. Awake finds the player and turns
 * launchAngle into a direction. For the Burner type, Awake also creates a hidden particle emitter
 * child once. Start runs the AttackWait loop, which replays the default animation and calls Attack
 * if the player is alive and within enableDistance. Attack either spawns a shell moving in the
 * configured direction or switches the burner on.
 */
using UnityEngine;
using System.Collections;

public class LaunchBlock : GimmickBase
{
	public enum LaunchType {
		Shell,
		Burner,
	}

	public enum DirectionType {
		Left,
		Right,
		Up,
		Down,
	}

	protected enum State {
		Wait,
		Firing
	}

	protected GameObject playerObj;
	protected State state = State.Wait;

	public SsAnimation wait_anime;
	public SsAnimation launchAttack_anime;
	
	public LaunchType launch;
	public GameObject launchPref;
	
	public float launchSpeed = 5.0f;
	public float launchInterval = 3.0f;
	
	protected DirectionType directionType;
	public DirectionType direction;
    public Vector3 launchPosition;
    public float launchAngle;
    public float launchWait;


    public Script_SpriteStudio_Root ssPartsRoot;

    private GameObject launchContainer;
    private Vector2 launchDirection;


	public float enableDistance = 16.0f;
	public float waitTime = 2.0f;

	protected override void Awake() {
		base.Awake();
		
        playerObj = GameObject.FindWithTag("Player");
        
        Vector3 launchPos = launchPosition;
        
        launchPos += transform.position;

        // Angle in degrees measured from +y toward +x: 0 gives (0,1) and 90 gives (1,0).
        launchDirection      = new Vector2(Mathf.Sin(launchAngle * Mathf.PI / 180.0f), Mathf.Cos(launchAngle * Mathf.PI / 180.0f));
        if (this.launch == LaunchType.Burner) {
            launchContainer = (GameObject)Instantiate(launchPref, launchPos, Quaternion.identity);
			launchContainer.SetParent(this.gameObject);
			// Rotate works in local space here, so the angle turn is applied about the emitter's
			// already turned right axis.
			launchContainer.transform.Rotate(Vector3.down, 90.0f);
            launchContainer.transform.Rotate(Vector3.right, launchAngle);
            launchContainer.GetComponent<ParticleSystem>().Play();
            // Created playing but inactive, so Attack only has to activate it.
            launchContainer.SetActive(false);
		}
	}

	protected override void Start()
	{
		base.Start();
		StartCoroutine(AttackWait());
	}


	IEnumerator AttackWait () {

		// 自身のアニメーション再生
		ChangeAnime("defo", 1);


		while (true) {

			// Each cycle waits waitTime and then 0.4 seconds, so with the defaults the range check
			// runs every 2.4 seconds.
			yield return new WaitForSeconds(waitTime);
			ChangeAnime("defo", 1);

			yield return new WaitForSeconds(0.4f);

			if (!playerControl.isDied) {

				float distance = Vector2.Distance(playerControl.transform.position, transform.position);
				
				// 発射
                if (Mathf.Abs(distance) < enableDistance) {
                	Attack();
                }
			}

		}

	}

	/// <summary>
	/// Looks up the animation index by name on ssPartsRoot and passes timesPlay as the play count,
	/// with the other arguments fixed; it returns true in every case.
	/// </summary>
	protected virtual bool ChangeAnime(string name, int timesPlay)
	{
		ssPartsRoot.AnimationPlay(ssPartsRoot.IndexGetAnimation(name),
									timesPlay,
									-1,
									0.0f,
									Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
									string.Empty,
									-2147483648,
									string.Empty,
									2147483647);

		return true;
	}


	protected virtual void Attack()
	{
        float reverse = 1.0f;
		
		// For Shell, each direction branch sets launchDirection to its axis and reverse to -1, so
		// the velocity is launchDirection * launchSpeed; Left at speed 5 gives (-5,0).
		switch(launch){
		case LaunchType.Shell:

			Vector3 launchPos = launchPosition;
			
			if (direction == DirectionType.Right) {
				launchPos.x = launchPos.x * 1;
				launchDirection = Vector2.right;
				reverse = -1f;
			}
			
			if (direction == DirectionType.Left) {
				launchPos.x = launchPos.x * 1;
				reverse = -1f;
				launchDirection = Vector2.left;
			}
			
			if (direction == DirectionType.Up) {
				launchPos.y = launchPos.y * 1;
				launchDirection = Vector2.up;
				reverse = -1f;
			}
			
			if (direction == DirectionType.Down) {
				launchPos.y = launchPos.y * 1;
				reverse = -1f;
				launchDirection = Vector2.down;
			}
			
			launchPos += transform.position;

			// The shell is spawned at launchPosition offset by the block's position, and
			// launchContainer then refers to it.
			launchContainer = (GameObject)Instantiate(launchPref, launchPos, Quaternion.identity);
			launchContainer.GetComponent<Rigidbody2D>().velocity = launchDirection * launchSpeed * -reverse;


			// The sound is skipped in the scene named StageEdit.
			if (Application.loadedLevelName != "StageEdit") {
				SoundManager.PlaySE("Gimmick072");
			}

			break;

		case LaunchType.Burner:
			// Uses the emitter that Awake created for the Burner type.
			launchContainer.SetActive(true);
			break;
		}
	}


	/// <summary>
	/// Empty override, so base.StatusUpdate does not run for this block.
	/// </summary>
	protected override void StatusUpdate()
	{
	}

	IEnumerator AttackStart ()
	{
		yield return 0;
	}

	protected void _Animation_Attack()
	{
	}
	
	protected virtual bool ChangeAnime(SsAnimation anime, int timesPlay)
	{	
		return true;
	}

}
