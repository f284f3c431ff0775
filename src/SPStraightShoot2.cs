using System.Collections;
using UnityEngine;

/// <summary>
/// Fires bullets one at a time, m_FireRate apart, along the fire direction. The bullet count is
/// cached in Start.
/// </summary>
public class SPStraightShoot2 : ShootPattern
{
	private int _bulletNum;

	private void Start()
	{
		_bulletNum = GetBulletAmount();
	}

	public override void Shoot()
	{
		StartCoroutine(OnStraightShoot2());
	}

	private IEnumerator OnStraightShoot2()
	{
		OnStartShoot();
		for (int i = 0; i < _bulletNum; i++)
		{
			Vector3 pos = GetGunPos();
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			// Adding the gun position turns the fire direction into a world target point; the
			// direction is read again for each bullet.
			bl.FireTowardTarget(GetFireDirection() + pos);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
