/*
 * Plays seName when it comes on screen, except in the StageEdit scene or when SameSoundsCount
 * copies are already counted. A looping sound is stopped when it leaves the screen.
 */
using UnityEngine;

public class SoundObject : GimmickBase {
	public string seName;
	public bool isLoop;
	public int SameSoundsCount = 4;

	void Start(){
		// The base screen checks call these when visibility changes.
		InScreenCallBack = OnVisible;
		OutSideScreenCallBack = OnInvisible;

	}
	void OnVisible() {
		if (Application.loadedLevelName != "StageEdit" && SoundManager.CountedSameSounds(seName) < SameSoundsCount) {
			SoundManager.PlaySE(seName, 1f, 0, isLoop);
		}
	}
	void OnInvisible() {
		if (isLoop) {
			SoundManager.StopLoopSE(seName);
		}
	}
}
