/*
 * Sets up a small AI fighter whose weapon parts start at randomized reload times and whose sprite
 * name is built from its level. Update ticks the state machine and copies part 0's damage into
 * CurrentDamage each frame.
 */
using UnityEngine;

public class EnemyFighter1 : Enemy
{
    void Awake()
    {
        Init();
        IsAI = true;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        // Each PartInfo goes to the main part at the same index, so m_MainParts must be at least
        // as long as partInfos. Null slots are skipped.
        for (int i = 0; i < partInfos.Length; i++)
        {
            PartInfo partInfo = partInfos[i];
            MainPart partController = m_MainParts[i];

            if (partController != null)
            {
                partController.init(partInfo.id, level, 1, partInfo.value1, partInfo.value2, this);

                float reload = partInfo.GetAttackSpeedByLevel(level, m_IngameType, 0.2f);
                partController.initReloadTime(reload);
                // The reload starts at a random fraction of its full value, for example 1 second
                // of a 2 second reload, which staggers first shots across fighters.
                partController.SetCurrentReloadTime(reload * Random.Range(0.0f, 1.0f));
            }
        }
    }
    void Update()
    {
        m_StateMachine.Update();
        CurrentDamage = m_MainParts[0].GetDamage();
    }

    public override void UpdateImage()
    {
        string final = string.Empty;
        if (m_IngameType == IngameType.NONE || m_IngameType == IngameType.MAIN_FIGHTER)
        {
            // The image level steps every 10 part levels: levels 0 to 9 give 1 and level 25 gives
            // 3, producing assetName_3.
            int imageLv = (m_MainParts[0].Level / 10) + 1;

            final = m_CharacterInfo.assetName + "_" + imageLv;
        }
        else
        {
            // Outside the main fighter and NONE types, the level suffix is added only when the
            // character info allows image changes.
            if (m_CharacterInfo.isChangeImage == true)
            {
                int imageLv = m_Level;
                final = m_CharacterInfo.assetName + "_" + imageLv;
            }
            else
            {
                final = m_CharacterInfo.assetName;
            }
        }
        if (m_Image != null)
        {
            m_Image.Init();
            m_Image.SetSprite(SpriteManager.Instance.GetSpriteByName(final));
        }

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

    public override void Reset()
    {
        base.Reset();
    }
}
