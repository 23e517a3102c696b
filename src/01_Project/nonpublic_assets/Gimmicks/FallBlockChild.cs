/*
 * A foot trigger that passes only PlayerFoot and PlayerBody enters and exits to the base trigger
 * handling. Its on and off delegates run only while the game is playing.
 */
using UnityEngine;

public class FallBlockChild : SpecialBlockTriger {
    GameObject playerObject;
	void Start () {
        isTrigerFoot = true;

    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        switch (col.tag)
        {
            case "PlayerFoot":
            case "PlayerBody":
                base.OnTriggerEnter2D(col);
                break;
            default:
                break;
        }
    }
    protected override void OnTriggerExit2D(Collider2D col)
    {
        switch (col.tag)
        {
            case "PlayerFoot":
            case "PlayerBody":
                base.OnTriggerExit2D(col);
                break;
            default:
                break;
        }
    }
    protected override void TrigerOn(Collider2D col)
    {
        if (GameManager.IsPlaying ()) {
			// The delegate is invoked without a null check, so the owning block must have assigned
			// it.
			trigerOnDelegate ();
		}
	}
    protected override void TrigerOff(Collider2D col)
    {
        if (GameManager.IsPlaying ()) {
			trigerOffDelegate ();
		}
	} 
}
