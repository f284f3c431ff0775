/*
 * Fires a timed stream of pooled bullets from the gun toward _Dir, with the bullet count cached in
 * Start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy129ShootPattern1 : ShootPattern {

	public Transform _Dir;
	public float m_RangeRotate = 15f;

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
			// The aim point moves on X by a random amount within ±m_RangeRotate, in world units
			// rather than degrees.
			bl.FireTowardTarget(_Dir.position + new Vector3(Random.Range(-m_RangeRotate, m_RangeRotate), 0, 0));
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
