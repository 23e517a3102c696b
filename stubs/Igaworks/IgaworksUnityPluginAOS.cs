// Stand-in for the IGAWorks (Adbrix) Android plugin: sessions and events are accepted and dropped.
namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static void InitPlugin() { }

        public static class Common
        {
            public static void startSession() { }

            public static void endSession() { }
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string name) { }
        }
    }
}
