using UnityEngine;
/// <summary>
/// A sub-ship weapon whose shoot pattern calls back on each bullet impact to play shooting sound 1.
/// When the profile has skill 5, init turns on the pattern's special shoot and uses the skill's
/// value, truncated to an int, as its damage percentage. The bullet count grows with the owner's
/// booster level.
/// </summary>
public class WeaponSubShip2 : MainPart
{
    SPSubShipShoot2 m_SPSubShip2;
    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {

        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        // Base init must have assigned a shoot pattern of type SPSubShipShoot2, or this cast
        // throws.
        m_SPSubShip2 = (SPSubShipShoot2)m_ShootPattern;
        m_SPSubShip2.SetBulletImpactCallback(OnBulletImpactCallback);


        Skill skill = ProfileManager.Instance.GetMyProfile().GetSkillByID(5);
        if (skill != null)
        {
            m_SPSubShip2 = (SPSubShipShoot2)m_ShootPattern;
            m_SPSubShip2.SetSpecialShoot(true);
            m_SPSubShip2.m_SpecialShootDamagePercentage = (int)skill.GetValue();
        }
    }

    void OnBulletImpactCallback()
    {
        SoundManager.Instance.PlayShootingSound(1);
    }

    public override int GetBulletAmount()
    {
        int _boosterLevel = m_Owner.GetCurrentBooster();
        // Booster 1 gives one bullet, 2–3 give two, 4–5 give three, 6 gives four and 7 gives five.
        // Other values give one.
        int ammountBullet = 1;
        switch (_boosterLevel)
        {
            case 1:
                ammountBullet = 1;
                break;
            case 2:
                ammountBullet = 2;
                break;
            case 3:
                ammountBullet = 2;
                break;
            case 4:
                ammountBullet = 3;
                break;
            case 5:
                ammountBullet = 3;
                break;
            case 6:
                ammountBullet = 4;
                break;
            case 7:
                ammountBullet = 5;
                break;
        }

        return ammountBullet;
    }
}
