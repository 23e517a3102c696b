// Stand-in for the native device helpers (clipboard, vibration): the clipboard keeps its text, vibration does nothing.
public static class ClipboardHelper
{
    public static string clipBoard { get; set; } = string.Empty;
}

public static class HandheldUtil
{
    public static void Initialize() { }

    public static void Vibrate(long milliseconds) { }

    public static void Destruct() { }
}
