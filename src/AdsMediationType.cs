// The ad network that serves interstitials or reward videos.
public enum AdsMediationType
{
    ADMOB,
    IRONSOURCE
}
