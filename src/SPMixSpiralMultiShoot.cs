/*
 * Fires two spirals together from two coroutines that turn in opposite directions. Each spawns
 * GetBulletAmount bullets in groups of _SpiralWayNum evenly spaced directions, waits _BetweenDelay
 * between groups, and turns each new group by _ShiftAngle. Only the left coroutine calls
 * OnStartShoot. Each coroutine calls OnShotDone after its own fire-rate wait, so OnShotDone runs
 * twice for each Shoot.
 */
using UnityEngine;
using System.Collections;

public class SPMixSpiralMultiShoot : ShootPattern
{
	[SerializeField] private float _StartAngle;
	[SerializeField] private int _SpiralWayNum = 3;
	[SerializeField] private float _BetweenDelay = 1/20f;
	[SerializeField] private float _ShiftAngle = -5;
	
	int spiralWayIndex1, spiralWayIndex2;
	int _bulletNum = 20;
	[SerializeField] private Vector3 _BulletScale = new Vector3(1, 1, 1);

	public override void Shoot ()
	{
		StartCoroutine (OnSpiralLeftMultiShoot ());
		StartCoroutine (OnSpiralRightMultiShoot ());
	}

	private IEnumerator OnSpiralLeftMultiShoot ()
	{
		OnStartShoot ();
		_bulletNum = GetBulletAmount ();
		// The directions in a group are evenly spread around the full circle; 3 ways gives 120
		// degrees apart.
		var spiralWayShiftAngle = 360.0f / _SpiralWayNum;
		spiralWayIndex1 = 0;
		// The left spiral stores the absolute value back into the serialized field, so its turn is
		// always positive.
		_ShiftAngle = Mathf.Abs(_ShiftAngle);
		for (int i = 0; i < _bulletNum; i++) {
			if (_SpiralWayNum <= spiralWayIndex1) {
				spiralWayIndex1 = 0;
				if (0 < _BetweenDelay) {
					yield return StartCoroutine (UbhUtil.WaitForSeconds (_BetweenDelay));
				}
			}
			
			var bullet = SpriteManager.Instance.SpawnPool (m_BulletInfo.bulletName);
			bullet.transform.position = GetGunPos();
			bullet.transform.localScale = _BulletScale;

			if (bullet == null) {
				break;
			}
			// i / _SpiralWayNum is integer division, giving the group number. For example, with 3
			// ways and a shift of 5, i=4 is way 1 of group 1, at _StartAngle + 120 + 5.
			var angle = (_StartAngle + spiralWayShiftAngle * spiralWayIndex1) + (_ShiftAngle * Mathf.Floor (i / _SpiralWayNum));
			Bullet bl = bullet.GetComponent<Bullet> ();
			bl.RegisterInScene ();
			ConfigBullet (bl);

			var direction = Utilss.RotateVector (Vector3.up, angle);
			var pos = GetGunPos() + direction;
			bl.FireTowardTarget (pos);
			OnBulletAppear ();
			++spiralWayIndex1;
		}

		yield return Yielders.Get (m_FireRate);
		OnShotDone ();
	}


	private IEnumerator OnSpiralRightMultiShoot ()
	{
		_bulletNum = GetBulletAmount ();
		var spiralWayShiftAngle = 360.0f / _SpiralWayNum;
		spiralWayIndex2 = 0;
		// This local copy hides the field and is forced negative, so this spiral turns opposite to
		// the left one.
		var _ShiftAngle = -Mathf.Abs(this._ShiftAngle);
		for (int i = 0; i < _bulletNum; i++) {
			if (_SpiralWayNum <= spiralWayIndex2) {
				spiralWayIndex2 = 0;
				if (0 < _BetweenDelay) {
					yield return StartCoroutine (UbhUtil.WaitForSeconds (_BetweenDelay));
				}
			}
			
			var bullet = SpriteManager.Instance.SpawnPool (m_BulletInfo.bulletName);
			bullet.transform.position = GetGunPos();
			bullet.transform.localScale = _BulletScale;

			if (bullet == null) {
				break;
			}
			var angle = (_StartAngle + spiralWayShiftAngle * spiralWayIndex2) + (_ShiftAngle * Mathf.Floor (i / _SpiralWayNum));
			Bullet bl = bullet.GetComponent<Bullet> ();
			bl.RegisterInScene ();
			ConfigBullet (bl);
			var direction = Utilss.RotateVector (Vector3.up, angle);
			var pos = GetGunPos() + direction;
			bl.FireTowardTarget (pos);
			OnBulletAppear ();
			++spiralWayIndex2;
		}
		
		yield return Yielders.Get (m_FireRate);
		OnShotDone ();
	}
}
