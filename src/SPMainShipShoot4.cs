/*
 * Fires a fan of bullets from _GunPos all at once, placed alternately on either side of
 * _CenterAngle. In special mode it also fires two larger "Bullet_11" bullets straight up from the
 * left and right gun points of the spine controller. It then waits one fire-rate interval and
 * signals completion. ConfigBullet sets the damage share, with a fixed 500 while the special flag
 * is set, and chooses sprite tier and size from the weapon level.
 */
using UnityEngine;
using System.Collections;

public class SPMainShipShoot4 : ShootPattern
{
	public Transform _GunPos;
	int _bulletNum;
	public float _CenterAngle;
	public float _BetweenAngle = 5;

	int m_SpecialShootPerDamage = 100;

	bool IsSpecialShoot;
	int m_SpecialShootLevel;
	float _AttackSpeed;

	public override void Shoot ()
	{
		OnStartShoot ();
		StartCoroutine (OnShootCoroutine ());
	}

	private IEnumerator OnShootCoroutine ()
	{
		string bulletPrefabName = m_BulletInfo.bulletName;
		_bulletNum = GetBulletAmount ();
		for (var i = 0; i < _bulletNum; ++i) {
			Vector3 pos = _GunPos.position;
			GameObject go = SpriteManager.Instance.SpawnPool (bulletPrefabName);
			go.transform.position = pos;
			var bl = go.GetComponent<Bullet> ();
			bl.RegisterInScene ();
			ConfigBullet (bl);
			// An even count moves the start half a step left, which centres the fan. For example,
			// 4 bullets with centre 0 and spacing 5 give -2.5, 2.5, -7.5 and 7.5.
			var startAngle = _bulletNum % 2 == 0 ? (_CenterAngle - _BetweenAngle / 2) : _CenterAngle;
			var angle = GetShiftedAngle (i, startAngle, _BetweenAngle);
			bl.OnBulletMainShip4Setup (angle);
			OnBulletAppear ();
		}

		if (IsSpecialShoot) {
			bulletPrefabName = "Bullet_11";
			if (_MainSpine4Controller == null) {
				MainPart p = (MainPart)m_WeaponInterface;
				// Looked up once and cached. This requires the weapon to be a MainPart whose
				// owner's skeleton animator carries a MainSpine4Controller.
				_MainSpine4Controller = p.Owner.GetImageController ().m_SkeletonAnimator.GetComponent<MainSpine4Controller> ();
			}
			var posL = _MainSpine4Controller.GetGunLeftPos();
			var posR = _MainSpine4Controller.GetGunRightPos();
			 for (var i = 0; i < 1; ++i) {
				GameObject goL = SpriteManager.Instance.SpawnPool (bulletPrefabName);
				goL.transform.position = posL;
				GameObject goR = SpriteManager.Instance.SpawnPool (bulletPrefabName);
				goR.transform.position = posR;

				var blL = goL.GetComponent<Bullet> ();
				blL.m_Size = 1.3f;
				blL.RegisterInScene ();
				ConfigBullet (blL);
				// Aiming one unit above the spawn point sends the bullet straight up in world
				// space.
				blL.FireTowardTarget (posL + new Vector3(0,1,0));

				var blR = goR.GetComponent<Bullet> ();
				blR.m_Size = 1.3f;
				blR.RegisterInScene ();
				ConfigBullet (blR);
				if (IsSpecialShoot) {
					blR.SetEndEffect ("SpecialExplosionFx");
				}
				blR.FireTowardTarget (posR + new Vector3(0,1,0));
		
			}
		}
		yield return Yielders.Get (m_FireRate);
		OnShotDone ();
	}

	private float GetShiftedAngle (int bulletIndex, float baseAngle, float betweenAngle)
	{
		// Even indices step left by betweenAngle*index/2, and odd indices step right by
		// betweenAngle*ceil(index/2). For example, 3 bullets around 0 with spacing 5 give 0, 5 and
		// -5.
		float angle	= bulletIndex % 2 == 0 ? (baseAngle - betweenAngle * bulletIndex / 2) : (baseAngle + betweenAngle * Mathf.Ceil(bulletIndex / 2f));
		return angle;
	}

	public void SetSpecialShoot (bool isSpecial)
	{
		IsSpecialShoot = isSpecial;
	}
	
	public void SetSpecialShootLevel (int level)
	{
		bool changed = false;
		if (m_SpecialShootLevel != level) {
			changed = true;
		}
		m_SpecialShootLevel = level;
		if (changed) {
			UpdateSpecialShootPerDamage ();
		}
	}
	
	private void UpdateSpecialShootPerDamage ()
	{
		int max = 100;
		int init = 10;
		// Level 1 gives 100 and each further level adds 10.
		m_SpecialShootPerDamage = max + (int)((m_SpecialShootLevel - 1) * init);
	}

	protected override void ConfigBullet (Bullet bl)
	{
		if (!IsSpecialShoot) {
			var divideDamage = 100 / GetBulletAmount ();
			m_BulletInfo.SetDivideDamage (divideDamage);
		} else {
			// The flag is read for each bullet, so in a special volley the normal fan bullets also
			// get the fixed 500 share.
			m_BulletInfo.SetDivideDamage (500);
		}
		base.ConfigBullet (bl);
		
		var level = GetWeapon ().Level;
		var temp = (level - 1) / 10 + 1;
		if (temp >= 6) {
			temp = 5;
		}

		var booster = GameManager.Instance.GetPlayer ().m_Fighter.GetCurrentBooster ();
		string exten = GameManager.Instance.GetGameData ().GetExtensionByBooster (booster);
		var pos = level % 10;
		var index = pos / 2;
		string sprite = "bullet_4_" + temp + "_0";
		// Size grows with the position inside a ten-level band: level 17 gives index 3 and size
		// 0.9, and a multiple of 10 gives 0.6.
		float size = 0.6f + index * 0.1f;
		bl.SetSize (size);
		bl.SetSprite (sprite);
		
	}

	/// <summary>
	/// Boosters 1–3 give 3 bullets, 4–6 give 4 and 7 gives 5; any other value gives 2.
	/// </summary>
	public int CountingBulletAmountByBooster (int _booster)
	{
		if (_booster == 1) {
			return 3;
		} else if (_booster == 2) {
			return 3;
		} else if (_booster == 3) {
			return 3;
		} else if (_booster == 4) {
			return 4;
		} else if (_booster == 5) {
			return 4;
		} else if (_booster == 6) {
			return 4;
		} else if (_booster == 7) {
			return 5;
		} else {
			return 2;
		}
	}

	MainSpine4Controller _MainSpine4Controller;
}
