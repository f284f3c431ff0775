/*
 * Fires m_TotalWay rows of spreads aimed at the player, each row holding GetBulletAmount bullets
 * m_ShiftAngle degrees apart, with _NextLineDelay between rows. The centre angle is recomputed
 * from the player's current position for every bullet, so later rows follow a moving player.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy150ShotPattern1 : ShootPattern 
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
		// The total is row size times rows: 3 per row and 4 rows give 12 bullets, with a pause
		// before bullets 4, 7 and 10.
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

			Vector3 v = GetFireDirection();
			_CenterAngle = Utilss.AngleBetweenVectors(Vector2.up, v);
			float baseAngle = (_WayNum % 2 == 0) ? _CenterAngle - (_BetweenAngle / 2) : _CenterAngle;
			float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);

			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);

			// Each bullet heads to a point one unit from the gun along the rotated up vector.
			Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
			Vector3 pos = gunPos + direction;
			bl.FireTowardTarget(pos);
			OnBulletAppear();
			wayIndex++;
		}
		OnShotDone();
	}

	public override Vector3 GetFireDirection()
	{
		return AIController.Instance.GetPlayerPosition() - transform.position;
	}
}
