/*
 * A reward pickup that falls steadily while it is not being absorbed, and removes itself from the
 * manager's active boosters when destroyed.
 */
using UnityEngine;

public class BossModeReward : IngameItem
{
    public int m_PowerID = 1;
    private void Awake()
    {
        Init();
    }
    public override void Init()
    {
        base.Init();
        m_ItemType = ItemType.REWARD_BOSS_MODE_2;
    }
    public override void OnRunning()
    {
        base.OnRunning();
        if (IsAbsorbing == false)
        {
            // Aims one unit below itself each tick at speed 1, which gives a constant downward
            // drift.
            transform.position += moveToTarget(transform.position + new Vector3(0, -1, 0), 1);
        }
    }
    public override void Destroy()
    {
        ItemManager.Instance.RemoveActiveBooster(this);
        base.Destroy();
    }


}
