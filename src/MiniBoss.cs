using UnityEngine;

// Base of the mini bosses. Like a boss it is AI-driven, aims at the player and counts as a BOSS
// enemy, so move-out orders (which it sends to every enemy when it appears) leave it in place.
public class MiniBoss : Enemy
{
    public override void Init()
    {
        base.Init();
        IsAI = true;
        m_EnemyType = EnemyType.BOSS;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }
}
