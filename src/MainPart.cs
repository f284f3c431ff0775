/*
 * A weapon part on a character that aims, reloads, fires through an attached ShootPattern, and can
 * take hits and be destroyed. init resets all per-use state and clears the three events. It then
 * rewires the ShootPattern callbacks so that IsFinishedShoot is false while a shot runs and
 * shoot-done listeners are raised when it completes. Update keeps the HP bar over the part and,
 * while it is ready and alive, runs OnRunning, which turns toward the transform given to
 * FaceToTarget. IsReadyToShoot combines the reload countdown with the death, readiness and
 * hold-fire flags. Fire and Reload restart that countdown, and OnReloading decrements it.
 */
using System.Collections;
using MirzaBeig.VFX;
using UnityEngine;
using UnityEngine.Events;

public class MainPart : CharacterPart, IWeaponInterface
{
	public delegate void onDestroyEventHandler();

	public delegate void onStartShootEventHandler();

	public delegate void onShootDoneEventHandler();

	public string m_DeadSpriteName;

	/// <summary>
	/// Effect size passed to GameManager.PutEffect when the part is destroyed.
	/// </summary>
	public int m_Size = 1;

	/// <summary>
	/// False from the pattern's start-shoot callback until its shot-done callback; Destroy forces
	/// it back to true.
	/// </summary>
	public bool IsFinishedShoot = true;

	public bool IsDivideDamage;

	public bool IsReady;

	public float m_CurrentReloadTime;

	public float m_OffsetAngleRotation;

	public Transform m_GunPos;

	public Transform m_DeadPos;

	public SpriteRenderer m_DeadImage;

	public Animator m_FireEffect;

	public string m_ShootAnimName = "ban";

	public HPBar m_HpBar;

	public Collider2D m_Collider;

	public GameObject m_DeadEffect;

	public float m_RotationSpeed = 1f;

	public Vector3 m_HpBarOffset = new Vector3(0f, 1f, 0f);

	public BulletType m_BulletType;

	public ParticleSystems[] m_HeadGunEffects;

	public ParticleSystems m_PrefireEffect;

	public UnityAction _OpenWeaponDone;

	public ShootPattern m_ShootPattern;

	protected int m_CriticalChance;

	protected int m_FireType;

	protected int m_Side;

	protected float m_ReloadTime;

	protected bool IsLaserOn;

	protected bool IsRotateBullet;

	protected bool IsFacingToTarget;

	protected bool IsFixedPosition;

	/// <summary>
	/// Set by ActiveStandalone; while true, IsDead is decided by HP instead of IsDead2.
	/// </summary>
	protected bool IsStandalone;

	/// <summary>
	/// Death flag for non-standalone parts, set only by Destroy and cleared by init.
	/// </summary>
	protected bool IsDead2;

	public bool IsHoldingFire;

	protected Vector3 m_FireDirection = Vector3.up;

	protected BulletExplosionColor m_BulletExplosionColor;

	protected bool IsHasExplosionEffect = true;

	protected Transform m_Target;

	protected BuffInfo m_BuffInfo = new BuffInfo();

	protected BulletInfo m_BulletInfo = new BulletInfo();

	/// <summary>
	/// Decided once in Awake from the current play mode; switches OnHit to event scoring instead of
	/// HP loss.
	/// </summary>
	private bool isBossMode;

	/// <summary>
	/// Guards OnFlashOut so that only one dead-image fade runs at a time.
	/// </summary>
	private bool isRunningFlashOut;

	private float m_FlashTime = 0.5f;

	public event onDestroyEventHandler onDestroyEvent;

	public event onStartShootEventHandler onStartShootEvent;

	public event onShootDoneEventHandler onShootDoneEvent;

	private void Update()
	{
		if (m_HpBar != null)
		{
			m_HpBar.transform.position = base.transform.position + m_HpBarOffset;
		}
		if (IsReady && !IsDead())
		{
			OnRunning();
		}
	}

	private void Awake()
	{
		if (ProfileManager.Instance.GetCurrentPlayMode() == PlayMode.PM_BOSS_EVENT)
		{
			isBossMode = true;
		}
		else
		{
			isBossMode = false;
		}
	}

