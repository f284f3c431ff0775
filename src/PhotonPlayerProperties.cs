/// <summary>
/// Holds the string keys for player property entries: score, distance, life and match prediction.
/// </summary>
public class PhotonPlayerProperties
{
    public const string PlayerScoreProp = "score";
    public const string PlayerDistanceProp = "distance";
    public const string PlayerLifeProp = "life";
    public const string MatchPrediction = "matchprediction";
}
