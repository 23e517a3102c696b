// Stand-in for Everyplay screen recording: nothing is ever recorded, the device is a phone.
using System.Collections.Generic;

public static class Everyplay
{
    public static bool IsRecording() { return false; }

    public static void StopRecording() { }

    public static void SetMetadata(Dictionary<string, object> data) { }

    public static void ShowSharingModal() { }

    // 0 is a phone, 1 a tablet.
    public static int GetUserInterfaceIdiom() { return 0; }
}
