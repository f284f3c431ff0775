// One row of the star/endless ranking boards as it is stored in the database; the field names are
// the stored keys.
public class GameRankUserJson
{
    public string Id;
    public int RankNo;
    public string PlayerName;
    public int StarCollected;
    public int BestEndlessArchived;
    public string countryCode;

    public GameRankUserJson()
    {
    }

    public GameRankUserJson(string id, int rankNo, string playerName, int starCollected, int bestEndlessArchived, string countryCode)
    {
        Id = id;
        RankNo = rankNo;
        PlayerName = playerName;
        StarCollected = starCollected;
        BestEndlessArchived = bestEndlessArchived;
        this.countryCode = countryCode;
    }
}
