/*
 * Fires a timed stream of pooled bullets straight down from randomly chosen guns, playing the
 * chosen gun's prefire effect while each shot is out. The count is cached in Start. _PrefireEffect
 * is indexed by the gun index, so it needs one entry per gun.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BossNew1Wp2ShootPattern : ShootPattern {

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
			// The effect is stopped only after the fire-rate wait, so it shows for the whole
			// interval.
			_PrefireEffect[_IndexGun].stop();
		}
		OnShotDone();
	}
}
