// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): answers the defaults the game sets; a fetch brings nothing new.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue
        {
            get { return text ?? string.Empty; }
        }

        public double DoubleValue
        {
            get
            {
                double value;
                return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public long LongValue
        {
            get { return (long)DoubleValue; }
        }

        public bool BooleanValue
        {
            get
            {
                string s = StringValue.Trim().ToLowerInvariant();
                return s == "true" || s == "1" || s == "yes" || s == "y" || s == "on";
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (defaults)
            {
                defaults.Clear();
                foreach (KeyValuePair<string, object> pair in values)
                {
                    defaults[pair.Key] = pair.Value is bool ? ((bool)pair.Value ? "true" : "false") : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                }
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (defaults)
            {
                string text;
                defaults.TryGetValue(key, out text);
                return new ConfigValue(text);
            }
        }

        /// <summary>
        /// Both fetches complete at once without contacting the service, so every value stays at
        /// the defaults set above and ActivateFetched has nothing to activate.
        /// </summary>
        public static Task FetchAsync()
        {
            return Task.CompletedTask;
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            return false;
        }
    }
}
