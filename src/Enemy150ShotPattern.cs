/*
 * Fires a timed stream of pooled bullets from the gun position, each moving straight down with no
 * offset and using rotate-follow timings of 0.15 and 0.7. The bullet count is cached in Start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy150ShotPattern : ShootPattern {

	private int _bulletNum;

	private void Start()
	{
		_bulletNum = GetBulletAmount();
	}

	public override void Shoot ()
	{
		StartCoroutine(OnShoot());
	}

	IEnumerator OnShoot()
	{
		OnStartShoot();
		for (int i = 0; i < _bulletNum; i++)
		{
			var pos = GetGunPos();
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.OnMoveRotate(Vector3.down, Vector3.zero);
			bl.SetFollowMoveRotate(0.15f, 0.7f);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
