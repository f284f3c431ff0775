/*
 * Fires a timed stream of pooled bullets from the gun toward _TargetDirect, shifting each aim
 * point on X by up to 0.3 either way. The count is cached in Start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy161ShotPattern : ShootPattern {

	public Transform _TargetDirect;

	private int _bulletNum;

	private void Start()
	{
		_bulletNum = GetBulletAmount();
	}

	public override void Shoot ()
	{
		StartCoroutine(OnStraightShoot2());
	}

	IEnumerator OnStraightShoot2()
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
			Vector3 _Range = new Vector3(Random.Range(-0.3f, 0.3f), 0, 0);
			// _TargetDirect is read for each bullet, so moving it steers later shots.
			bl.FireTowardTarget(_TargetDirect.position + _Range);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
