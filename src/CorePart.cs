/*
 * Gives its owner a skill-driven buff and one active power picked by part id: a heal, a radial
 * clear-bullet burst, or a timed shield. Update runs three countdowns on each unpaused frame.
 * These are the passive trigger throttle, the shield's remaining block time (which drives the
 * panel's shield percentage and hides the shield at zero), and the active cooldown (reported to
 * the panel as a fraction of GetValue3). Every shield activation writes the same
 * m_CurrentBlockTime, so no new shield can start while one is still running.
 */
using UnityEngine;

public class CorePart : CharacterPart
{
	public Animator m_ShieldAnimator;

	public GameObject m_SuperShield;

	public ShieldAura m_ShieldAura;

	public Transform m_AoeClearBullet;

	public ParticleSystem m_HealingEffect;

	private bool IsAddedBuff;

	/// <summary>
	/// Seconds of shield left; IsBlocking is true while this is positive.
	/// </summary>
	private float m_CurrentBlockTime;

	/// <summary>
	/// Full duration of the current shield, kept as the denominator for the panel percentage.
	/// </summary>
	private float m_MaxBlockTime;

	private BuffInfo m_BuffInfo = new BuffInfo();

	/// <summary>
	/// Id of the buff last registered on the owner, or -1 when none has been added yet.
	/// </summary>
	private int m_AddedBuffID = -1;

	/// <summary>
	/// Replaced by 0.1 in init, so the active power becomes usable a tenth of a second after setup.
	/// </summary>
	private float m_CooldownTime = 60f;

	/// <summary>
	/// Minimum gap between passive activations; each accepted passive call resets it to one second.
	/// </summary>
	private float m_PassiveCooldownTime = 1f;

	public void Update()
	{
		if (GameManager.Instance.IsPauseGame())
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		if (m_PassiveCooldownTime > 0f)
		{
			m_PassiveCooldownTime -= deltaTime;
		}
		if (m_CurrentBlockTime > 0f)
		{
			m_CurrentBlockTime -= deltaTime;
			PanelIngame panelIngame = GUIManager.Instance.GetPanelIngame();
			// Example: a 5-second shield with 2.5 seconds left gives 50; the int cast truncates,
			// so 2.49 seconds shows 49.
			float shieldPercent = m_CurrentBlockTime * 100f / m_MaxBlockTime;
			panelIngame.SetShieldTimePer((int)shieldPercent);
			// On expiry both shield visuals are hidden, so this also ends a blue shield started by
			// ActiveBlueShield.
			if (m_CurrentBlockTime <= 0f)
			{
				panelIngame.ActiveShieldTime(isActive: false);
				TriggerShieldAnim("Disappear");
				m_ShieldAnimator.gameObject.SetActive(value: false);
				m_SuperShield.SetActive(value: false);
			}
		}
		if (m_CooldownTime > 0f)
		{
			m_CooldownTime -= deltaTime;
			// Clamping to zero keeps the reported fraction from going negative and stops this
			// branch on the next frame.
			if (m_CooldownTime < 0f)
			{
				m_CooldownTime = 0f;
			}
			// Example: GetValue3 of 40 with 10 seconds left reports 0.25 to the panel.
			float percent = m_CooldownTime / GetValue3();
			GUIManager.Instance.GetPanelIngame().SetSkillCooldownTime(percent);
		}
	}

