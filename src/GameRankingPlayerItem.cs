/*
 * Fills one leaderboard row from strings supplied by the caller. The rank string picks the ordinal
 * suffix, the row background and the icon frame. The scale is reset to 1 whenever the row is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameRankingPlayerItem : MonoBehaviour
{
    public Image Icon;
    public Image IconRankBackground;
    public Text RankNo;
    public Text PlayerName;
    public Text StarCollected;
    public Text BestEndlessArchived;
    public Image FBAvatar;
    public Sprite[] backgrounds;
    public Sprite[] iconRankBackgrounds;
    public Image Background;

    /// <summary>
    /// Resets the scale to 1 each time the row is enabled, so rows reused in a layout start at full
    /// size.
    /// </summary>
    void OnEnable()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }

    public void SetPlayerRankingInfo(Sprite icon, string rankNo, string playerName, string starCollected, string bestEndlessArchived)
    {
        PlayerName.text = playerName;
        // The StarCollected label receives the endless value with an "Endless " prefix, and the
        // BestEndlessArchived label receives starCollected.
        StarCollected.text = "Endless " + bestEndlessArchived;
        BestEndlessArchived.text = starCollected;
        // A null icon leaves the sprite already on the row unchanged.
        if (icon != null)
        {
            Icon.sprite = icon;
        }

        // Ranks are compared as strings, so only exactly "1", "2" and "3" get special styling. For
        // example, "11" becomes "11TH", "21" becomes "21TH" and "01" becomes "01TH".
        if (rankNo == "1")
        {
            RankNo.text = rankNo + "ST";
            Background.sprite = backgrounds[0];
            IconRankBackground.sprite = iconRankBackgrounds[0];
        }
        else if (rankNo == "2")
        {
            RankNo.text = rankNo + "ND";
            Background.sprite = backgrounds[1];
            IconRankBackground.sprite = iconRankBackgrounds[1];
        }
        else if (rankNo == "3")
        {
            RankNo.text = rankNo + "RD";
            Background.sprite = backgrounds[2];
            IconRankBackground.sprite = iconRankBackgrounds[2];
        }
        else
        {
            // Every other rank shares the third icon frame, tinted grey, and the fourth row
            // background, so backgrounds needs at least four sprites and iconRankBackgrounds at
            // least three.
            RankNo.text = rankNo + "TH";
            Background.sprite = backgrounds[3];
            IconRankBackground.sprite = iconRankBackgrounds[2];
            IconRankBackground.color = Color.grey;
        }
    }
}
