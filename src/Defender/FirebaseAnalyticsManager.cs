/*
 * Each method hands its arguments unchanged to the static FirebaseAnalytics API, and the component
 * keeps no state of its own, so calls may come in any order.
 */
using Firebase.Analytics;

namespace Defender
{
    // The analytics half of FirebaseManager: events, user properties and purchases.
    public class FirebaseAnalyticsManager : UnityEngine.MonoBehaviour
    {
        public void LogEvent(string eventName, string parameterName, double parameterValue)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
        }

        public void LogEvent(string eventName, Parameter[] parameters)
        {
            FirebaseAnalytics.LogEvent(eventName, parameters);
        }

        public void SetUserProperty(string propertyName, string property)
        {
            FirebaseAnalytics.SetUserProperty(propertyName, property);
        }

        /// <summary>
        /// The purchase is logged as the standard e-commerce purchase event, with amount as its
        /// value parameter and currencyCode as its currency parameter.
        /// </summary>
        public void LogPurchase(double amount, string currencyCode)
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase,
                new Parameter(FirebaseAnalytics.ParameterValue, amount),
                new Parameter(FirebaseAnalytics.ParameterCurrency, currencyCode));
        }
    }
}
