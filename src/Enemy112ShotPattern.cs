/*
 * Fires an N-way wave spread: bullets are laid out in rows of _WayNum, _BetweenAngle degrees apart
 * around _CenterAngle. Rows are separated by _NextLineDelay, with no delay inside a row. Each
 * bullet gets a wave motion from _WaveSpeed and _WaveRangeSize through ShotWave.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy112ShotPattern : ShootPattern
{
	private Transform m_Target;

	[SerializeField]private int _WayNum = 4;
	[Range(0, 360)][SerializeField]private float _CenterAngle = 180f;
	[Range(0, 360)][SerializeField]private float _WaveRangeSize = 40;
	[Range(0, 30)][SerializeField]private float _WaveSpeed = 10;
	[Range(0, 360)][SerializeField]private float _BetweenAngle = 10f;
	[SerializeField] private float _NextLineDelay = 0.1f;

	private void Start()
	{
		m_Target = GameManager.Instance.GetPlayer().transform;
	}

	public override void Shoot ()
	{
		StartCoroutine(ShotCoroutine());
	}

	private IEnumerator ShotCoroutine()
	{
		OnStartShoot();
		int _BulletNum = GetBulletAmount();

		// A zero or negative bullet count, bullet speed or way count ends the coroutine with a
		// warning before any bullet spawns.
		if (_BulletNum <= 0 || m_BulletInfo.bulletSpeed <= 0f || _WayNum <= 0)
		{
			Debug.LogWarning("Cannot shot because BulletNum or BulletSpeed or WayNum is not set.");
			yield break;
		}

		int wayIndex = 0;
		for (int i = 0; i < _BulletNum; i++)
		{
			if (_WayNum <= wayIndex)
			{
				wayIndex = 0;
				if (0 < _NextLineDelay)
				{
					yield return StartCoroutine(UbhUtil.WaitForSeconds(_NextLineDelay));
				}
			}

			Vector3 gunPos = GetGunPos();
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			if (bullet == null)
			{
				break;
			}
			bullet.transform.position = gunPos;

			// An even way count moves the base half a gap so the fan is centred: 4 ways around 180
			// with 10 between give a base of 175.
			float baseAngle = (_WayNum % 2 == 0) ? _CenterAngle -
				(_BetweenAngle / 2) : _CenterAngle;
			float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);

			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			bl.ShotWave(angle, _WaveSpeed, _WaveRangeSize);

			wayIndex++;
		}
		OnShotDone();
	}
}
