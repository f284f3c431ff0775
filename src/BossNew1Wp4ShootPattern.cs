/*
 * Shoots pooled bullets one unit straight down from a randomly picked gun on each round. That
 * gun's prefire effect plays from the spawn until the m_FireRate wait is over. _BulletNum is read
 * once in Start. Each gun index is also used to index _PrefireEffect, so the two arrays must line
 * up.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BossNew1Wp4ShootPattern : ShootPattern {

	public Transform[] _GunPos;
	public MirzaBeig.VFX.ParticleSystems[] _PrefireEffect;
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
			int _IndexGun = UnityEngine.Random.Range(0, _GunPos.Length);
			Vector3 gunPos = _GunPos[_IndexGun].position;
			_PrefireEffect[_IndexGun].play();

			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);

			bullet.transform.position = gunPos;
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			Vector3 _TargetPos = gunPos + Vector3.down;
			bl.FireTowardTarget(_TargetPos);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
			// The effect of this same gun is stopped before the next gun is drawn.
			_PrefireEffect[_IndexGun].stop();
		}
		OnShotDone();
	}
}
