using System.Collections;
using UnityEngine;

/// <summary>
/// Fires _totalWay passes, each spreading the bullet amount over _SpiralWayNum arms spaced evenly
/// around the circle. After every arm has fired once, the coroutine waits _BetweenDelay; after each
/// pass it waits m_FireRate. The arm index is a field reset at the start of each shot and carried
/// between passes.
/// </summary>
public class SPSpiralMultiShoot : ShootPattern
{
	[SerializeField]
	private float _StartAngle;

	[SerializeField]
	private int _SpiralWayNum = 8;

	[SerializeField]
	private float _BetweenDelay = 0.05f;

	[SerializeField]
	private float _ShiftAngle = -5f;

	public bool _IsReverse;

	private int _bulletNum = 20;

	[SerializeField]
	private int _totalWay = 1;

	private int spiralWayIndex;

	public Vector3 _BulletScale = new Vector3(1f, 1f, 1f);

	public override void Shoot()
	{
		StartCoroutine(OnSpiralMultiShoot());
	}

	private IEnumerator OnSpiralMultiShoot()
	{
		OnStartShoot();
		_bulletNum = GetBulletAmount();
		// With 8 arms, the arms are 45 degrees apart.
		float spiralWayShiftAngle = 360f / _SpiralWayNum;
		spiralWayIndex = 0;
		for (int a = 0; a < _totalWay; a++)
		{
			for (int i = 0; i < _bulletNum; i++)
			{
				if (_SpiralWayNum <= spiralWayIndex)
				{
					spiralWayIndex = 0;
					if (0f < _BetweenDelay)
					{
						yield return StartCoroutine(UbhUtil.WaitForSeconds(_BetweenDelay));
					}
				}
				GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
				if (bullet == null)
				{
					// Leaves only the inner loop for this pass.
					break;
				}
				bullet.transform.position = GetGunPos();
				bullet.transform.localScale = _BulletScale;
				// The integer division makes the shift grow once per full ring of arms. With 8
				// arms and a shift of -5, bullet 9 lands at _StartAngle + 45 - 5.
				float angle = _StartAngle + spiralWayShiftAngle * spiralWayIndex + _ShiftAngle * Mathf.Floor((float)(i / _SpiralWayNum));
				Bullet bl = bullet.GetComponent<Bullet>();
				bl.RegisterInScene();
				ConfigBullet(bl);
				Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
				Vector3 pos = GetGunPos() + direction;
				bl.FireTowardTarget(pos);
				OnBulletAppear();
				spiralWayIndex++;
			}
			yield return Yielders.Get(m_FireRate);
		}
		// Flipping both values after each shot makes consecutive shots spiral in opposite
		// directions.
		if (_IsReverse)
		{
			_StartAngle *= -1f;
			_ShiftAngle *= -1f;
		}
		OnShotDone();
	}
}
