/*
 * Sends one purchase's price and currency code to AppsFlyer as an "af_purchase" rich event.
 */
using System.Collections.Generic;
using UnityEngine;

// Reports purchases to the install-attribution service.
public class AppsFlyerManager : MonoBehaviour
{
    public void TrackEvent(float price, string currencyCode)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        // Invariant culture keeps a dot as the decimal mark on any device locale, so 0.99 is never
        // sent as "0,99".
        values.Add("af_revenue", price.ToString(System.Globalization.CultureInfo.InvariantCulture));
        values.Add("af_currency", currencyCode);
        AppsFlyer.trackRichEvent("af_purchase", values);
    }
}
