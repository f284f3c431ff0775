/*
 * Fires a fan of bullets spread over a cone around the fire direction. A normal shot fires its
 * slots in shuffled order, one bullet per short wait, over an arc of 2.5 degrees per bullet capped
 * at 15. A special shot fires 12 "Bullet_10" bullets over an uncapped 30-degree arc in mirrored
 * pairs, with an explosion end effect. The flag is then cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SPMainShipShoot2 : ShootPattern
{
	bool IsSpecialShoot;
	int m_SpecialShootLevel;
	int m_SpecialShootPerDamage;

	public override void init ()
	{
		base.init ();
	}
	
	public override void Shoot ()
	{
		StartCoroutine (OnConeShoot2 ());
	}

	List<int> testList = new List<int>();
	IEnumerator OnConeShoot2 ()
	{ 
		
		OnStartShoot ();
		
		var _bulletNum = GetBulletAmount ();
		string bulletPrefabName = m_BulletInfo.bulletName;
		if (IsSpecialShoot) {
			_bulletNum = 12;
			bulletPrefabName = "Bullet_10";

		}
		
		// For example, 4 bullets give 10 degrees with a step of 3.33. Eight bullets give 20,
		// clamped to 15, with a step of about 2.14.
		var totalAngle = _bulletNum * 2.5f;
		if (totalAngle >= 15 && !IsSpecialShoot) {
			totalAngle = 15;
		}
		// A single bullet has no spacing and fires straight along the fire direction.
		float angleStep = _bulletNum > 1 ? totalAngle / (_bulletNum - 1) : 0f;
		float startAngle = Utilss.AngleBetweenVectors (Vector2.up, GetFireDirection ()) - (_bulletNum > 1 ? totalAngle / 2 : 0f);

		// Random list Index
		testList.Clear();
		int count = 0;
		while (testList.Count < _bulletNum) {
			testList.Add (count);
			count = count + 1;
		}

		if (!IsSpecialShoot) {
			// The shuffle is done only for normal shots. The special branch depends on the list
			// staying ordered, so each index equals its slot.
			Utilss.Shuffle (testList);
			for (var i = 0; i < testList.Count; ++i) {
				Vector3 pos = GetGunPos ();
				GameObject go = SpriteManager.Instance.SpawnPool (bulletPrefabName);
				Bullet bl = go.GetComponent<Bullet> ();
				bl.RegisterInScene ();
				go.transform.position = pos;
				go.transform.localEulerAngles = new Vector3 (0, 0, 0);
				ConfigBullet (bl);

				var index = Random.Range (0, totalAngle);
				var slot = testList [i];
				if (slot  > _bulletNum ) {
					slot -= _bulletNum;
				}
				var angle = startAngle + angleStep * (slot);
			
				var direction = Utilss.RotateVector (Vector3.up, -angle);
				go.transform.position = pos;
				bl.FireTowardTarget (direction + pos);
			
				OnBulletAppear ();
				yield return Yielders.Get (0.002f);
				
			}
		} else {
			// i runs over the upper half of the slots, 6..11 for 12 bullets. Each pass fires that
			// slot and its mirror, then waits once, so pairs spread outward from the centre.
			for (int i = testList.Count / 2; i < testList.Count; i++) {
				for (int k = 0; k < 2; k++) {
					Vector3 pos = GetGunPos ();
					GameObject go = SpriteManager.Instance.SpawnPool (bulletPrefabName);
					Bullet bl = go.GetComponent<Bullet> ();
					bl.RegisterInScene ();
					go.transform.position = pos;
					go.transform.localEulerAngles = new Vector3 (0, 0, 0);
					ConfigBullet (bl);

					var index = Random.Range (0, totalAngle);
					int j = i;
					if (k == 1) {
						// Mirror index: for i=6 this gives j=5, and for i=11 it gives j=0.
						j = _bulletNum / 2 - 1 - (i - _bulletNum / 2);
					}
					var slot = testList [j];
					if (slot > _bulletNum) {
						slot -= _bulletNum;
					}
					var angle = startAngle + angleStep * (slot);

					var direction = Utilss.RotateVector (Vector3.up, -angle);
					go.transform.position = pos;
					bl.FireTowardTarget (direction + pos);
					bl.SetEndEffect ("SpecialExplosionFx");
					OnBulletAppear ();
				}
				yield return Yielders.Get (0.002f);
			}
		}
		
		// ConfigBullet reads the flag for each bullet. A change to it during the coroutine
		// therefore affects the damage of the bullets still to come.
		IsSpecialShoot = false;
		OnShotDone ();
	}
	
	protected override void ConfigBullet (Bullet bl)
	{
		if (!IsSpecialShoot) {
			// Normal bullets split 100 by the bullet amount using integer division; an amount of 0
			// throws.
			var divideDamage = 100 / GetBulletAmount ();
			m_BulletInfo.SetDivideDamage (divideDamage);
		} else {
			m_BulletInfo.SetDivideDamage (m_SpecialShootPerDamage);
		}
		
		base.ConfigBullet (bl);
		
		var level = GetWeapon ().Level;
		// The tier is capped at 5 (levels 41 and up). The sprite index is (level % 10) / 2, in the
		// range 0–4.
		var temp = (level - 1) / 10 + 1;
		if (temp >= 6) {
			temp = 5;
		}

		var booster = GameManager.Instance.GetPlayer ().m_Fighter.GetCurrentBooster ();
		var pos = level % 10;
		var index = pos / 2;
	    string sprite = m_BulletInfo.bulletSpriteName + "_" + temp
			+ "_" + index;
		bl.SetSprite (sprite);	
		bl.SetSortingOrder ("PlayerBullet");

	}

	public void UpdateSpecialShootPerDamage ()
	{

		float min = 0.5f;
		float max = 1.2f;
		
		float delta = (max - min) / 5;
		float final = min + (m_SpecialShootLevel - 1) * delta;
		// Level 1 gives about 50, rising by about 14 per level; the cast truncates.
		m_SpecialShootPerDamage = (int)(final * 100);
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

	public int CountingBulletAmountByBooster (int _booster, PartInfo pif)
	{
		// Integer maths: amount 3, increase 2 and booster 3 give 3 + 4*2/2 = 7. Booster 0 with
		// increase 1 gives 3 + 1/2 = 3.
		return pif.bulletAmount + (_booster + 1) * pif.GetIncreaseBulletAmount () / 2;
	}
}
