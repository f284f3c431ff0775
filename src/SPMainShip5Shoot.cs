/*
 * Fires a fast stream of main bullets from _GunPos, about one every 33 ms, each tinted by
 * weapon-level tier. When the special flag is set, a second coroutine also fans ten mini bullets
 * across an arc in shuffled order. ConfigBullet sets a per-bullet damage share before the base
 * setup: 100, or the level-scaled special value, divided by the bullet amount. Nothing here clears
 * the special flag after firing; it stays set until SetSpecialShoot(false).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class SPMainShip5Shoot : ShootPattern
{
	public Transform _GunPos;
	int m_SpecialShootPerDamage = 120;

	bool IsSpecialShoot;
	int m_SpecialShootLevel;
	public float _BetweenAngle = 7f;

	public override void Shoot ()
	{
		OnStartShoot ();
		StartCoroutine (OnShootCoroutine ());
		if (IsSpecialShoot) {
			// This must start after OnShootCoroutine. That coroutine runs up to its first yield
			// and assigns mp, which the skill coroutine reads without a null check.
			StartCoroutine (OnShootSkillCoroutine ());
		}
	}

	int _bulletNumMini = 10;
	string bulletPrefabName = "Bullet_12";
	string bulletMiniPrefabName = "Bullet_10";
	bool test = true;
	MainPart mp;
	IEnumerator OnShootCoroutine ()
	{

		var _bulletNum = GetBulletAmount ();
		if (mp == null) {
			// The weapon is cached as MainPart on first use. The cast throws if m_WeaponInterface
			// is some other type.
			mp = (MainPart)m_WeaponInterface;
		}
		var _speedAttack = mp.GetAttackSpeed ();
		// 0.033 s between main bullets.
		var rate = 33f * 0.001f;
		for (var i = 0; i < _bulletNum; ++i) {
			Vector3 pos = _GunPos.position;
			GameObject go = SpriteManager.Instance.SpawnPool (bulletPrefabName);
			go.transform.position = pos;
			go.transform.localScale = new Vector3 (0.2f, 0.2f, 1);
			var bl = go.GetComponent<Bullet> ();
			bl.RegisterInScene ();
			ConfigBullet (bl);
			var level = GetWeapon ().Level;
			// Weapon level maps to a colour tier: levels 1–10 give 1, 11–20 give 2, and so on; 41
			// and above are capped at 5. For example, level 35 gives 34/10+1 = 4.
			var temp = (level - 1) / 10 + 1;
			if (temp >= 6) {
				temp = 5;
			}
			bl.SetBullet12Color (temp);
			bl.OnBulletMainShip5Setup (0);
			
			yield return Yielders.Get (rate);
		}
		OnShotDone ();
	}

	#region Special Shoot
	List<int> testList = new List<int>();
	IEnumerator OnShootSkillCoroutine ()
	{
		
		var _speedAttack =  mp.GetAttackSpeed ();
		var rate = _speedAttack * 4 / _bulletNumMini;
		// With ten mini bullets the arc is 25 degrees. The step d is 25/9 ≈ 2.78 degrees, and
		// startAngle puts the arc's middle on the fire direction.
		var totalAngle = _bulletNumMini * 2.5f;
		if (totalAngle >= 15 && !IsSpecialShoot) {
			totalAngle = 15;
		}
		float d = totalAngle / (_bulletNumMini - 1);
		float startAngle = Utilss.AngleBetweenVectors (Vector3.up, GetFireDirection ()) - totalAngle / 2;

		// Random list Index
		testList.Clear ();
		int count = 0;
		// Fills slots 0..9 and then shuffles them. Every arc slot is used exactly once, but the
		// order in which they fire is random.
		while (testList.Count < _bulletNumMini) {
			testList.Add (count);
			count = count + 1;
		}
		Utilss.Shuffle (testList);

		// Sprite
		int len = testList.Count;
		for (var i = 0; i < len; ++i) {
			Vector3 pos = GetGunPos ();
			GameObject go = SpriteManager.Instance.SpawnPool (bulletMiniPrefabName);
			Bullet bl = go.GetComponent<Bullet> ();
			bl.RegisterInScene ();
			go.transform.position = pos;
			go.transform.localEulerAngles = new Vector3 (0, 0, 0);
			ConfigBullet (bl);

			var index = Random.Range (0, totalAngle);
			var It = testList [i];
			if (It > _bulletNumMini) {
				It -= _bulletNumMini;
			}
			var angle = startAngle + d * (It);

			var direction = Utilss.RotateVector (Vector3.up, -angle);
			go.transform.position = pos;
			// Mini bullets get their own sprite and explosion end effect, after ConfigBullet has
			// run.
			bl.SetSprite ("bullet_44");
			bl.FireTowardTarget (direction + pos);
			bl.SetEndEffect ("SpecialExplosionFx");

			OnBulletAppear ();
			yield return Yielders.Get (0.002f);
		}
	}
	#endregion

	private void InstanceBullet (string bulletPrefabName, int index, int totalBullet)
	{
		Vector3 pos = _GunPos.position;
		GameObject go = SpriteManager.Instance.SpawnPool (bulletPrefabName);
		go.transform.position = pos;
		var bl = go.GetComponent<Bullet> ();
		bl.RegisterInScene ();
		ConfigBullet (bl);

		var angle = 0f;
		// Splits bullets into a left half with negative angles and a right half with positive
		// angles. Odd indices add _BetweenAngle to the 12-degree base. For example, 4 bullets with
		// a spacing of 7 give -12, -19, 12 and 19.
		if (index < totalBullet / 2) {
			angle = -(12 + _BetweenAngle * (index%2));
		} else {
			angle = 12 + _BetweenAngle * (index%2);
		}

		bl.OnBulletMainShip5Setup (angle);
		// Overrides the damage that ConfigBullet set with a quarter of the base damage.
		bl.m_Damage = m_BulletInfo.damage / 4;
		OnBulletAppear ();
	}
	
	protected override void ConfigBullet (Bullet bl)
	{
		if (!IsSpecialShoot) {
			// Integer division: 4 bullets give a share of 25, and 3 bullets give 33. A bullet
			// amount of 0 throws DivideByZeroException.
			var divideDamage = 100 / GetBulletAmount ();
			m_BulletInfo.SetDivideDamage (divideDamage);
		} else {
			// In special mode the level-scaled value is split the same way; for example, level 3
			// (140) over 4 bullets gives 35.
			var divideDamage = m_SpecialShootPerDamage / GetBulletAmount ();
			m_BulletInfo.SetDivideDamage (divideDamage);
		}
		
		base.ConfigBullet (bl);
	}
	
	/// <summary>
	/// Boosters 1–2 give 2 bullets, 3–4 give 3, 5–6 give 4 and 7 gives 6; any other value,
	/// including 0 or above 7, gives 1.
	/// </summary>
	public int CountingBulletAmountByBooster (int _booster)
	{
		if (_booster == 1) {
			return 2;
		} else if (_booster == 2) {
			return 2;
		} else if (_booster == 3) {
			return 3;
		} else if (_booster == 4) {
			return 3;
		} else if (_booster == 5) {
			return 4;
		} else if (_booster == 6) {
			return 4;
		} else if (_booster == 7) {
			return 6;
		} else {
			return 1;
		}
	}


	public void SetSpecialShoot (bool isSpecial)
	{
		IsSpecialShoot = isSpecial;
	}

	public void SetSpecialShootLevel (int level)
	{
		// The damage value is recomputed only when the level actually changes.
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
		int max = 100;
		int init = 10;
		// Level 1 gives 100 and each further level adds 10, so level 5 gives 140.
		m_SpecialShootPerDamage = max + (int)((m_SpecialShootLevel - 1) * init);
	}
}
