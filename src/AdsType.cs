// What an ad break shows: one slot of the ads pattern string ('n', 'i', 'v', 'o').
public enum AdsType
{
    NOTHING,
    INTERSTITIAL,
    REWARD_VIDEO,
    OFFER
}
