/*
 * Fires a timed stream of pooled bullets from around _Pos toward the player's current position,
 * randomizing both the spawn point and the aim. Both rotate-follow timings are zero.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy157ShotPattern : ShootPattern {

	public Transform _Pos;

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
			bullet.transform.position = OnGetBulletPosition();
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.OnMoveRotate(OnGetFireDirection(), Vector3.zero);
			bl.SetFollowMoveRotate(0.0f, 0.0f);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return new WaitForSeconds(m_FireRate);
		}
		OnShotDone();
	}

	Vector3 OnGetBulletPosition()
	{
		Vector3 pos = new Vector3(Random.Range(-0.2f, 0.2f), 0, 0);
		return _Pos.position + pos;
	}

	Vector3 OnGetFireDirection()
	{
		// Adding a random X within ±2 to the player offset widens the aim, while the spawn point
		// jitters by only ±0.2 on X.
		Vector3 pos = new Vector3(Random.Range(-2.0f, 2f), 0, 0);
		return AIController.Instance.GetPlayerPosition() - _Pos.position + pos;
	}
}
