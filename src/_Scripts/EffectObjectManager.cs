/*
 * Pools inactive copies of effect prefabs, keyed by the prefab's name, so that effects can be
 * shown again without being instantiated each time. GetEffect builds a pool through AddEffect the
 * first time it sees a name, then activates and returns the first inactive copy, or reuses copies
 * in turn when all of them are active. FadeManager clears every pool when a scene change starts.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// エフェクトのオブジェクトを管理
/// </summary>
public class EffectObjectManager : SingletonMonoBehaviour<EffectObjectManager>
{

	public Dictionary<string,List<GameObject>> Effects = new Dictionary<string, List<GameObject>>();
	public int maxSameEffectNum = 12;// 使いまわすように、すぐ出て消えるなら、同時に出るエフェクト数よりも少ないかもしれない


	int lastGetNum;

	void OnDestroy ()
	{
	}

	/// <summary>
	/// エフェクトオブジェクト追加
	/// </summary>
	/// <param name="go">Go.</param>
	public void AddEffect (GameObject go,bool AttachRigidbody=true)
	{
		if (!Effects.ContainsKey (go.name)) {
			Effects [go.name] = new List<GameObject> ();
		}
		// A pool stops growing once it holds more than maxSameEffectNum copies, so with the
		// default of 12 it can reach 13.
		if (Effects [go.name].Count > maxSameEffectNum) {
			return;
		}
		GameObject effectObj = Instantiate (go, Vector3.zero, Quaternion.identity) as GameObject;
		if (AttachRigidbody) {
		}
		Effects [go.name].Add (effectObj);
		effectObj.SetActive (false);

	}

	/// <summary>
	/// エフェクトオブジェクトの取得
	/// </summary>
	/// <returns>The effect.</returns>
	/// <param name="go">Go.</param>
	public GameObject GetEffect (GameObject go,bool isRigidBody=true)
	{
		if (!Effects.ContainsKey (go.name)) {
			AddEffect (go);
		}
		GameObject getObj = null;
		for (int i = 0; i < Effects [go.name].Count; i++) {
			getObj = Effects [go.name] [i];
			if (!getObj.activeInHierarchy) {
				lastGetNum = i;
				getObj.SetActive (true);
				return getObj;
			}
		}

		// Every copy is active, so step past the last index handed out and wrap around: with 3
		// copies and lastGetNum 2, index 0 is reused. lastGetNum is a single field shared by every
		// name.
		lastGetNum = (lastGetNum + 1) % Effects [go.name].Count;


		getObj = Effects [go.name] [lastGetNum];
		getObj.SetActive (true);

		return getObj;
	}


}
