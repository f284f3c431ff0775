// Stand-in for Firebase Analytics (Firebase.Analytics): every event and user property becomes one log line.
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString()
        {
            return name + "=" + System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string ParameterCurrency = "currency";
        public const string ParameterValue = "value";

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Unlike the real SDK, which queues each event for upload to the Analytics service,
            // nothing here leaves the process.
            Debug.Log("[Analytics] " + name + " (" + string.Join(", ", (object[])parameters) + ")");
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[Analytics] user property " + name + " = " + property);
        }
    }
}
