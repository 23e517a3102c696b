/*
 * Lazily loads effect prefabs from the Effects folder under Resources and caches each one in its
 * own field. Each getter loads on first access and returns the cached prefab afterwards. Every
 * setter except Explosion's is public, so a caller can replace a cached prefab, and setting null
 * makes the next get load it again.
 */
using UnityEngine;
/// <summary>
/// 爆発等のエフェクト管理
/// </summary>
public class EffectManager
{

	GameObject explosion;
	GameObject getCoinEffect;
	GameObject getSenryouEffect;
	GameObject itemOpen;
	GameObject damageKawarimi;

	/// <summary>
	/// 爆発エフェクト
	/// </summary>
	/// <value>The explosion.</value>
	public GameObject Explosion {
		// If Resources.Load finds no prefab, it returns null, so the field stays null and every
		// later get tries the load again.
		get {
			if (explosion == null) {
				explosion = Resources.Load<GameObject> ("Effects/Explosion");
			}
			return explosion;
		}
		private set {
			explosion = value;
		}
	}

	/// <summary>
	/// コイン取得エフェクト
	/// </summary>
	/// <value>The get coin effect.</value>
	public GameObject GetCoinEffect {
		get {
			if (getCoinEffect == null) {
				getCoinEffect = Resources.Load<GameObject> ("Effects/GetCoinEffect");
			}
			return getCoinEffect;
		}
		set {
			getCoinEffect = value;
		}

	}

	/// <summary>
	/// 戦竜取得エフェクト
	/// </summary>
	/// <value>The get senryou effect.</value>
	public GameObject GetSenryouEffect {
		get {
			if (getSenryouEffect == null) {
				getSenryouEffect = Resources.Load<GameObject> ("Effects/GetSenryouEffect");
			}
			return getSenryouEffect;
		}
		set {
			getSenryouEffect = value;
		}
	}

	public GameObject ItemOpen{
		get{
			if (itemOpen == null) {
				itemOpen = Resources.Load<GameObject> ("Effects/ItemOpen");
			}
			return itemOpen;
		}
		set{
			itemOpen = value;
		}
	}


	/// <summary>
	/// ダメージ身代わりエフェクト
	/// </summary>
	/// <value>ダメージ身代わりエフェクト.</value>
	public GameObject DamageKawarimi {
		get {
			if (damageKawarimi == null) {
				damageKawarimi = Resources.Load<GameObject> ("Effects/MigawariEffect");
			}
			return damageKawarimi;
		}
		set {
			damageKawarimi = value;
		}
	}
}
