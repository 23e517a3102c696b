/*
 * Makes the Player-tagged object slip each time the block's action fires.
 */
using UnityEngine;

/// <summary>
/// Iceなブロック
/// </summary>
public class FrozenBlock : SpecialBlock
{
    protected override void OnAction ()
    {
		PlayerControl PC = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
		PC.Slipping ();
    }
}
