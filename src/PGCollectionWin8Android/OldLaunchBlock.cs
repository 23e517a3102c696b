using UnityEngine;
using System.Collections;

public class OldLaunchBlock : GimmickBase
{
	public enum LaunchType {
		Shell,
		Burner,
	}
	protected enum State {
		Wait,
		Firing,
		Death,
	}
	
	protected State state = State.Wait;
	
	public SsAnimation wait_anime;
	public SsAnimation launchAttack_anime;
	public SsAnimation failed_anime;
	public SsAnimation break_anime;
	
	
	public LaunchType launch;
	public GameObject launchPref;
	
	public float launchSpeed = 5.0f;
	public float launchInterval = 3.0f;
	
    public Vector3 launchPosition;
    public float launchAngle;
    public float launchWait;
    
    /// <summary>
    /// The three constants below are not read by the code here.
    /// </summary>
    const float DefaultStartDistance = 22.0f;
    const float DefaultDeathSpin     = 50.0f;
    const float FailedProbability    = 0.5f;
    
    private GameObject launchContainer;
    private Vector2 launchDirection;

	
	/// <summary>
	/// A launcher that fires on a fixed interval with a chance to misfire. Awake computes a
	/// direction from launchAngle and, for Burner, creates a hidden particle emitter child.
	/// StatusUpdate starts AttackStart while the state is Wait. The coroutine waits launchInterval,
	/// then plays either the failed animation or the attack animation with Attack. It waits
	/// launchWait, turns a burner off and goes back to Wait.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		
        Vector3 launchPos = launchPosition;
        
        launchPos += transform.position;

        // 0 degrees fires straight up and 90 fires to the right.
        launchDirection      = new Vector2(Mathf.Sin(launchAngle * Mathf.PI / 180.0f), Mathf.Cos(launchAngle * Mathf.PI / 180.0f));
        if (this.launch == LaunchType.Burner) {
            launchContainer = (GameObject)Instantiate(launchPref, launchPos, Quaternion.identity);
			launchContainer.SetParent(this.gameObject);
			launchContainer.transform.Rotate(Vector3.down, 90.0f);
            launchContainer.transform.Rotate(Vector3.right, launchAngle);
            launchContainer.GetComponent<ParticleSystem>().Play();
            launchContainer.SetActive(false);
		}
	}

	protected virtual void Attack()
	{
        
		switch(launch){
            case LaunchType.Shell:
				Vector3 launchPos = launchPosition;
                launchPos += transform.position;
                launchContainer = (GameObject)Instantiate(launchPref, launchPos, Quaternion.identity);
                // The shell follows the angle vector: with launchAngle 90 and speed 5 the velocity
                // is (5,0).
                launchContainer.GetComponent<Rigidbody2D>().velocity = launchDirection * launchSpeed;
                break;
            case LaunchType.Burner:
				launchContainer.SetActive(true);
                break;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void StatusUpdate()
	{
		base.StatusUpdate();
		switch (state) {
		
		case State.Wait:
			StartCoroutine(AttackStart());
			break;
		}
	}

	IEnumerator AttackStart ()
	{
		// Set before the first yield so later StatusUpdate calls do not start more coroutines.
		state = State.Firing;
		yield return new WaitForSeconds(launchInterval);
		// Random.value is between 0 and 1, so with 0.5 about half the cycles misfire and nothing
		// is launched.
		if (Random.value < FailedProbability) {
			_Animation_Failed();
		} else {
			_Animation_Attack();
			Attack();
		}
		yield return new WaitForSeconds(launchWait);
		if (launch == LaunchType.Burner) {
			launchContainer.SetActive(false);
		}
		state = State.Wait;
	}


	protected void _Animation_Attack()
	{
		ChangeAnime(launchAttack_anime, 1);
		
		// The handler is replaced each time, so after any one-shot animation the sprite goes back
		// to wait_anime.
		ssSprite.AnimationFinished = ((sprite) => {
			ChangeAnime(wait_anime, 1);
		});
	}

	protected void _Animation_Failed()
	{
		ChangeAnime(failed_anime, 1);
		
		ssSprite.AnimationFinished = ((sprite) => {
			ChangeAnime(wait_anime, 1);
		});
	}
	
	/// <summary>
	/// Resets the sprite's status before switching, then sets PlayCount to timesPlay and plays.
	/// </summary>
	protected virtual bool ChangeAnime(SsAnimation anime, int timesPlay)
	{
		ssSprite.ResetAnimationStatus();
		ssSprite.ChangeAnimation(anime);
		ssSprite.PlayCount = timesPlay;
		ssSprite.Play();
		
		return true;
	}

}
