/*
 * Logs a Firebase Analytics event by name, with no parameters.
 */
using Firebase.Analytics;

public static class FirebaseUtils
{
    public static void LogEvent(string name)
    {
        FirebaseAnalytics.LogEvent(name);
    }
}
