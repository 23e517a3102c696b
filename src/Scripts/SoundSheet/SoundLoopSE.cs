/*
 * String constants naming the two looping sound effect clips.
 */
using UnityEngine;

public class SoundLoopSE {
	public const string Dashing = "se_hasiri";
    public const string Aggregate = "se_syukei";
    
}
