/*
 * A question block that starts hidden: its collider is off until the linked trigger calls Appear,
 * which plays a sound, shows AppearObject and enables the collider.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class KoumeiBlock : QuestionBlock
{
	public int HP = 1;
	public int FragmentNumbers = 2;
	public GameObject BreakableBlockChild;
	public GameObject BreakableBlockChildSmall;
	
	public SpriteRenderer AppearSprite;
 	public Collider2D collider;
	public SpecialBlockTriger trigger;
	public GameObject AppearObject;
	
	public SpriteRenderer eeSprite;
	bool isOn = false;
	
	protected override void Start () {
		base.Start();
		
		collider.enabled = false;
		if (trigger != null) {
			trigger.trigerOnDelegate = Appear;
		}
	}
	
	protected void Appear() {
		SoundManager.PlaySE("Gimmick037");
		AppearObject.SetActive(true);
		collider.enabled = true;
	}
	
	/// <summary>
	/// Clears the inherited flag so OnAction or StayAction can open the block again.
	/// </summary>
	void resetOpened() {
		isOpened = false;
	}
	
	[HideInInspector]
	public void Open() {
		// Lets other code run the inherited pop animation directly.
		Opening();
	}
}
