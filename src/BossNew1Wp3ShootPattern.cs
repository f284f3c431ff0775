/*
 * Fires paired volleys. Each round spawns one bullet at each of two fixed guns, turns each along
 * the vector to its own direction transform, and plays both prefire effects until the fire-rate
 * wait ends. The count is cached in Start. Only indices 0 and 1 of the three arrays are used, so
 * each array needs at least two entries.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BossNew1Wp3ShootPattern : ShootPattern {

	public Transform[] _GunPos;
	public Transform[] _GunDir;	
	public MirzaBeig.VFX.ParticleSystems[] _PrefireEffect;
	public Vector3 _BulletScale = new Vector3(1, 1, 1);
	
	private int _BulletNum;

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
			Vector3 gunPos1 = _GunPos[0].position;
			Vector3 gunPos2 = _GunPos[1].position;
			_PrefireEffect[0].play();
			_PrefireEffect[1].play();

			GameObject bullet1 = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);

			bullet1.transform.position = gunPos1;
			bullet1.transform.localScale = _BulletScale;
			Bullet bl1 = bullet1.GetComponent<Bullet>();
			bl1.RegisterInScene();
			ConfigBullet(bl1);
			bl1.SetFollowMoveRotate(0.25f, 1.3f);
			// The first bullet gets offset (-0.3, 0.3, 0) and the second (0.3, 0.3, 0), mirroring
			// each other on X.
			bl1.OnMoveRotate(_GunDir[0].position - gunPos1, new Vector3(-0.3f, 0.3f, 0));

			GameObject bullet2 = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);

			bullet2.transform.position = gunPos2;
			bullet2.transform.localScale = _BulletScale;
			Bullet bl2 = bullet2.GetComponent<Bullet>();
			bl2.RegisterInScene();
			ConfigBullet(bl2);
			bl2.SetFollowMoveRotate(0.25f, 1.3f);
			bl2.OnMoveRotate(_GunDir[1].position - gunPos2, new Vector3(0.3f, 0.3f, 0));

			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
			_PrefireEffect[0].stop();
			_PrefireEffect[1].stop();

		}
		OnShotDone();
	}
}
