using UnityEngine;
using UnityEngine.UI;

// One row of the PvP ranking board: rank icon, place, name, win rate and PvP points.
public class RankingPlayerItem : MonoBehaviour
{
    public Image RankIcon;
    public Text RankNo;
    public Text PlayerName;
    public Text WinRate;
    public Text PvPPoint;

    void OnEnable()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }

    public void SetPlayerRankingInfo(Sprite rankIcon, string rankNo, string playerName, string winRate, string pvpPoint)
    {
        if (rankIcon != null)
        {
            RankIcon.sprite = rankIcon;
        }
        RankNo.text = rankNo;
        PlayerName.text = playerName;
        WinRate.text = winRate;
        PvPPoint.text = pvpPoint;
    }
}
