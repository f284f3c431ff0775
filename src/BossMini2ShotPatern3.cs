/*
 * Fires a timed stream of pooled bullets, each from a randomly chosen gun, waiting m_FireRate
 * seconds between shots. The bullet count is cached once in Start, before any Shoot call uses it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BossMini2ShotPatern3 : ShootPattern
{
	public Transform[] _GunTransform;
	public Vector3 _BulletScale = new Vector3(1, 1, 1);

	private int _BulletNum;
	private int _IndexGun;

	private void Start()
	{
		_BulletNum = GetBulletAmount();
	}

	public override void Shoot ()
	{
		StartCoroutine(ShootCoroutine());
	}

	private IEnumerator ShootCoroutine()
	{
		OnStartShoot();
		for (int i = 0; i < _BulletNum; i++)
		{
			_IndexGun = Random.Range(0, _GunTransform.Length);
			Vector3 _GunPos = _GunTransform[_IndexGun].position;

			GameObject _Bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			_Bullet.transform.position = _GunPos;
			_Bullet.transform.localScale = _BulletScale;
			Bullet bl = _Bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			// The aim point is one unit below the gun, moved on X by a random amount in [-0.6,
			// 0.6]. For example, a gun at (2,5,0) with jitter -0.4 aims at (1.6,4,0).
			Vector3 pos = _GunPos + Vector3.down + new Vector3(Random.Range(-0.6f, 0.6f), 0);
			bl.FireTowardTarget(pos);
			OnBulletAppear();

			yield return new WaitForSeconds(m_FireRate);
		}
		OnShotDone();
	}

}
