// A pickup that is neither a part nor a booster; its amount of gold goes to the player.
public class MiscItem : IngameItem
{
    public MiscType m_MiscType;

    private void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();
        m_ItemType = ItemType.MISC;
    }
}

public enum MiscType
{
    GOLD
}
