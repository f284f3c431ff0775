/*
 * Holds the ad timing, skip count and mediation split for one ad kind, and can choose that kind's
 * mediation network by chance.
 */
using UnityEngine;

[System.Serializable]
public class AdsConfig
{
    public double maxAdsTime = 120;
    public double minAdsTime = 30;
    public int remainingSkipAds = 1;
    public int ironsourcePercent = 50;
    
    // Current Config
    public AdsMediationType adsMediationType = AdsMediationType.IRONSOURCE;

    public void DiceMediationType()
    {
        ChanceTable<AdsMediationType> chances = new ChanceTable<AdsMediationType>();
        int admobPercent = Mathf.Clamp(100 - ironsourcePercent, 0, 100);
        int fbPercent = Mathf.Clamp(ironsourcePercent, 0, 100);

        // With ironsourcePercent 70, ADMOB is added with 30 and IRONSOURCE with 70; above 100, the
        // ADMOB share clamps to 0 while IRONSOURCE still gets the raw value.
        chances.addItem(AdsMediationType.ADMOB, admobPercent);
        chances.addItem(AdsMediationType.IRONSOURCE, ironsourcePercent);

        adsMediationType = chances.GetRandomItem();

        Debug.Log("Select Ads " + adsMediationType);
    }
}
