/*
 * Tracks whether the player's front touches a Ground-layer wall and keeps the wall-slide and
 * wall-jump flags. Those flags are cleared when the player is grounded, when the player is
 * airborne away from the wall, or when the front check is turned off. StatusUpdate reads
 * PlayerGround.IsGround, so it sees whatever the ground part computed in its last update, and the
 * order of the two updates decides whether that value is from this frame.
 */
using UnityEngine;

/// <summary>
/// 前側
/// </summary>
public class PlayerFront : PlayerPartsBase
{
    // 前側の壁チェック
    public Transform wallCheckFront;

    // 前側が壁に接しているかフラグ
    private bool isFrontWall;

    // 前側が壁に接している状態で、かつ、壁に向かって左、右を押しているかフラグ
    private bool isWallSliding;

    // ウォールジャンプ可能かフラグ。
    // 前側が壁に接していない状態で、次接した時、挟んだ時、空中に浮いたとき、ウォールジャンプ可にする
    private bool canWallJumping;

    // 挟んだ時、ウォールジャンプの入力キャンセルのタイミングまで入力を飛ばすフラグ
    private bool waitInputCancel = false;

    // ウォールジャンプの入力をチェックするかフラグ
    private bool isCheckWallJumpInput = false;

    // ウォールジャンプのジャンプの入力後、入力キャンセルを判定するまでのインターバル
    private bool waitWallJumping = false;

    /// <summary>
    /// Property : 前壁に接地しているかフラグ
    /// </summary>
    public bool IsFrontWall {
        get {
            // Holds the result of the last StatusUpdate call and is false before the first one.
            return isFrontWall;
        }
    }

    /// <summary>
    /// Property : 壁に張り付いているかフラグ
    /// </summary>
    public bool IsWallSliding {
        get {
            return isWallSliding;
        }
    }

    /// <summary>
    /// Property : ウォールジャンプできるかフラグ
    /// </summary>
    public bool CanWallJumping {
        get {
            return canWallJumping;
        }
    }

    /// <summary>
    /// 前壁
    /// </summary>
    [HideInInspector]
    public void StatusUpdate(HorizontalState direction)
    {
        // Only the Ground layer counts as a wall here; Scaffold and Ground-Slope colliders between
        // the body and the check point are not hit.
        isFrontWall = Physics2D.Linecast (transform.position, wallCheckFront.position, 1 << LayerMask.NameToLayer ("Ground"));

        // Standing on ground resets every wall-jump flag, so wall-jump state starts clean each
        // time the player leaves the ground.
        if (playerControl.playerGround.IsGround)
        {
            canWallJumping = false;
            waitWallJumping = false;
            isWallSliding = false;
            waitInputCancel = false;
            isCheckWallJumpInput = false;
        }
        // 壁に接している場合
        else if (isFrontWall)
        {
        }
        else
        {
            canWallJumping = false;
            isWallSliding = false;
        }
    }

    [HideInInspector]
    public void OnFrontWall(bool value)
    {
        wallCheckFront.gameObject.SetActive (value);

        // Turning the check off also ends any wall slide and wall jump, so neither carries over
        // while the check object is inactive.
        if (!value)
        {
            isWallSliding = false;
            canWallJumping = false;
        }
    }
}
