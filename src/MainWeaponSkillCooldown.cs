using UnityEngine;

// Cooldown of the main weapon's special skill. After Setup or Reload it cools down for the skill's
// value in seconds; then IsGoodToStartEffect answers true once, the weapon moves it to CHARGE, and
// the next shot is the special one.
public class MainWeaponSkillCooldown
{
    public bool IsHasActiveSkill;
    public int level;
    public SkillState m_SkillState = SkillState.COOLDOWN;

    private float m_CooldownTime;
    private float m_CurrentTime;

    public void Setup(float cooldownTime, int skillLevel)
    {
        IsHasActiveSkill = true;
        m_CooldownTime = cooldownTime;
        level = skillLevel;
        Reload();
    }

    public void Reload()
    {
        m_CurrentTime = m_CooldownTime;
        m_SkillState = SkillState.COOLDOWN;
    }

    public void UpdateCooldown()
    {
        if (m_SkillState == SkillState.COOLDOWN && m_CurrentTime > 0)
        {
            m_CurrentTime -= Time.deltaTime;
        }
    }

    public bool IsGoodToStartEffect()
    {
        return IsHasActiveSkill && m_SkillState == SkillState.COOLDOWN && m_CurrentTime <= 0;
    }

    public bool IsGoodToDoSkill()
    {
        return IsHasActiveSkill && m_SkillState == SkillState.CHARGE;
    }
}

public enum SkillState
{
    COOLDOWN,
    CHARGE
}
