// How much one ship, sub ship or core power has been played with (saved in the profile).
[System.Serializable]
public class MachineEngagement
{
    public int id;
    public PartType partType;
    public int points;

    public void AddEngagementPoint(int amount)
    {
        points += amount;
    }
}
