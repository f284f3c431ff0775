/*
 * Fires a timed stream of pooled bullets from _Pos, each turned along the vector from _Pos to
 * _Target as it stands at spawn time, with no random offset.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy146ShotPatern : ShootPattern{

	public Transform _Pos;
	public Transform _Target;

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
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = _Pos.position;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			// _Target is read for each bullet, so a moving target changes the direction of later
			// shots.
			bl.OnMoveRotate(_Target.position - _Pos.position, Vector3.zero);
			bl.SetFollowMoveRotate(0.3f, 2f);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
