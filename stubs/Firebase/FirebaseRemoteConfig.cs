// Stand-in for Firebase Remote Config: nothing is fetched from afar, every key answers its default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text) { this.text = text; }

        public string StringValue { get { return text ?? string.Empty; } }

        public long LongValue
        {
            get
            {
                long l;
                if (long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                return (long)DoubleValue;
            }
        }

        public double DoubleValue
        {
            get
            {
                double d;
                return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0d;
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults.Clear();
            foreach (var pair in values)
                defaults[pair.Key] = pair.Value == null ? null : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
        }

        public static ConfigValue GetValue(string key)
        {
            string text;
            defaults.TryGetValue(key, out text);
            return new ConfigValue(text);
        }

        public static Task FetchAsync() { return Task.CompletedTask; }

        public static bool ActivateFetched() { return true; }
    }
}
