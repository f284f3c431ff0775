using System.Collections;
using UnityEngine;

/// <summary>
/// Fires bullets one at a time, m_FireRate apart, along the fire direction. OnStartShoot runs in
/// Shoot before the coroutine starts.
/// </summary>
public class SPStraightShoot3 : ShootPattern
{
	public override void Shoot()
	{
		OnStartShoot();
		StartCoroutine(OnStraightShoot3());
	}

	private IEnumerator OnStraightShoot3()
	{
		// Read on every shot, so changes to the bullet amount take effect on the next shot.
		int _bulletNum = GetBulletAmount();
		for (int i = 0; i < _bulletNum; i++)
		{
			Vector3 pos = GetGunPos();
			// Despite its name, this holds a target point: the fire direction offset from this
			// bullet's spawn position.
			Vector3 direction = GetFireDirection() + pos;
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.FireTowardTarget(direction);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
