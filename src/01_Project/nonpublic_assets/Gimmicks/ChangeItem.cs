/*
 * When collected in tutorial mode, spawns the "Parts/90001" resource 2.5 seconds later where the
 * item was picked up.
 */
using UnityEngine;

/// <summary>
/// ハコ人間のパーツ
/// </summary>
[RequireComponent (typeof(SpriteRenderer))]
public class ChangeItem : ItemBase
{
    public PlayerControl.PlayerState state;

    protected override void Getting()
    {
        base.Getting ();
		if (GameMaster.GetGameMode () == GameMode.Tutorial) {
			// The position is captured now so the delayed spawn uses the pickup spot.
			Vector3 pos = transform.position;
			CoroutineCommon.CallWaitForSeconds (2.5f, () => {
				Instantiate (Resources.Load<GameObject> ("Parts/90001"), pos, Quaternion.identity);
			});
		}
    }
}
