/*
 * Acts as a wide trigger strip at the stage boundary that removes whatever enters it. Enemies are
 * destroyed whole, a living player is reported to GameManager, and other objects are destroyed,
 * except those on the Invulnerability layer and those tagged EffectObject.
 */
using UnityEngine;

/// <summary>
/// ステージ範囲外到達判定スクリプト
/// </summary>
public class Remover : MonoBehaviour
{
	void Start ()
	{
		// The size is set in code to 1500 by 4 units, replacing whatever size the scene gave the
		// collider.
		GetComponent<BoxCollider2D> ().size = new Vector2 (1500f,4f);
	}

	// ステージアウト判定
	void OnTriggerEnter2D (Collider2D col)
	{
		// 行動範囲外処理
		if (LayerMask.LayerToName (col.gameObject.layer) == "Invulnerability")
		{
			return;
		}

		switch (col.gameObject.tag)
		{
			// 敵側判定 プレイヤ-当たり判定では無く敵だった場合
			case "GhostBody":
			case "EnemyBody":
				// This destroys the enemy's root object that holds EnemyBase, not just the
				// collider it touched.
				Destroy (col.GetComponentInParent<EnemyBase> ().gameObject);
				break;

			case "PlayerHead":
			case "PlayerFoot":
			case "PlayerBody":
				if (FindObjectOfType<PlayerControl> ().isDied)
				{
					return;
				}
				GameManager.StageRemovePlayer ();
				break;

			// プレイヤーの攻撃は無視する
			case "EffectObject":
				break;

			// 範囲外判定
			default:
				Destroy (col.gameObject);
				break;
		}
	}
}
