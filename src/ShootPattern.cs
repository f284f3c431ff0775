/*
 * Abstract base for the bullet patterns a weapon part fires. Subclasses implement Shoot and can
 * raise the start, bullet-appear, shot-done and prefire-done events through the On* methods, which
 * do nothing when no handler is attached. Gun position, direction, bullet amount and damage are
 * read from the IWeaponInterface given to SetWeaponInterface, so it has to be set before those
 * values are needed.
 */
using UnityEngine;

public abstract class ShootPattern : MonoBehaviour
{
	public BulletInfo m_BulletInfo;
	
	[HideInInspector]
	public bool IsFixFireDirection = false;
	[HideInInspector]
	public Vector3 m_FixedFireDirection;

	protected MainPart m_Weapon;
	public IWeaponInterface m_WeaponInterface;

	public float m_FireRate = .2f;

	public UnityEngine.Events.UnityAction m_SpecialCallback;
	public UnityEngine.Events.UnityAction m_BulletImpactCallback;

	public event UnityEngine.Events.UnityAction onStartShootCallback;
	public event UnityEngine.Events.UnityAction onBulletAppearCallback;
	public event UnityEngine.Events.UnityAction onShotDoneCallback;
	public event UnityEngine.Events.UnityAction onPreFireDoneCallback;

	public virtual void init ()
	{
		
	}
	
	public void SetFireRate(float rate)
	{
		m_FireRate = rate;
	}

	public void SetBulletInfo(BulletInfo bif)
	{
		m_BulletInfo = bif;
	}

	/// <summary>
	/// Clears three of the four events; onPreFireDoneCallback keeps its handlers.
	/// </summary>
	public void ClearAllEvent()
	{
		onStartShootCallback = null;
		onBulletAppearCallback = null;
		onShotDoneCallback = null;
	}

	public void SetWeaponInterface(IWeaponInterface iw)
	{
		m_WeaponInterface = iw;
	}
	
	public abstract void Shoot();
	
	public virtual void OnShotDone()
	{
		if(onShotDoneCallback != null)
			onShotDoneCallback();
	}

	public virtual void OnStartShoot()
	{
		if(onStartShootCallback != null)
			onStartShootCallback();
	}

	public virtual void OnPreFireDone()
	{
		if(onPreFireDoneCallback != null)
			onPreFireDoneCallback();
	}

	public virtual void OnBulletAppear()
	{
		if(onBulletAppearCallback != null)
			onBulletAppearCallback();
	}

	public virtual void SetSpecialCallback(UnityEngine.Events.UnityAction specialCallback) 
	{
		m_SpecialCallback = specialCallback;
	}

	protected virtual void ConfigBullet(Bullet bl)
	{
		float max_speed = m_BulletInfo.bulletMaxSpeed;
		float min_speed = m_BulletInfo.bulletMinSpeed;
		float default_speed = m_BulletInfo.bulletSpeed;
		float accel = m_BulletInfo.bulletAccel;
		
		string str = m_BulletInfo.bulletSpriteName;
		
		int bullet_damage = GetDamage();

		bl.SetBulletInfo(m_BulletInfo);

		// If criticalChance is fractional, the int cast drops the fraction: 12.9 becomes 12.
		bl.InitBullet(bullet_damage, default_speed, max_speed, 
		              min_speed, accel, 
		              m_BulletInfo.bulletType, 
		              m_BulletInfo.enemyTarget, str, 0, (int)m_BulletInfo.criticalChance);
		bl.ApplyEffect(m_BulletInfo.buffInfo);
		bl.SetRotate(m_BulletInfo.isRotate);
		bl.SetEndEffect(m_BulletInfo.endEffectName);
		bl.SetExplosionColor(m_BulletInfo.explosionColor);
		bl.SetShakeCamBullet(m_BulletInfo.isShakeCam);
		bl.SetGlowParticleColor(m_BulletInfo.glowColor);
		bl.SetBulletShape(m_BulletInfo.bulletShape);
		bl.SetAoeDamage(m_BulletInfo.aoeDamage);

		bl.SetImpactCallback(this.m_BulletImpactCallback);
	}

	/// <summary>
	/// Once set, the fixed direction wins over the weapon interface in GetFireDirection; no member
	/// here clears IsFixFireDirection.
	/// </summary>
	public void SetFixedFireDirection(Vector3 fireDirection)
	{
		IsFixFireDirection = true;
		this.m_FixedFireDirection = fireDirection;
	}

	/// <summary>
	/// These Set*Callback methods replace every handler on their event rather than adding one, so
	/// handlers attached elsewhere with += are dropped.
	/// </summary>
	public void SetBulletAppearCallback(UnityEngine.Events.UnityAction callback)
	{
		onBulletAppearCallback = callback;
	}

	public void SetShotDoneCallback(UnityEngine.Events.UnityAction callback)
	{
		onShotDoneCallback = callback;
	}

	public void SetStartShootCallback(UnityEngine.Events.UnityAction callback)
	{
		onStartShootCallback = callback;
	}

	public void SetBulletImpactCallback(UnityEngine.Events.UnityAction callback)
	{
		m_BulletImpactCallback = callback;
	}

	protected virtual Vector3 GetGunPos()
	{
		return m_WeaponInterface.GetGunPos();
	}

	public virtual Vector3 GetFireDirection()
	{
		if(IsFixFireDirection)
			return m_FixedFireDirection;

		return m_WeaponInterface.GetFireDirection();
	}

	public int GetBulletAmount()
	{
		return m_WeaponInterface.GetBulletAmount();
	}

	/// <summary>
	/// Writes the weapon's damage into m_BulletInfo.damage before asking m_BulletInfo for the final
	/// figure, so each call also changes the stored bullet info; ConfigBullet gets its damage this
	/// way.
	/// </summary>
	public int GetDamage()
	{
		int weaponDamage = m_WeaponInterface.GetDamage();
		m_BulletInfo.damage = weaponDamage;

		return m_BulletInfo.GetDamage();
	}

	public virtual void Reset()
	{
		
	}

	/// <summary>
	/// Casts the weapon interface to MainPart on first use and caches it; the explicit cast throws
	/// InvalidCastException when the interface is implemented by a type that is not a MainPart.
	/// </summary>
	public MainPart GetWeapon()
	{
		if(m_Weapon == null)
			m_Weapon = (MainPart)m_WeaponInterface;

		return m_Weapon;
	}

}
