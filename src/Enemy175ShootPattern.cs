/*
 * Fires a timed stream of scaled bullets from the pool entry "BulletExplode" toward _TargetDirect.
 * Each bullet's BulletExplode component is set to white, with a random-explode setup whose random
 * argument lies between 0.5 and 0.9. The count is cached in Start. The pooled object must carry
 * both a Bullet and a BulletExplode component.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy175ShootPattern : ShootPattern {

	public Transform _TargetDirect;
	public Vector3 _BulletScale = new Vector3(1, 1, 1);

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
			GameObject go = SpriteManager.Instance.SpawnPool("BulletExplode");
			go.transform.position = pos;
			go.transform.localScale = _BulletScale;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);

			bl.FireTowardTarget(_TargetDirect.position);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			bl.GetComponent<BulletExplode>().SetColor(Color.white);
			bl.GetComponent<BulletExplode>().SetupBulletExplode(10, BulletExplodeType.RandomExplode, "Bullet_5",
																"bullet_14", Random.Range(0.5f, 0.9f), false);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
