using UnityEngine;

/// <summary>
/// Spawns the whole volley in one frame as a horizontal row 0.5 units apart, each bullet chasing
/// with size 0.8 and a 3 second lifetime. The damage per bullet is lowered as the row grows.
/// </summary>
public class SPSubShipShoot1 : ShootPattern
{
	public override void Shoot()
	{
		OnStartShoot();
		float spacing = 0.5f;
		int bulletCount = GetBulletAmount();
		// Integer division: 3 bullets give a start of -0.5 and offsets -0.5, 0 and 0.5; 4 bullets
		// give a start of -1.0 and offsets -1.0 to 0.5.
		float startX = -(bulletCount / 2) * spacing;
		for (int i = 0; i < bulletCount; i++)
		{
			Vector3 pos = new Vector3(startX + spacing * i, 0f);
			pos = GetGunPos() + pos;
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			go.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.SetSide(m_BulletInfo.bulletSide);
			bl.m_Size = 0.8f;
			bl.ChaseToTarget(null);
			bl.SetMaxLifeTime2(3f);
		}
		OnShotDone();
	}

	protected override void ConfigBullet(Bullet bl)
	{
		int bulletAmount = GetBulletAmount();
		int scale = 100;
		// Counts of 1 to 4 map to 100, 80, 75 and 70; any other count keeps 100.
		switch (bulletAmount)
		{
		case 1:
			scale = 100;
			break;
		case 2:
			scale = 80;
			break;
		case 3:
			scale = 75;
			break;
		case 4:
			scale = 70;
			break;
		}
		// Set on m_BulletInfo before the base configuration runs; the sorting order is applied
		// after it.
		m_BulletInfo.SetDivideDamage(scale);
		base.ConfigBullet(bl);
		bl.SetSortingOrder("PlayerBullet");
	}
}
