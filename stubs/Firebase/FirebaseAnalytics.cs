// Stand-in for Firebase Analytics: events and user properties are accepted and dropped.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        public static void LogEvent(string name) { }

        public static void SetUserProperty(string name, string property) { }
    }
}