	public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = false)
	{
		m_PartType = PartType.COREPOWER;
		base.init(id, level, rank, value1, value2, owner, isFixedPosition);
		m_BuffInfo.Init(BuffTypeID.NONE, 0f, isMainEffect: true);
		UpdateImage();
		int usingPartID = ProfileManager.Instance.GetMyProfile().GetUsingPartID(PartType.MAIN);
		base.transform.localPosition = Vector3.zero;
		m_CooldownTime = 0.1f;
	}

	public override void ChangePart(int id, int level, int rank, float value1, float value2)
	{
		base.ChangePart(id, level, rank, value1, value2);
		UpdateImage();
		OnExecutePowerCore();
	}

	private void UpdateImage()
	{
		// Example: part id 3 loads the sprite named "shield_3_1"; the suffix is always 1.
		string name = "shield_" + m_ID + "_" + 1;
		Sprite spriteByName = SpriteManager.Instance.GetSpriteByName(name);
		m_PartSprite.SetSprite(spriteByName);
	}

	public virtual Vector3 GetPosition()
	{
		return Vector3.zero;
	}

	public float GetMainBuff()
	{
		return m_PartInfo.value3 + m_PartInfo.increaseValue3 * m_Level;
	}

	public void SetShieldAuraColor(Color color)
	{
		m_ShieldAura.UpdateColor(color);
	}

	public void TriggerShieldAnim(string triggerName)
	{
		if (!(m_ShieldAnimator == null))
		{
			m_ShieldAnimator.SetTrigger(triggerName);
		}
	}

	/// <summary>
	/// Maps skill ids 16, 17 and 18 to regen, slash chance and block chance, using the profile's
	/// value for that skill; any other id leaves m_BuffInfo as it was.
	/// </summary>
	private void OnInitBuff()
	{
		int skillID = m_PartInfo.GetSkillID();
		float skillValueByID = ProfileManager.Instance.GetMyProfile().GetSkillValueByID(skillID);
		switch (skillID)
		{
		case 16:
			m_BuffInfo.Init(BuffTypeID.REGEN, skillValueByID, isMainEffect: true);
			break;
		case 17:
			m_BuffInfo.Init(BuffTypeID.SLASH_CHANCE, skillValueByID, isMainEffect: true);
			break;
		case 18:
			m_BuffInfo.Init(BuffTypeID.BLOCK_CHANCE, skillValueByID, isMainEffect: true);
			break;
		}
	}

	/// <summary>
	/// Removes the previously added buff before adding the rebuilt one, so repeated calls keep one
	/// core buff on the owner instead of stacking them.
	/// </summary>
	public void OnExecutePowerCore()
	{
		if (m_AddedBuffID != -1)
		{
			m_Owner.RemoveBuff(m_AddedBuffID);
		}
		OnInitBuff();
		m_AddedBuffID = m_Owner.AddBuff(m_BuffInfo);
		m_Owner.ReExecuteAllBuff();
		OnInitBuff();
	}

	/// <summary>
	/// Only part id 1 reports regeneration, read from the profile's value2 for that core part;
	/// every other id gives 0.
	/// </summary>
	public float GetRegeneration()
	{
		if (m_ID == 1)
		{
			return ProfileManager.Instance.GetMyProfile().GetPartValue2(m_ID, PartType.COREPOWER);
		}
		return 0f;
	}

	/// <summary>
	/// With isCooldown the call is refused while cooling and otherwise restarts the cooldown at
	/// GetValue3; without it, the power fires and the cooldown is left untouched. The power is
	/// chosen by m_PartInfo.id.
	/// </summary>
	public void ActiveCorePower(bool isCooldown)
	{
		if (isCooldown)
		{
			if (m_CooldownTime > 0f)
			{
				return;
			}
			m_CooldownTime = GetValue3();
		}
		switch (m_PartInfo.id)
		{
		case 1:
			ActiveHP();
			break;
		case 2:
			ActiveClearBullet();
			break;
		case 3:
			ActiveShield();
			break;
		}
	}

	/// <summary>
	/// Lasts GetValue2 seconds; does nothing while any shield is still active.
	/// </summary>
	public void ActiveShield()
	{
		if (!(m_CurrentBlockTime > 0f))
		{
			m_ShieldAnimator.gameObject.SetActive(value: true);
			TriggerShieldAnim("Active");
			m_CurrentBlockTime = GetValue2();
			m_MaxBlockTime = m_CurrentBlockTime;
			PanelIngame panelIngame = GUIManager.Instance.GetPanelIngame();
			panelIngame.ActiveShieldTime(isActive: true);
		}
	}

	/// <summary>
	/// The passive throttle is checked only after the shield check, so a call refused because a
	/// shield is up does not use up the one-second passive window.
	/// </summary>
	public void ActiveShield(float time, bool isPassive = false)
	{
		if (!(m_CurrentBlockTime > 0f))
		{
			if (isPassive)
			{
				if (m_PassiveCooldownTime > 0f)
				{
					return;
				}
				m_PassiveCooldownTime = 1f;
			}
			m_ShieldAnimator.gameObject.SetActive(value: true);
			TriggerShieldAnim("Active");
			m_CurrentBlockTime = time;
			m_MaxBlockTime = m_CurrentBlockTime;
			PanelIngame panelIngame = GUIManager.Instance.GetPanelIngame();
			panelIngame.ActiveShieldTime(isActive: true);
		}
	}

	/// <summary>
	/// Shows the super shield instead of the animated shield, but shares the same block timer and
	/// panel display.
	/// </summary>
	public void ActiveBlueShield(float time)
	{
		if (!(m_CurrentBlockTime > 0f))
		{
			m_ShieldAnimator.gameObject.SetActive(value: false);
			m_SuperShield.SetActive(value: true);
			m_CurrentBlockTime = time;
			m_MaxBlockTime = m_CurrentBlockTime;
			PanelIngame panelIngame = GUIManager.Instance.GetPanelIngame();
			panelIngame.ActiveShieldTime(isActive: true);
		}
	}

	public void ActiveHP()
	{
		// Heals by GetValue2 truncated to an int through the owner's AddPerHp, then syncs the
		// panel HP bar.
		m_Owner.AddPerHp((int)GetValue2());
		GUIManager.Instance.GetPanelIngame().SetCurrentHpBar(m_Owner.GetCurrentHpPercentage());
		m_HealingEffect.Play(withChildren: false);
	}

	public void ActiveClearBullet(bool isPassive = false)
	{
		if (isPassive)
		{
			if (m_PassiveCooldownTime > 0f)
			{
				return;
			}
			m_PassiveCooldownTime = 1f;
		}
		// Twelve bullets in four groups of three. The group centres are 90 degrees apart, and the
		// bullets inside a group sit 30 degrees apart around the centre.
		int bulletCount = 12;
		int bulletsPerGroup = bulletCount / 4;
		float groupAngleStep = 90f;
		float bulletAngleGap = 30f;
		float speed = 30f;
		float accelAmount = 0f;
		float accelSpeed = 0f;
		float maxSpeed = 20f;
		float startAngle = 0f;
		for (int i = 0; i < 4; i++)
		{
			float groupAngle = startAngle + groupAngleStep * i;
			// Centres each group: with three bullets, firstAngle is groupAngle minus 30. Group 0
			// therefore fires at -30, 0 and 30 degrees, and group 1 at 60, 90 and 120.
			float firstAngle = groupAngle - (bulletsPerGroup - 1) * bulletAngleGap / 2f;
			for (int j = 0; j < bulletsPerGroup; j++)
			{
				float angle = firstAngle + bulletAngleGap * j;
				GameObject bulletObject = SpriteManager.Instance.SpawnPool("Bullet_4");
				if (bulletObject == null)
				{
					// An empty pool only ends the current group; the outer loop still tries the
					// remaining groups.
					break;
				}
				bulletObject.transform.position = m_Owner.transform.position;
				Bullet bullet = bulletObject.GetComponent<Bullet>();
				bullet.RegisterInScene();
				bullet.InitBullet(100, accelAmount, speed, accelSpeed, maxSpeed, BulletType.STRAIGHT, IngameType.ENEMY, string.Empty, 0, 0);
				bullet.IsClearBullet = true;
				Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
				// The target is one unit from the owner along the rotated direction; only its
				// direction from the spawn point matters for a straight bullet.
				Vector3 target = m_Owner.transform.position + direction;
				bullet.FireTowardTarget(target);
			}
		}
	}

	public float GetValue2()
	{
		return m_PartInfo.value2 + m_PartInfo.increaseValue2 * m_Level;
	}

	public float GetValue3()
	{
		return m_PartInfo.value3 + m_PartInfo.increaseValue3 * m_Level;
	}

	public bool IsBlocking()
	{
		if (m_CurrentBlockTime > 0f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets the AoE scale, then eases the collider radius from `from` to `target` over half a
	/// second with SmoothStep and deactivates the AoE. SmoothStep clamps its input, so an
	/// overshooting final t still leaves the radius at `target`.
	/// </summary>
	private System.Collections.IEnumerator OnClearingBullet(float from, float target)
	{
		m_AoeClearBullet.localScale = new Vector3(1f, 1f, 1f);
		float t = 0f;
		float clearTime = 0.5f;
		CircleCollider2D cc = m_AoeClearBullet.GetComponent<CircleCollider2D>();
		while (t < 0.5f)
		{
			t += Time.deltaTime;
			float value = Mathf.SmoothStep(0f, 1f, t / clearTime);
			float radius2 = from + (target - from) * value;
			cc.radius = radius2;
			yield return Yielders.EndOfFrame;
		}
		m_AoeClearBullet.gameObject.SetActive(value: false);
	}
}
