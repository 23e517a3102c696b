/*
 * A platform that starts counting StatusUpdate ticks once its action fires, carrying the player as
 * a child. After more than DefaultFallTimeLimit ticks it sinks 0.07 units per fixed step and plays
 * its sound once. Below y = -25 it releases the player and destroys itself. OffAction only
 * unparents the player.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class FallBlock : SpecialBlock
{
    /// <summary>
    /// 落下力
    /// </summary>
    private const float DefaultFallForce = 0.07f;
    /// <summary>
    /// 落下開始時間
    /// </summary>
    public int DefaultFallTimeLimit = 10;

    /// <summary>
    /// 落下フラグ
    /// </summary>
    private bool isFalling;
    /// <summary>
    /// 落下可能フラグ
    /// </summary>
    private bool canFall;
    /// <summary>
    /// 落下開始時間の条件を満たしているかどうか
    /// </summary>
    private int fallTimeLimit;
    /// <summary>
    /// SE鳴動フラグ
    /// </summary>
    private bool isPlayedSound;

    private int vec = 1;

    protected override void Start () 
    {
        base.Start();
        // vec is set to -1 here so that each fall step moves the block downward.
        vec = -1;
    }

    protected override void OnAction ()
    {
        base.OnAction ();
        // canFall is never reset, so the countdown keeps running after the player steps off.
        canFall = true;
        if (playerObject != null) {
            playerObject.SetParent (gameObject);
        }
    }

    protected override void OffAction ()
    {
        if (playerObject != null) {
            playerObject.SetParent (null);
        }
    }

    protected override void StatusUpdate ()
    {
        base.StatusUpdate ();
        if (canFall) {
            fallTimeLimit += 1;
        }
        // With the default limit 10, the counter reaches 11 on the eleventh tick after the first
        // step and falling begins.
        if (!isFalling && fallTimeLimit > DefaultFallTimeLimit && !isFalling) {
            isFalling = true;
        }
    }

    void FixedUpdate ()
    {
        FixedStatusUpdate ();
    }

    protected override void FixedStatusUpdate()
    {
        // Falling pauses whenever CheckFixedUpdate fails or the player is being changed.
        if(
            (isFalling && CheckFixedUpdate())
            && !(SingletonMonoBehaviour<GameManager>.Instance.isChangingPlayer)
        ) {
			if (!isPlayedSound) {
				SoundManager.PlaySE ("Gimmick033", 1f, 0f, false);
				isPlayedSound = true;
			}

            var position = transform.position;
            position.y += DefaultFallForce * vec;
            transform.position = position;
            if (position.y < -25f)
            {
				// The player is unparented first, only if still a child, so destroying the block
				// does not destroy the player with it.
				if(playerObject != null && playerObject.transform.parent == this.gameObject.transform) {
					playerObject.SetParent(null);
				}
                Destroy (this.gameObject);
            }
        }
    }
}
