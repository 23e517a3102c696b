using UnityEngine;

/// <summary>
/// 端末の振動。Initialize してから Vibrate し、終わったら Destruct する
/// </summary>
public static class HandheldUtil
{
    private static bool initialized;

    public static void Initialize()
    {
        initialized = SystemInfo.supportsVibration;
    }

    public static void Vibrate(long milliseconds)
    {
        if (!initialized || milliseconds <= 0)
        {
            return;
        }
        Handheld.Vibrate();
    }

    public static void Destruct()
    {
        initialized = false;
    }
}
