/*
 * Runs an endless sword cycle on a SpriteStudio animation. It starts by playing the looping idle
 * animation for the current prefix and turning the collider off. Each pass then waits AppearTime,
 * plays "Knife_in", waits WaitTime, plays "Knife_out" and, outside the "StageEdit" scene, a sound
 * effect. Before each one-shot animation, an end callback is registered on the shared root. That
 * callback clears itself, sets the collider and switches to a prefix-based idle animation.
 */
using UnityEngine;
using System.Collections;
 
using Library_SpriteStudio;
 
public class AppearSword : MonoBehaviour
{
		public BoxCollider2D col;
		//コンポーネント取得用

		public Script_SpriteStudio_Root ssPartsRoot;				// アニメーション制御用コンポーネント参照
	public float AppearTime = 2;
	//Sordが出てくるまでの時間

	public float WaitTime = 2;
	//剣は出ているままの時間
	public string prefix = "wai";
 
	IEnumerator Start ()
	{
		// パーツアニメーションの開始
		this.ssPartsRoot.AnimationPlay(this.ssPartsRoot.IndexGetAnimation(prefix + "_Knife_nasi"), -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "", int.MinValue, "", int.MaxValue);
		col.enabled = false;

		// The coroutine is never stopped here, so the cycle lasts as long as the component runs.
		while( true )
		{
			yield return new WaitForSeconds( AppearTime );

			// パーツアニメーションの開始
			this.ssPartsRoot.FunctionPlayEnd = this.DisableEnd;
			this.ssPartsRoot.AnimationPlay(this.ssPartsRoot.IndexGetAnimation("Knife_in"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "", int.MinValue, "", int.MaxValue);
			
			// WaitTime is counted from the start of "Knife_in", not from its end.
			yield return new WaitForSeconds( WaitTime );

			// This replaces the DisableEnd callback that was set for "Knife_in".
			this.ssPartsRoot.FunctionPlayEnd = this.AppearEnd;
			this.ssPartsRoot.AnimationPlay(this.ssPartsRoot.IndexGetAnimation("Knife_out"), 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "", int.MinValue, "", int.MaxValue);

			if( Application.loadedLevelName != "StageEdit" )
				SoundManager.PlaySE("Gimmick063", 1.0f, 0.0f, false );
			//Sordが飛び出るSEを流す
		}

	}
 
		// アニメーションの終了コールバック
	public bool DisableEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
	{
		// The callback is cleared first so the idle animation played next does not run this method
		// again.
		this.ssPartsRoot.FunctionPlayEnd = null;
		col.enabled = false;
		// パーツアニメーションの開始
		this.ssPartsRoot.AnimationPlay(this.ssPartsRoot.IndexGetAnimation(prefix + "_Knife_nasi"), -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "", int.MinValue, "", int.MaxValue);
		//当たり判定をなしにしてSordを出ないようにする
		return true;
	}
 
	// アニメーションの終了コールバック
	public bool AppearEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
	{
		// After this the collider stays enabled through the next AppearTime wait and the following
		// "Knife_in" animation.
		this.ssPartsRoot.FunctionPlayEnd = null;
		col.enabled = true;
		// パーツアニメーションの開始
		this.ssPartsRoot.AnimationPlay(this.ssPartsRoot.IndexGetAnimation(prefix + "_Knife_ari"), -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "", int.MinValue, "", int.MaxValue);
		//当たり判定をありにしてSordを出る様に設定
		return true;
	}
}
