using UnityEngine;
using UnityEngine.Events;

#if ADMOB
using GoogleMobileAds.Api;
#endif
public class AdmobMediationController : AdsMediationController
{
    public AdmobMediationController()
    {
    }
}
