/*
 * Fires one volley at once, spread horizontally across the gun with a sine-shaped upward bulge.
 * The special shot replaces the volley with six slower "Bullet_9" bullets that carry an explosion
 * end effect. The special flag is cleared one frame later. ConfigBullet chooses the damage share
 * and builds the sprite name from the weapon level.
 */
using UnityEngine;
using System.Collections;

public class SPMainShipShoot1 : ShootPattern
{
	string m_RawBulletSpriteName;

	bool IsSpecialShoot ;
	int m_SpecialShootLevel;
	int m_SpecialShootPerDamage;
	public override void Shoot ()
	{
		OnStartShoot ();
		StartCoroutine (OnStraightShoot1 ());
	}
		
	private IEnumerator OnStraightShoot1 ()
	{
		var distance = 0.3f;
		int _bulletNum = GetBulletAmount ();
		string bulletPrefabName = m_BulletInfo.bulletName;
		if (IsSpecialShoot) {
			_bulletNum = 6;
			bulletPrefabName = "Bullet_9";
		}
		float maxWidth = 2f;
		// Total width is capped at 2 units. Eight bullets would need 2.4, so the spacing drops to
		// 2/8 = 0.25. Six bullets need 1.8, which fits.
		if (distance * _bulletNum > maxWidth) {
			distance = maxWidth / _bulletNum;
		}
		// Offsets are centred on the gun; for example, six bullets at 0.3 spacing run from -0.75
		// to 0.75.
		float leftStartDis = -(_bulletNum-1) * distance / 2;
		float rightStartDis = (_bulletNum-1) * distance / 2;
		int index = 1;
		for (var i = 0; i < _bulletNum; ++i) {
			var delta = distance * i;
			var shitfer = new Vector3 (leftStartDis + delta, 0);
			shitfer = GetGunPos () + shitfer;

			if (_bulletNum > 1) {
				// The angle runs 0–180 degrees across the row, so both end bullets stay level and
				// the middle ones rise by up to 0.5 units, forming an arc.
				var angle = 180f * ((float)i / (float)(_bulletNum - 1)) * Mathf.Deg2Rad;
				var sinN = Mathf.Sin(angle);
				shitfer += new Vector3(0,sinN * 0.5f,0);
			}

			GameObject go = SpriteManager.Instance.SpawnPool (bulletPrefabName);
			go.transform.position = shitfer;
			Bullet bl = go.GetComponent<Bullet> ();
			bl.RegisterInScene ();
			ConfigBullet (bl);
			bl.FireTowardTarget (GetFireDirection () + shitfer);

			var delay = Random.Range (0f, 0.05f);
			index = -index;
			if (IsSpecialShoot) {
				bl.SetEndEffect ("SpecialExplosionFx");
				// Special bullets keep only 30% of their maximum speed.
				bl.SetMaxSpeed (bl.m_MaxSpeed * 0.3f);
			}
			OnBulletAppear ();
		}
		yield return Yielders.EndOfFrame;
		// The flag is cleared only after the yield. Since the loop above runs without yielding,
		// every bullet in the volley was configured with the same mode.
		IsSpecialShoot = false;
		OnShotDone ();
	}
	
	protected override void ConfigBullet (Bullet bl)
	{
		if (!IsSpecialShoot) {
			var divideDamage = 100 / GetBulletAmount ();
			m_BulletInfo.SetDivideDamage (divideDamage);
		} else {
			// Unlike the normal path, the special share is not divided by the bullet count.
			m_BulletInfo.SetDivideDamage (m_SpecialShootPerDamage);
		}
		
		base.ConfigBullet (bl);
		
		var level = GetWeapon ().Level;
		var temp = (level - 1) / 10 + 1;
		if (temp >= 6) {
			temp = 5;
		}

		var booster = GameManager.Instance.GetPlayer ().m_Fighter.GetCurrentBooster ();
		var pos = level % 10;
		var index = pos / 2;
	    // The sprite name is the base name plus tier and sub-index; level 17 gives tier 2 and
	    // index 7/2 = 3, so "<base>_2_3".
	    string sprite = m_BulletInfo.bulletSpriteName + "_" + temp + "_" + index;
		bl.SetSprite (sprite);	
		bl.SetSortingOrder ("PlayerBullet");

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
	
	void UpdateSpecialShootPerDamage ()
	{
		float min = 0.5f;
		float max = 1.2f;
		
		float delta = (max - min) / 5;
		float final = min + (m_SpecialShootLevel - 1) * delta;
		// Gives about 50 at level 1, rising by about 14 per level. The int cast truncates the
		// float result.
		m_SpecialShootPerDamage = (int)(final * 100);
	}
	
	/// <summary>
	/// Boosters 1–2 give 3 bullets, 3–4 give 4, 5–6 give 5 and 7 gives 6; any other value gives 2.
	/// </summary>
	public int CountingBulletAmountByBooster (int _booster)
	{
		if (_booster == 1) {
			return 3;
		} else if (_booster == 2) {
			return 3;
		} else if (_booster == 3) {
			return 4;
		} else if (_booster == 4) {
			return 4;
		} else if (_booster == 5) {
			return 5;
		} else if (_booster == 6) {
			return 5;
		} else if (_booster == 7) {
			return 6;
		} else {
			return 2;
		}
	}
}
