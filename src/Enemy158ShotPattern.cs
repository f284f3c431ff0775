/*
 * Fires m_TotalWay rows of GetBulletAmount bullets, m_ShiftAngle degrees apart, pausing
 * _NextLineDelay between rows. The centre angle is taken once, from the gun-to-player vector when
 * the coroutine starts. Every row keeps that heading even if the player moves.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy158ShotPattern : ShootPattern 
{
	public int m_TotalWay;
	public float m_ShiftAngle = 13.5f;
	public float _NextLineDelay = 0.3f;

	public override void Shoot ()
	{
		StartCoroutine(OnNWayShoot());
	}

	IEnumerator OnNWayShoot()
	{
		OnStartShoot();
		int wayIndex = 0;
		int _WayNum = GetBulletAmount();
		int _BulletNum = GetBulletAmount() * m_TotalWay;
		float _BetweenAngle = m_ShiftAngle;
		float _CenterAngle = Utilss.AngleBetweenVectors(Vector3.up, GetFireDirection());
		
		for (int i = 0; i < _BulletNum; i++)
		{
			if (_WayNum <= wayIndex)
			{
				wayIndex = 0;
				if (0 < _NextLineDelay)
				{
					yield return Yielders.Get(_NextLineDelay);
				}
			}
			Vector3 gunPos = GetGunPos();
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			if (bullet == null)
			{
				break;
			}
			bullet.transform.position = gunPos;
			// With 4 bullets per row and 13.5 degrees between them, the base sits 6.75 degrees
			// below the start-time centre.
			float baseAngle = (_WayNum % 2 == 0) ? _CenterAngle - (_BetweenAngle / 2) : _CenterAngle;
			float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);

			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);

			Vector3 direction = GetFireDirection();
			direction = Utilss.RotateVector(Vector3.up, angle);
			// Each bullet heads to a point one unit from the gun along the up vector rotated by
			// the fan angle.
			Vector3 pos = gunPos + direction;
			bl.FireTowardTarget(pos);
			OnBulletAppear();
			wayIndex++;
		}
		OnShotDone();
	}

	public override Vector3 GetFireDirection()
	{
		return AIController.Instance.GetPlayerPosition() - GetGunPos();
	}
}
