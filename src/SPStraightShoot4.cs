using System.Collections;
using UnityEngine;

/// <summary>
/// Fires bullets one at a time, m_FireRate apart, along the fire direction, all from one spawn
/// point. OnStartShoot runs before the coroutine starts.
/// </summary>
public class SPStraightShoot4 : ShootPattern
{
	public override void Shoot()
	{
		OnStartShoot();
		StartCoroutine(OnStraightShoot4());
	}

	private IEnumerator OnStraightShoot4()
	{
		int _bulletNum = GetBulletAmount();
		// Taken once per shot, so every bullet spawns where the gun was when the shot began, even
		// if the gun has moved.
		Vector3 pos = GetGunPos();
		for (int i = 0; i < _bulletNum; i++)
		{
			// Read for each bullet, so the aim can still change during the burst.
			Vector3 direction = GetFireDirection();
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.FireTowardTarget(direction + pos);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
