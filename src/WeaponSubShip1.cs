/*
 * A sub-ship weapon that fires chasing bombs which explode for area damage. At init it reads skill
 * 4's value as the area damage. The bullet sprite steps up with the weapon level, and the shot
 * count grows with the owner's booster level.
 */
using UnityEngine;
public class WeaponSubShip1 : MainPart
{
    private float m_AoeDamage;

    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        var skill = ProfileManager.Instance.GetMyProfile().GetSkillByID(4);
        if (skill != null)
            m_AoeDamage = skill.GetValue();
    }

    public override void ConfigBulletInfo()
    {
        base.ConfigBulletInfo();
        string bulletSpriteName = "Bom_";
        // Levels 1–10 give tier 1, 11–20 give tier 2, and so on, capped at 5. For example, level
        // 25 gives (24/10)+1 = 3, so the sprite is Bom_3.
        int _currentLevel = ((m_Level - 1) / 10) + 1;
        if (_currentLevel > 5)
        {
            _currentLevel = 5;
        }
        if (m_Level == 40)
        {
            _currentLevel = 4;
        }
        bulletSpriteName += _currentLevel;

        m_BulletInfo.bulletSpriteName = bulletSpriteName;
        m_BulletInfo.bulletType = BulletType.CHASER;
        m_BulletInfo.isAoeExplosion = true;
        // Keeps its earlier value, zero by default, when the profile has no skill 4.
        m_BulletInfo.aoeDamage = m_AoeDamage;
    }
    public override int GetBulletAmount()
    {
        int _boosterLevel = m_Owner.GetCurrentBooster();
        // Booster levels 1–2 give one bullet, 3–4 give two, 5–6 give three and 7 gives four. Any
        // other level, including 0, falls back to one.
        int ammountBullet = 1;
        switch (_boosterLevel)
        {
            case 1:
                ammountBullet = 1;
                break;
            case 2:
                ammountBullet = 1;
                break;
            case 3:
                ammountBullet = 2;
                break;
            case 4:
                ammountBullet = 2;
                break;
            case 5:
                ammountBullet = 3;
                break;
            case 6:
                ammountBullet = 3;
                break;
            case 7:
                ammountBullet = 4;
                break;
        }
        return ammountBullet;
    }
}
