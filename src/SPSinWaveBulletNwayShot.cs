/*
 * Fires rows of _WayNum wave bullets fanned _BetweenAngle apart, with _NextLineDelay between rows.
 * Each bullet receives its angle, _WaveSpeed and _WaveRangeSize through ShotWave. The center angle
 * is taken from the inspector, or re-aimed at the player or at _FireDirect for each bullet and
 * written back into the public field.
 */
using System.Collections;
using UnityEngine;

public class SPSinWaveBulletNwayShot : ShootPattern
{
	public bool _IsLock;

	public Transform _FireDirect;

	public bool _IsFixDirect;

	public int _WayNum = 1;

	[Range(0f, 360f)]
	public float _CenterAngle = 180f;

	[Range(0f, 360f)]
	public float _WaveRangeSize = 120f;

	[Range(0f, 30f)]
	public float _WaveSpeed = 25f;

	[Range(0f, 360f)]
	public float _BetweenAngle = 20f;

	public float _NextLineDelay = 0.1f;

	public override void Shoot()
	{
		StartCoroutine(ShotCoroutine());
	}

	private IEnumerator ShotCoroutine()
	{
		OnStartShoot();
		int _BulletNum = GetBulletAmount();
		int wayIndex = 0;
		for (int i = 0; i < _BulletNum; i++)
		{
			// With the default _WayNum of 1, every bullet after the first forms a new row and so
			// waits _NextLineDelay.
			if (_WayNum <= wayIndex)
			{
				wayIndex = 0;
				if (0f < _NextLineDelay)
				{
					// Yields on a nested coroutine, so the row pause lasts as long as that
					// coroutine runs.
					yield return StartCoroutine(UbhUtil.WaitForSeconds(_NextLineDelay));
				}
			}
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			if (bullet == null)
			{
				break;
			}
			bullet.transform.position = GetGunPos();
			if (_IsLock)
			{
				Vector3 playerPosition = AIController.Instance.GetPlayerPosition();
				_CenterAngle = Utilss.AngleBetweenVectors(Vector3.up, playerPosition - GetGunPos());
			}
			// Applied after the lock, so when both flags are set _FireDirect wins; _FireDirect
			// must be assigned when this flag is on.
			if (_IsFixDirect)
			{
				_CenterAngle = Utilss.AngleBetweenVectors(Vector3.up, _FireDirect.position - GetGunPos());
			}
			// Even row widths shift the base half a gap so the fan sits around the center.
			float baseAngle = ((_WayNum % 2 != 0) ? _CenterAngle : (_CenterAngle - _BetweenAngle / 2f));
			float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			OnBulletAppear();
			bl.ShotWave(angle, _WaveSpeed, _WaveRangeSize);
			wayIndex++;
		}
		OnShotDone();
	}
}
