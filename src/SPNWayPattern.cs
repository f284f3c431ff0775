/*
 * Fires bullets as fanned rows of _WayNum around _CenterAngle, pausing _NextLineDelay between
 * rows. All bullets in a row spawn in the same frame; the coroutine only yields at a row break.
 * With _IsLock set, the center angle is re-aimed at the player for every bullet and written back
 * into the public field, so it persists after the shot.
 */
using System.Collections;
using UnityEngine;

public class SPNWayPattern : ShootPattern
{
	public Vector3 _BulletScale = new Vector3(1f, 1f, 1f);

	[SerializeField]
	private int _WayNum = 5;

	public bool _IsLock;

	[Range(0f, 360f)]
	public float _CenterAngle = 180f;

	[Range(0f, 360f)]
	[SerializeField]
	private float _BetweenAngle = 10f;

	[SerializeField]
	private float _NextLineDelay = 0.1f;

	public override void Shoot()
	{
		StartCoroutine(ShootCoroutine());
	}

	private IEnumerator ShootCoroutine()
	{
		OnStartShoot();
		int _BulletNum = GetBulletAmount();
		int wayIndex = 0;
		for (int i = 0; i < _BulletNum; i++)
		{
			// Row break: with 12 bullets and 5 ways, rows are 5, 5 and 2, with two waits between
			// them.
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
			// An empty pool stops the shot early; OnShotDone still runs.
			if (bullet == null)
			{
				break;
			}
			bullet.transform.position = gunPos;
			bullet.transform.localScale = _BulletScale;
			if (_IsLock)
			{
				Vector3 playerPosition = AIController.Instance.GetPlayerPosition();
				_CenterAngle = Utilss.AngleBetweenVectors(Vector3.up, playerPosition - gunPos);
			}
			// An odd row centers on _CenterAngle; an even row starts half a gap lower, so with 4
			// ways and a 10 degree gap the base is 175 for center 180.
			float baseAngle = ((_WayNum % 2 != 0) ? _CenterAngle : (_CenterAngle - _BetweenAngle / 2f));
			float angle = UbhUtil.GetShiftedAngle(wayIndex, baseAngle, _BetweenAngle);
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
			Vector3 pos = gunPos + direction;
			bl.FireTowardTarget(pos);
			OnBulletAppear();
			wayIndex++;
		}
		OnShotDone();
	}
}
