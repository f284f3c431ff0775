/*
 * Sets up a small AI saw fighter whose weapon parts get randomized starting reload times. Its
 * center and saw sprites are chosen by character id on top of the base image. Update ticks the
 * state machine and mirrors part 0's damage into CurrentDamage every frame.
 */
using UnityEngine;

public class EnemyFighter2 : Enemy
{
    public SpriteRenderer m_CenterSprite;
    public SpriteRenderer m_SawSprite;
    void Awake()
    {
        Init();
        IsAI = true;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    /// <summary>
    /// partInfos[i] configures m_MainParts[i], skipping null parts. Each reload starts at a random
    /// fraction of its full value, so the array of parts must cover every info.
    /// </summary>
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        for (int i = 0; i < partInfos.Length; i++)
        {
            PartInfo partInfo = partInfos[i];
            MainPart partController = m_MainParts[i];

            if (partController != null)
            {
                partController.init(partInfo.id, level, 1, partInfo.value1, partInfo.value2, this);

                float reload = partInfo.GetAttackSpeedByLevel(level, m_IngameType, 0.2f);
                partController.initReloadTime(reload);
                partController.SetCurrentReloadTime(reload * Random.Range(0.0f, 1.0f));
            }
        }
    }

    public override void UpdateImage()
    {
        base.UpdateImage();
        string centerSpriteName = "enemy_small_6_2";

        string sawSpriteName = "enemy_small_6_1";

        // Ids 104 and 105 share the center sprite and differ only in the saw sprite. Any other id
        // keeps the defaults set above.
        if (m_CharacterInfo.id == 104)
        {
            centerSpriteName = "enemy_small_6_2";
            sawSpriteName = "enemy_small_6_1";
        }
        if (m_CharacterInfo.id == 105)
        {
            centerSpriteName = "enemy_small_6_2";
            sawSpriteName = "enemy_small_7_1";
        }

        m_CenterSprite.sprite = SpriteManager.Instance.GetSpriteByName(centerSpriteName);
        m_SawSprite.sprite = SpriteManager.Instance.GetSpriteByName(sawSpriteName);
    }

    void Update()
    {
        m_StateMachine.Update();
        CurrentDamage = m_MainParts[0].GetDamage();
    }

    /// <summary>
    /// Empty override, so calling Fire on this enemy does nothing.
    /// </summary>
    public override void Fire()
    {

    }

    public override void OnHit(int damage, Vector3 hitPos)
    {
        base.OnHit(damage, hitPos);
        m_Image.Flash();
    }
}
