/*
 * Forwards a static call to a native function bound through DllImport("__Internal"), resolved in
 * the player binary.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class CallVibration
{
    [DllImport("__Internal")]
    private static extern void vibe_();

    public static void vibe()
    {
        vibe_();
    }
}
