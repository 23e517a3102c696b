/*
 * A bomb that a player's foot arms. The first foot contact plays a sound and an action animation
 * and enables a timer. When the timer fires, Bom plays a second sound, spawns the explosion effect
 * and destroys the object. StatusUpdate ticks the timer, and Awake lets this happen even off
 * screen.
 */
using UnityEngine;
using static CommonLib;

public class TimerBom : GimmickBase 
{
	public float timerTime = 3.0f;

	public GameObject bombEffectPref;

	public Script_SpriteStudio_Root ssPartsRoot;

	Timer timer;
	bool isEnter;

	protected override void Awake()
	{
		base.Awake();

		// 遠くからでも有効
		isLongAwakeDistance = true;

		timer = new Timer();

		// The timer copies timerTime in Awake, so later changes to timerTime do not reach it.
		timer.waitingTime = timerTime;
		timer.FireDelegate = Bom;

		timer.Enable = false;

		// 画面外でもステータスの更新が行なわれるように
		canWorkStatusUpdateWhenOutSideScreen = true;
	}

	protected override void Start()
	{
		base.Start();

	}

	protected override void StatusUpdate()
	{
		base.StatusUpdate();
	
		timer.Update();
	}
	void OnTriggerEnter2D(Collider2D collider)
	{
		if (!GameManager.IsPlaying())
			return;

		if (collider.tag != "PlayerFoot")
			return;

		if (isEnter)
			return;
		
		SoundManager.PlaySE ("Gimmick071");
		ChangeAnime ("71_Action", 1);

		timer.Enable = true;
	}

	// アニメーションを変更する
	protected virtual bool ChangeAnime(string name, int timesPlay)
	{
		// Returns false without restarting when the named animation is already playing.
		if (ssPartsRoot.IndexAnimation == ssPartsRoot.IndexGetAnimation(name))
			return false;

		ssPartsRoot.AnimationPlay(ssPartsRoot.IndexGetAnimation(name), timesPlay);

		return true;
	}

	void Bom()
	{
		if (isEnter)
			return;
		isEnter = true;

		timer.Enable = false;

		SoundManager.PlaySE ("Gimmick071_2");

		Instantiate (bombEffectPref, transform.position, Quaternion.identity);

		Destroy (this.gameObject);
	}
}
