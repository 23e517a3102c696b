// Stand-in for the Everyplay screen-recording plugin: no recording is supported on this device, so nothing records.
using System.Collections.Generic;

public static class Everyplay
{
    public static bool IsRecordingSupported() { return false; }

    public static bool IsRecording() { return false; }

    public static void StartRecording() { }

    public static void StopRecording() { }

    public static void PauseRecording() { }

    public static void ResumeRecording() { }

    public static void PlayLastRecording() { }

    public static void SetMetadata(Dictionary<string, object> data) { }

    public static void ShowSharingModal() { }

    public static void Show() { }

    // 0 is a phone, 1 a tablet.
    public static int GetUserInterfaceIdiom() { return 0; }
}
