using System.Collections;
using UnityEngine;

/// <summary>
/// Sprays bullets at random angles within a 10 degree window around the fire direction, with a
/// random 0.01 to 0.1 second gap before each bullet after the first. The fire direction is read
/// once, so the window does not move during the burst.
/// </summary>
public class SPRandomSpiralShoot : ShootPattern
{
	public override void Shoot()
	{
		StartCoroutine(OnRandomSpiralShooting());
	}

	private IEnumerator OnRandomSpiralShooting()
	{
		int _bulletNum = GetBulletAmount();
		float _RandomDelayMin = 0.01f;
		float _RandomDelayMax = 0.1f;
		float _RandomRangeSize = 10f;
		float centerAngle = Utilss.AngleBetweenVectors(Vector3.up, GetFireDirection());
		// OnBulletAppear is called once per shot, before any bullet spawns.
		OnBulletAppear();
		for (int i = 0; i < _bulletNum; i++)
		{
			// With these local constants the condition holds for every i above 0, so only the
			// first bullet fires without a wait.
			if (0 < i && 0f <= _RandomDelayMin && 0f < _RandomDelayMax)
			{
				float waitTime = UnityEngine.Random.Range(_RandomDelayMin, _RandomDelayMax);
				yield return Yielders.Get(waitTime);
			}
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			if (bullet == null)
			{
				// An empty pool ends the burst; OnShotDone still runs.
				break;
			}
			bullet.transform.position = GetGunPos();
			float minAngle = centerAngle - _RandomRangeSize / 2f;
			float maxAngle = centerAngle + _RandomRangeSize / 2f;
			// With a center of 90, each angle is drawn from 85 to 95.
			float angle = UnityEngine.Random.Range(minAngle, maxAngle);
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
			Vector3 pos = GetGunPos() + direction;
			bl.FireTowardTarget(pos);
		}
		OnShotDone();
	}
}
