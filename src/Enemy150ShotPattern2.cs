/*
 * Fires rows of _WayNum bullets fanned _BetweenAngle degrees apart and aimed at the player,
 * pausing _NextLineDelay between rows. The total comes from GetBulletAmount, so the last row can
 * be partial. The public _CenterAngle is replaced from the player direction before each use.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Enemy150ShotPattern2 : ShootPattern 
{
	[SerializeField]private int _WayNum = 5;
	[Range(0, 360)]public float _CenterAngle = 180f;
	[Range(0, 360)][SerializeField]private float _BetweenAngle = 10f;
	[SerializeField] private float _NextLineDelay = 0.1f;

	public override void Shoot ()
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
			// Odd way counts keep the centre. With 4 ways and 10 degrees between them, the base is
			// the centre minus 5.
			float baseAngle = (_WayNum % 2 == 0) ? _CenterAngle - (_BetweenAngle / 2) : _CenterAngle;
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

	public override Vector3 GetFireDirection()
	{
		return AIController.Instance.GetPlayerPosition() - transform.position;
	}
}
