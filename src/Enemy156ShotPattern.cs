/*
 * Fires a timed stream of pooled bullets that alternate between two guns: even shot indices use
 * _Pos1 aimed toward _Dir1, and odd ones use _Pos2 aimed toward _Dir2. OnGetBulletPosition and
 * OnGetFireDirection apply the same parity test, so a bullet's position and direction come from
 * the same pair.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy156ShotPattern : ShootPattern {

	public Transform _Pos1;
	public Transform _Pos2;

	public Transform _Dir1;
	public Transform _Dir2;

	private int _BulletNum;

	private void Start()
	{
		_BulletNum = GetBulletAmount();
	}

	public override void Shoot ()
	{
		StartCoroutine(OnShoot());
	}

	IEnumerator OnShoot()
	{
		OnStartShoot();
		for (int i = 0; i < _BulletNum; i++)
		{
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			// Shot 0 comes from _Pos1, shot 1 from _Pos2, and shot 2 from _Pos1 again.
			bullet.transform.position = OnGetBulletPosition(i);
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.OnMoveRotate(OnGetFireDirection(i), Vector3.zero);
			bl.SetFollowMoveRotate(0.3f, 1.3f);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return new WaitForSeconds(m_FireRate);
		}
		OnShotDone();
	}
	Vector3 OnGetBulletPosition(int i)
	{
		if(i%2 == 0)
		{
			return _Pos1.position;
		}
		else
		{
			return _Pos2.position;
		}
	}
	Vector3 OnGetFireDirection(int i)
	{
		if(i%2 == 0)
		{
			return _Dir1.position - _Pos1.position;
		}
		else
		{
			return _Dir2.position - _Pos2.position;
		}
	}
}
