/*
 * A sub-ship weapon whose shoot pattern calls back on bullet impact to play shooting sound 1. Init
 * turns on the pattern's special shoot when skill 14 is present. The bullet count adds that
 * skill's level to a base that depends on the booster level. Start tilts the owning ship according
 * to its side and records angle bounds and a rotation direction.
 */
using UnityEngine;
public class WeaponSubShip4 : MainPart
{
    private SPSubShipShoot4 m_SPSubShip4;

    private float angleDelta;
    private float angleMin, angleMax;
    private bool rotateLeft;

    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        m_SPSubShip4 = (SPSubShipShoot4)m_ShootPattern;
        m_SPSubShip4.SetBulletImpactCallback(OnBulletImpactCallback);


        Skill skill = ProfileManager.Instance.GetMyProfile().GetSkillByID(14);
        if (skill != null)
        {
            m_SPSubShip4.SetSpecialShoot(true);
            angleDelta = 2;
            float d = skill.GetValue();
        }
        else
        {
            angleDelta = 1.5f;
        }
    }

    void Start()
    {
        angleDelta = 1.5f;
        // A DOWN-side ship starts tilted to 10 degrees with bounds 10–90. An UP-side ship starts
        // at 350 with bounds 270–350.
        if (m_Owner.Side == Character.SideSpaceShip.DOWN)
        {
            m_Owner.transform.localEulerAngles = new Vector3(0, 0, 10);
            rotateLeft = true;
            angleMin = 10;
            angleMax = 90;
        }
        else if (m_Owner.Side == Character.SideSpaceShip.UP)
        {
            m_Owner.transform.localEulerAngles = new Vector3(0, 0, 350);
            rotateLeft = false;
            angleMin = 270;
            angleMax = 350;
        }
    }

    void Update()
    {
        if (m_Owner == null)
            return;
    }

    void OnBulletImpactCallback()
    {
        SoundManager.Instance.PlayShootingSound(1);
    }

    public override void ConfigBulletInfo()
    {
        base.ConfigBulletInfo();
    }

    public override float GetAttackSpeed()
    {
        return base.GetAttackSpeed();
    }

    public override int GetBulletAmount()
    {
        Skill skill = ProfileManager.Instance.GetMyProfile().GetSkillByID(14);
        int skillLevel = 0;
        if (skill != null)
        {
            skillLevel = skill.level;
        }
        int _boosterLevel = m_Owner.GetCurrentBooster();
        // Booster levels of zero or below count as 1. For example, booster 5 with skill 14 at
        // level 2 gives 2 + 5/2 + 2 = 2 + 2 + 2 = 6 bullets, using integer division.
        if (_boosterLevel <= 0)
            _boosterLevel = 1;
        int bulletCount = 2 + (_boosterLevel / 2);
        bulletCount += skillLevel;
        return bulletCount;
    }
}
