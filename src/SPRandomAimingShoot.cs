/*
 * Fires bullets one by one, 0.05 seconds apart, each aimed at the player's current position with a
 * random twist of up to 40 degrees either way.
 */
using System.Collections;
using UnityEngine;

public class SPRandomAimingShoot : ShootPattern
{
	public override void Shoot()
	{
		StartCoroutine(OnRandomAimShoot());
	}

	private IEnumerator OnRandomAimShoot()
	{
		int _bulletNum = GetBulletAmount();
		for (int i = 0; i < _bulletNum; i++)
		{
			Vector3 pos = GetGunPos();
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			// The direction is recomputed for each bullet, so the burst follows a moving player.
			Vector3 direction = AIController.Instance.GetPlayerPosition() - GetGunPos();
			direction = Utilss.RotateVector(direction, UnityEngine.Random.Range(-40f, 40f));
			// Adding the spawn point turns the rotated direction back into a world target point.
			bl.FireTowardTarget(direction + pos);
			OnBulletAppear();
			yield return Yielders.Get(0.05f);
		}
		OnShotDone();
	}
}