	protected virtual void OnRunning()
	{
		if (IsFacingToTarget)
		{
			OnFacingToTarget();
		}
	}

	/// <summary>
	/// The part's own IsFixedPosition decides whether it is placed from game data, while base.init
	/// always receives false.
	/// </summary>
	public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
	{
		IsStandalone = false;
		IsDead2 = false;
		m_PartType = PartType.MAIN;
		IsFixedPosition = isFixedPosition;
		IsHoldingFire = false;
		base.init(id, level, rank, value1, value2, owner, false);
		m_BuffInfo.Init(BuffTypeID.NONE, 0f, false);
		// A sub character's buff is credited to the character that owns it.
		int ownerId = m_Owner.ID();
		if (m_Owner.IsSub)
		{
			ownerId = m_Owner.m_Owner.ID();
		}
		m_BuffInfo.SetOwnerID(ownerId);
		UpdateImage();
		if (!isFixedPosition)
		{
			base.transform.localPosition = GameManager.Instance.GetGameData().GetMainPosition(id, level);
		}
		IsFinishedShoot = true;
		IsReady = true;
		m_FireType = m_PartInfo.shootType;
		ApplyWeaponEffect();
		ActiveHpBar(isActive: false);
		ActiveCollider(isActive: false);
		if (m_PartSprite != null)
		{
			m_PartSprite.SetActiveImage(isActive: true);
		}
		SetActiveDeadImage(isActive: false);
		// Clearing the events drops handlers attached before a re-init, so old listeners never
		// hear destroy or shot events from the new setup.
		onStartShootEvent = null;
		onDestroyEvent = null;
		onShootDoneEvent = null;
		if (m_ShootPattern != null)
		{
			// Cleared before the += lines; without this, every init would add another copy of each
			// callback.
			m_ShootPattern.ClearAllEvent();
			m_ShootPattern.SetBulletInfo(m_BulletInfo);
			m_ShootPattern.SetWeaponInterface(this);
			m_ShootPattern.onBulletAppearCallback += PlayFireEffect;
			m_ShootPattern.onStartShootCallback += delegate
			{
				IsFinishedShoot = false;
			};
			m_ShootPattern.onShotDoneCallback += delegate
			{
				IsFinishedShoot = true;
				DoShootDoneEvent();
			};
			m_ShootPattern.Reset();
		}
	}

	public void initReloadTime(float reloadTime)
	{
		m_ReloadTime = reloadTime;
		m_CurrentReloadTime = reloadTime;
	}

	/// <summary>
	/// Lowers the remaining countdown only if it is longer than the new reload. Example: 3 seconds
	/// left with a new reload of 2 becomes 2; 1 second left stays 1.
	/// </summary>
	public void ChangeReloadTime(float reloadTime)
	{
		m_ReloadTime = reloadTime;
		if (m_CurrentReloadTime > reloadTime)
		{
			m_CurrentReloadTime = reloadTime;
		}
	}

