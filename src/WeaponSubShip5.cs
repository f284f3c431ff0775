/*
 * A sub-ship weapon that registers an impact callback with its shoot pattern to play shooting
 * sound 1. Init caches skill 16 from the profile and, if it is present, enables the pattern's
 * special shoot. The cached skill also feeds the bullet count. Destroy stops the pattern firing
 * before the base teardown.
 */
using UnityEngine;

public class WeaponSubShip5 : MainPart
{
    SPSubShipShoot5 m_SPSubShip;
    Skill subShipSkill;

    private bool rotateLeft;
    private int IndexSkill = 16;
    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        m_SPSubShip = (SPSubShipShoot5)m_ShootPattern;
        m_SPSubShip.SetBulletImpactCallback(OnBulletImpactCallback);

        subShipSkill = ProfileManager.Instance.GetMyProfile().GetSkillByID(IndexSkill);
        if (subShipSkill != null)
        {
            m_SPSubShip.SetSpecialShoot(true);
            float d = subShipSkill.GetValue();
        }
    }

    void Start()
    {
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
        int skillLevel = 0;
        int _boosterLevel = 0;
        if (m_Owner != null)
        {
            _boosterLevel = m_Owner.GetCurrentBooster();
        }
        if (subShipSkill != null)
        {
            skillLevel = subShipSkill.level;
        }
        // The bullet count is skill level plus booster level, with no minimum. No skill and
        // booster 0, or no owner, gives 0 bullets; skill level 1 with booster 3 gives 4.
        int bulletCount = skillLevel + _boosterLevel;
        return bulletCount;
    }

    public override void Destroy()
    {
        m_SPSubShip.StopFire();
        base.Destroy();
    }
}
