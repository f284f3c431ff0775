// One row of a PvP ranking board as it is stored in the database. Every value is kept as text,
// so readers parse PvPPoint and RankNo themselves.
public class PvPRankUserJson
{
    public string Id;
    public string RankIcon;
    public string RankNo;
    public string PlayerName;
    public string WinRate;
    public string PvPPoint;

    public PvPRankUserJson()
    {
    }

    public PvPRankUserJson(string id, string rankIcon, string rankNo, string playerName, string winRate, string pvpPoint)
    {
        Id = id;
        RankIcon = rankIcon;
        RankNo = rankNo;
        PlayerName = playerName;
        WinRate = winRate;
        PvPPoint = pvpPoint;
    }
}