	public virtual void OnReloading()
	{
		if (m_CurrentReloadTime > 0f)
		{
			m_CurrentReloadTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Only sets the flag; IsReadyToShoot then reports false until ResumeFire.
	/// </summary>
	public virtual void StopFire()
	{
		IsHoldingFire = true;
	}

	public virtual void ResumeFire()
	{
		IsHoldingFire = false;
	}

	/// <summary>
	/// Needs both part info and a sprite renderer; without either, neither the sprite nor the
	/// position changes.
	/// </summary>
	public void UpdateImage()
	{
		string name = string.Empty;
		if (m_PartInfo != null)
		{
			if (m_PartSprite != null)
			{
				name = m_PartInfo.assetName;
				Sprite spriteByName = SpriteManager.Instance.GetSpriteByName(name);
				m_PartSprite.SetSprite(spriteByName);
				if (!IsFixedPosition)
				{
					base.transform.localPosition = GameManager.Instance.GetGameData().GetMainPosition(m_ID, m_Level);
				}
			}
		}
	}

	public virtual void OnFacingToTarget()
	{
		Vector3 position = m_Target.transform.position;
		Vector3 toTarget = position - base.transform.position;
		// Converts the direction to degrees and adds the art's offset. Example: a target straight
		// above gives 90 plus m_OffsetAngleRotation. The Slerp fraction of deltaTime times
		// m_RotationSpeed gives an easing turn rather than a fixed angular speed.
		float z = Mathf.Atan2(toTarget.y, toTarget.x) * 57.29578f + m_OffsetAngleRotation;
		Quaternion targetRotation = Quaternion.AngleAxis(z, Vector3.forward);
		base.transform.rotation = Quaternion.Slerp(base.transform.rotation, targetRotation, Time.deltaTime * m_RotationSpeed);
	}

	public void FaceToTarget(Transform target)
	{
		m_Target = target;
		IsFacingToTarget = true;
	}

	/// <summary>
	/// Lets the part be hit on its own: it gets its own HP, a visible bar and an enabled collider,
	/// and from then on IsDead uses m_HP.
	/// </summary>
	public virtual void ActiveStandalone(int maxHP)
	{
		IsStandalone = true;
		IsInSideCamera = true;
		ActiveCollider(isActive: true);
		m_MaxHp = maxHP;
		m_HP = maxHP;
		ActiveHpBar(isActive: true);
		SetHpBar(100f);
		RegisterInScene();
	}

	private void ActiveCollider(bool isActive)
	{
		if (m_Collider != null)
		{
			m_Collider.enabled = isActive;
		}
	}

	protected void ApplyWeaponEffect()
	{
		// The weapon's effect value is value2 plus increaseValue2 per level.
		float effectValue = m_PartInfo.value2 + m_PartInfo.increaseValue2 * m_Level;
		m_BuffInfo.Init(BuffTypeID.NONE, effectValue, 0f, false);
	}

	/// <summary>
	/// In boss event mode, hits only add to the event damage and point totals and do not reduce HP.
	/// Random.Range(0, 100) &lt; 5 gives a 5 in 100 chance of a forced drop on each hit. Otherwise
	/// the owner's CountTakenDamage adjusts the damage first.
	/// </summary>
	public override void OnHit(int damage, Vector3 hitPos)
	{
		if (IsDestroyed())
		{
			return;
		}
		if (isBossMode)
		{
			PhotonBossEventManager.Instance.totalDamageTakenTemp += damage;
			GameManager.Instance.m_bossEventPointTemp += damage;
			if (Random.Range(0, 100) < 5)
			{
				GameManager.Instance.ForceDropBossMode(base.transform.position);
			}
		}
		else
		{
			damage = m_Owner.CountTakenDamage(damage);
			Damaged(damage);
		}
	}

	/// <summary>
	/// Example: 150 HP left of 200 sets the bar to 75. When HP reaches zero, Destroy releases the
	/// bar first, so the following SetHpBar does nothing.
	/// </summary>
	public void Damaged(int damage)
	{
		Flash();
		m_HP -= damage;
		if (m_HP <= 0)
		{
			Destroy();
		}
		float per = m_HP * 100f / m_MaxHp;
		SetHpBar(per);
	}

	/// <summary>
	/// A living part flashes its sprite; a destroyed one flashes the dead image instead.
	/// </summary>
	public void Flash()
	{
		if (!IsDestroyed())
		{
			if (m_PartSprite != null)
			{
				m_PartSprite.Flash();
			}
		}
		else
		{
			FlashDeadImage();
		}
	}

	/// <summary>
	/// A new flash is ignored while a fade is running, and the fade starts only if the dead image
	/// is active in the hierarchy.
	/// </summary>
	public void FlashDeadImage()
	{
		if (!(m_DeadImage == null) && !isRunningFlashOut)
		{
			m_DeadImage.material.SetFloat("_FlashAmount", 0.5f);
			m_FlashTime = 0.5f;
			if (!isRunningFlashOut && m_DeadImage.gameObject.activeInHierarchy)
			{
				StartCoroutine(OnFlashOut());
			}
		}
	}

	/// <summary>
	/// Fades _FlashAmount from 0.5 to zero at deltaTime / 0.15 per frame, about 0.075 seconds in
	/// total.
	/// </summary>
	private IEnumerator OnFlashOut()
	{
		float mult = 0.15f;
		while (m_FlashTime > 0f)
		{
			m_FlashTime -= Time.deltaTime / mult;
			m_DeadImage.material.SetFloat("_FlashAmount", m_FlashTime);
			isRunningFlashOut = true;
			yield return Yielders.EndOfFrame;
		}
		isRunningFlashOut = false;
	}

	/// <summary>
	/// The order matters. Coroutines and the pattern stop first, so no shot continues. The HP bar
	/// goes back to the manager and is nulled, so later bar calls do nothing. The dead image
	/// replaces the sprite with its rotation reset, then effects, listeners and the drop follow.
	/// Only standalone parts were registered in the scene, so only they unregister.
	/// </summary>
	public virtual void Destroy()
	{
		StopAllCoroutines();
		if (m_ShootPattern)
		{
			m_ShootPattern.StopAllCoroutines();
		}
		IsFinishedShoot = true;
		m_HP = 0;
		IsDead2 = true;
		ActiveHpBar(isActive: false);
		if (m_HpBar != null)
		{
			GameManager.Instance.m_HpBarManager.PushHpBar(m_HpBar.gameObject);
			m_HpBar = null;
		}
		ActiveCollider(isActive: false);
		if (m_DeadImage != null)
		{
			SetActiveDeadImage(isActive: true);
			Sprite spriteByName = SpriteManager.Instance.GetSpriteByName(m_DeadSpriteName);
			if (spriteByName != null)
			{
				m_DeadImage.sprite = spriteByName;
			}
			if (m_PartSprite != null)
			{
				m_PartSprite.SetActiveImage(isActive: false);
			}
			base.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
		if (IsHasExplosionEffect)
		{
			if (m_DeadPos != null)
			{
				GameManager.Instance.PutEffect(m_DeadPos.position, m_Size);
			}
			else
			{
				GameManager.Instance.PutEffect(base.transform.position, m_Size);
			}
		}
		if (m_DeadEffect != null)
		{
			m_DeadEffect.SetActive(value: true);
		}
		if (this.onDestroyEvent != null)
		{
			this.onDestroyEvent();
		}
		StopPrefireEffect();
		if (IsStandalone)
		{
			UnregisterInScene();
		}
		GameManager.Instance.ForceDrop(base.transform.position);
	}

	public void ShowDeadEffect(bool isShow)
	{
		if (m_DeadEffect != null)
		{
			m_DeadEffect.SetActive(isShow);
		}
	}

	/// <summary>
	/// The reload countdown restarts before listeners and the pattern run, so IsReadyToShoot is
	/// already false while the shot fires.
	/// </summary>
	public virtual void Fire()
	{
		if (!IsDestroyed())
		{
			m_CurrentReloadTime = GetReloadTime();
			DoStartShootEvent();
			StopPrefireEffect();
			if (m_ShootPattern)
			{
				m_ShootPattern.Shoot();
			}
		}
	}

	public void PlayPrefireEffect()
	{
		if (!IsDestroyed() && m_PrefireEffect != null)
		{
			m_PrefireEffect.play();
		}
	}

	public void StopPrefireEffect()
	{
		if (m_PrefireEffect != null)
		{
			m_PrefireEffect.stop();
		}
	}

	public virtual void PlayFireEffect()
	{
		if (m_FireEffect != null)
		{
			m_FireEffect.SetTrigger("Fire_1");
		}
	}

	public void PlayFireEffect(string name)
	{
		if (m_FireEffect != null)
		{
			m_FireEffect.SetTrigger(name);
		}
	}

	public void PlayHeadGunEffect()
	{
		if (m_HeadGunEffects.Length > 0)
		{
			for (int i = 0; i < m_HeadGunEffects.Length; i++)
			{
				m_HeadGunEffects[i].play();
			}
		}
	}

	public void StopHeadGunEffect()
	{
		if (m_HeadGunEffects.Length > 0)
		{
			for (int i = 0; i < m_HeadGunEffects.Length; i++)
			{
				m_HeadGunEffects[i].stop();
			}
		}
	}

	public void PlayGunAnim(string animName, bool isLoop, AnimationCompletedCallback completedCallback = null, AnimationEventCallback eventCallback = null)
	{
		if (m_PartSprite != null)
		{
			m_PartSprite.PlayAnimation(animName, isLoop, 0, completedCallback, eventCallback);
		}
	}

	public virtual void PlayAnimFire(AnimationCompletedCallback callback = null)
	{
		PlayGunAnim(m_ShootAnimName, isLoop: false, callback);
	}

	public void Reload()
	{
		m_CurrentReloadTime = GetReloadTime();
	}

	public Transform GetGunSprite()
	{
		if (m_PartSprite == null)
		{
			return base.transform;
		}
		return m_PartSprite.transform;
	}

	public virtual float GetAttackSpeed()
	{
		return m_PartInfo.GetAttackSpeedByLevel(m_Level, m_Owner.IngameType, 0.2f);
	}

	public float RecountBulletSpeed(float speed)
	{
		if (m_Owner != null)
		{
			// Example: speed 30 with a slow rate of 25 becomes 22.5. A sub character uses its
			// owner's slow rate.
			speed = ((!m_Owner.IsSub) ? (speed - speed * (m_Owner.GetSlowRate() / 100f)) : (speed - speed * (m_Owner.m_Owner.GetSlowRate() / 100f)));
		}
		return speed;
	}

	public float GetMainBuff()
	{
		return m_PartInfo.value1 + m_PartInfo.increaseValue1 * m_Level;
	}

	public virtual Vector3 GetFireDirection()
	{
		return m_FireDirection.normalized;
	}

	/// <summary>
	/// The main fighter's damage is a percentage of base damage, with the level bonus floored at
	/// -25. The arithmetic is integer, so it truncates before the float assignment. Example: base
	/// 50, damage 100 and increaseDamage 5 at level 3 give a bonus of 10 and 50*110/100 = 55. Other
	/// non-sub owners use damage plus the bonus as a flat value. Sub owners use the percentage form
	/// with no floor.
	/// </summary>
	public virtual int GetDamage()
	{
		if (m_Owner.IngameType == IngameType.MAIN_FIGHTER)
		{
			int baseDamage = m_Owner.GetBaseDamage();
			int levelBonus = (int)(m_PartInfo.increaseDamage * (m_Level - 1));
			if (levelBonus < -25)
			{
				levelBonus = -25;
			}
			int damagePercent = m_PartInfo.damage + levelBonus;
			float damage = baseDamage * damagePercent / 100;
			return m_Owner.CountDamage((int)damage);
		}
		if (!m_Owner.IsSub)
		{
			int levelBonus = (int)(m_PartInfo.increaseDamage * (m_Level - 1));
			int damage = m_PartInfo.damage + levelBonus;
			return m_Owner.CountDamage(damage);
		}
		int subBaseDamage = m_Owner.GetBaseDamage();
		int subDamagePercent = m_PartInfo.damage + (int)(m_PartInfo.increaseDamage * (m_Level - 1));
		float subDamage = subBaseDamage * subDamagePercent / 100;
		return m_Owner.CountDamage((int)subDamage);
	}

	public virtual int GetBulletAmount()
	{
		// A sub character uses half its owner's booster, rounded down by integer division: 3
		// becomes 1.
		int booster = m_Owner.GetCurrentBooster();
		if (m_Owner.IsSub && m_Owner.m_Owner != null)
		{
			booster = m_Owner.m_Owner.GetCurrentBooster();
			booster /= 2;
		}
		// Example: for a non-enemy owner, bulletAmount 2 with booster 3 and an increase of 1 gives
		// 5. Enemies ignore the booster and scale by level.
		if (m_Owner.IngameType != IngameType.ENEMY)
		{
			return m_PartInfo.bulletAmount + booster * m_PartInfo.GetIncreaseBulletAmount();
		}
		return m_PartInfo.GetBulletAmountByLevel(m_Level, m_Owner.IngameType);
	}

	public virtual float GetReloadTime()
	{
		return m_ReloadTime;
	}

	public virtual bool IsReadyToShoot()
	{
		return m_CurrentReloadTime <= 0f && !IsDead() && IsReady && !IsHoldingFire;
	}

	public bool IsDestroyed()
	{
		return IsDead();
	}

	/// <summary>
	/// Standalone parts die by HP alone; the others only through Destroy setting IsDead2.
	/// </summary>
	public override bool IsDead()
	{
		if (IsStandalone)
		{
			return m_HP <= 0;
		}
		return IsDead2;
	}

	public bool IsReadyFight()
	{
		return IsReady;
	}

	/// <summary>
	/// Falls back to the owner's position when no muzzle transform is set.
	/// </summary>
	public virtual Vector3 GetGunPos()
	{
		if (m_GunPos != null)
		{
			return m_GunPos.position;
		}
		return m_Owner.transform.position;
	}

	public void SetFixedFireDirection(Vector3 fireDirection)
	{
		if (m_ShootPattern != null)
		{
			m_ShootPattern.SetFixedFireDirection(fireDirection);
		}
	}

	public void SetReadyFight(bool isReady)
	{
		IsReady = isReady;
	}

	public void SetFireDirection(Vector3 direction)
	{
		m_FireDirection = direction;
	}

	public void SetHpBar(float per)
	{
		if (m_HpBar != null)
		{
			m_HpBar.SetCurrentPercentHP(per);
		}
	}

	public void ActiveHpBar(bool isActive)
	{
		if (m_HpBar != null)
		{
			m_HpBar.gameObject.SetActive(isActive);
		}
	}

	public void SetCurrentReloadTime(float current)
	{
		m_CurrentReloadTime = current;
	}

	public void SetBulletExplodeEffectColor(BulletExplosionColor bec)
	{
		m_BulletExplosionColor = bec;
	}

	public void SetActiveDeadImage(bool isActive)
	{
		if (m_DeadImage != null)
		{
			m_DeadImage.gameObject.SetActive(isActive);
		}
	}

	public void SetSize(int size)
	{
		m_Size = size;
	}

	public void DoStartShootEvent()
	{
		if (this.onStartShootEvent != null)
		{
			this.onStartShootEvent();
		}
	}

	public void DoShootDoneEvent()
	{
		if (this.onShootDoneEvent != null)
		{
			this.onShootDoneEvent();
		}
	}

	public void ClearShootDoneEvent()
	{
		this.onShootDoneEvent = null;
	}

	/// <summary>
	/// Rebuilds m_BulletInfo from part info on each call. Every speed except accel turn goes
	/// through the owner's slow rate. The base speed grows by bulletIncreaseSpeed per level, and
	/// IsDivideDamage and the bullet type are reset to false and STRAIGHT. Damage comes from
	/// GetDamage at the time of the call.
	/// </summary>
	public virtual void ConfigBulletInfo()
	{
		float maxSpeed = RecountBulletSpeed(m_PartInfo.bulletMaxSpeed);
		float minSpeed = RecountBulletSpeed(m_PartInfo.bulletMinSpeed);
		float speed = RecountBulletSpeed(m_PartInfo.bulletSpeed + (float)(m_Level * m_PartInfo.bulletIncreaseSpeed));
		float accelSpeed = RecountBulletSpeed(m_PartInfo.bulletAccelSpeed);
		float bulletAccelTurn = m_PartInfo.bulletAccelTurn;
		string bulletAssetName = m_PartInfo.bulletAssetName;
		string bulletName = m_PartInfo.bulletName;
		int damage = GetDamage();
		IsDivideDamage = false;
		m_BulletType = BulletType.STRAIGHT;
		m_BulletInfo.init(bulletName, bulletAssetName, maxSpeed, minSpeed, speed, accelSpeed, bulletAccelTurn, damage, 1f);
		m_BulletInfo.init2(m_PartInfo.endEffectName, m_PartInfo.isRotateBullet, m_PartInfo.isShakeCamBullet, false, IsDivideDamage, 100);
		m_BulletInfo.init3(m_BulletExplosionColor, m_BulletType, m_Owner.GetEnemyType(), m_BuffInfo, m_Owner.Side);
	}
}
