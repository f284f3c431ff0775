// A pickup that heals the fighter by a percent of its max HP.
public class RecoveryItem : IngameItem
{
    public int RecoveryPercentage;

    private void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();
        m_ItemType = ItemType.RECOVERY;
    }
}
