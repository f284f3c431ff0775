/*
 * Fires GetBulletAmount() rows, each GetBulletAmount() bullets wide, fanned m_ShiftAngle apart
 * around the fire direction plus _Offset. Rows are spaced by _NextLineDelay and bullets within a
 * row spawn together. The center angle is fixed when the shot starts unless _IsLock re-aims it at
 * the player for each bullet.
 */
using System.Collections;
using UnityEngine;

public class SPNWayShoot : ShootPattern
{
	public bool isFixDirect;

	public int m_TotalWay;

	public float m_ShiftAngle = 13.5f;

	public bool _IsLock;

	public float _Offset;

	public float _NextLineDelay = 0.3f;

	public override void Shoot()
	{
		StartCoroutine(OnNWayShoot());
	}

	private IEnumerator OnNWayShoot()
	{
		OnStartShoot();
		int wayIndex = 0;
		int _WayNum = GetBulletAmount();
		// With an amount of 3 and m_TotalWay of 4, this gives 12 bullets in 4 rows of 3 with three
		// waits between rows.
		int _BulletNum = GetBulletAmount() * m_TotalWay;
		float _BetweenAngle = m_ShiftAngle;
		// The center is computed once per shot and kept in a local, so only _IsLock changes it
		// during the burst.
		float _CenterAngle = Utilss.AngleBetweenVectors(Vector3.up, GetFireDirection()) + _Offset;
		for (int i = 0; i < _BulletNum; i++)
		{
			if (_WayNum <= wayIndex)
			{
				wayIndex = 0;
				if (0f < _NextLineDelay)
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
			if (_IsLock)
			{
				Vector3 playerPosition = AIController.Instance.GetPlayerPosition();
				_CenterAngle = Utilss.AngleBetweenVectors(Vector3.up, playerPosition - gunPos);
			}
			// Even row widths shift the base half a gap so the fan sits around the center, as in
			// SPNWayPattern.
			float baseAngle = ((_WayNum % 2 != 0) ? _CenterAngle : (_CenterAngle - _BetweenAngle / 2f));
			float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			Vector3 direction = Vector3.zero;
			// isFixDirect rotates from Vector3.down instead of up, so the whole fan is turned by
			// 180 degrees.
			direction = ((!isFixDirect) ? Utilss.RotateVector(Vector3.up, angle) : Utilss.RotateVector(Vector3.down, angle));
			Vector3 pos = gunPos + direction;
			bl.FireTowardTarget(pos);
			OnBulletAppear();
			wayIndex++;
		}
		OnShotDone();
	}
}
