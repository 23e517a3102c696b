/*
 * String constant naming the single voice clip, a test entry.
 */
using UnityEngine;

public class SoundVoice {
	public const string Test = "test";
}
