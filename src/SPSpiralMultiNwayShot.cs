using System.Collections;
using UnityEngine;

/// <summary>
/// Fires _SpiralWayNum spiral arms spaced evenly around the circle, each arm a small fan of _WayNum
/// bullets. Bullets fill one arm's fan, then step to the next arm. After every arm has fired, the
/// coroutine waits _NextLineDelay. Each new fan is turned a further _ShiftAngle, and _IsReverse
/// negates the start and shift after every shot so successive shots alternate direction.
/// </summary>
public class SPSpiralMultiNwayShot : ShootPattern
{
	public bool _IsReverse;

	public int _SpiralWayNum = 3;

	public int _WayNum = 2;

	[Range(-360f, 360f)]
	public float _StartAngle = 180f;

	[Range(-360f, 360f)]
	public float _ShiftAngle = 5f;

	[Range(0f, 360f)]
	public float _BetweenAngle = 30f;

	public float _NextLineDelay = 0.1f;

	public override void Shoot()
	{
		StartCoroutine(ShotCoroutine());
	}

	private IEnumerator ShotCoroutine()
	{
		OnStartShoot();
		// With 3 arms, the arms sit 120 degrees apart.
		float spiralWayShiftAngle = 360f / _SpiralWayNum;
		int wayIndex = 0;
		int spiralWayIndex = 0;
		int _BulletNum = GetBulletAmount();
		for (int i = 0; i < _BulletNum; i++)
		{
			if (_WayNum <= wayIndex)
			{
				wayIndex = 0;
				spiralWayIndex++;
				if (_SpiralWayNum <= spiralWayIndex)
				{
					spiralWayIndex = 0;
					if (0f < _NextLineDelay)
					{
						yield return StartCoroutine(UbhUtil.WaitForSeconds(_NextLineDelay));
					}
				}
			}
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			if (bullet == null)
			{
				break;
			}
			bullet.transform.position = GetGunPos();
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			// i / _WayNum is integer division, so the shift grows once per fan. With the defaults
			// at i = 3, wayIndex is 1 and the arm index is 1, so the center is 180 + 120 + 5 = 305
			// and the base is 305 - 15 = 290.
			float centerAngle = _StartAngle + spiralWayShiftAngle * spiralWayIndex + _ShiftAngle * Mathf.Floor(i / _WayNum);
			float baseAngle = ((_WayNum % 2 != 0) ? centerAngle : (centerAngle - _BetweenAngle / 2f));
			float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);
			Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
			Vector3 pos = GetGunPos() + direction;
			bl.FireTowardTarget(pos);
			OnBulletAppear();
			wayIndex++;
		}
		if (_IsReverse)
		{
			// Negated after the shot, so with the defaults the next shot starts at -180 and shifts
			// by -5.
			_StartAngle *= -1f;
			_ShiftAngle *= -1f;
		}
		OnShotDone();
	}
}
