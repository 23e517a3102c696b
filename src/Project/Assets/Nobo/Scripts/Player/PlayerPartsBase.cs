/*
 * Gives each player part a PlayerControl reference, taken from its parent object in Awake, so
 * subclasses can use it from Start and from later callbacks.
 */
using UnityEngine;

/// <summary>
/// プレイヤー共通部分
/// </summary>
public class PlayerPartsBase : MonoBehaviour
{
    // プレイヤーコントロール
    protected PlayerControl playerControl;

    void Awake()
    {
        // The part must be a direct child of the object holding PlayerControl; otherwise
        // playerControl stays null.
        playerControl = gameObject.transform.parent.GetComponent<PlayerControl>();
    }

    /// <summary>
    /// プレイヤーをゲット
    /// </summary>
    /// <returns>プレイヤーコントロール部分</returns>
    public PlayerControl getPlayerControl()
    {
        return playerControl;
    }
}
