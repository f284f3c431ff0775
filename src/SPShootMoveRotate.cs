/*
 * Fires bullets one at a time, m_FireRate apart, handing each bullet the direction toward _GunDir
 * plus an optional random offset on X or Y. The bullet receives the timing window _TimeStart to
 * _TimeEnd and the camera-follow flag.
 */
using System.Collections;
using UnityEngine;

public class SPShootMoveRotate : ShootPattern
{
	public Transform _GunDir;

	public bool _IsRangeX;

	public bool _IsRangeY;

	public float _RangeDelta;

	public float _TimeStart;

	public float _TimeEnd;

	public override void Shoot()
	{
		StartCoroutine(OnShoot());
	}

	private IEnumerator OnShoot()
	{
		OnStartShoot();
		int _BulletNum = GetBulletAmount();
		for (int i = 0; i < _BulletNum; i++)
		{
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			bullet.transform.position = GetGunPos();
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			Vector3 _Range = Vector3.zero;
			// The offset is drawn from minus to plus _RangeDelta on one axis.
			if (_IsRangeX)
			{
				_Range = new Vector3(UnityEngine.Random.Range(0f - _RangeDelta, _RangeDelta), 0f, 0f);
			}
			// Checked after X, so when both flags are set the Y offset replaces the X offset.
			if (_IsRangeY)
			{
				_Range = new Vector3(0f, UnityEngine.Random.Range(0f - _RangeDelta, _RangeDelta), 0f);
			}
			bl.OnMoveRotate(GetFireDirection(), _Range);
			bl.SetFollowMoveRotate(_TimeStart, _TimeEnd);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return new WaitForSeconds(m_FireRate);
		}
		OnShotDone();
	}

	/// <summary>
	/// Points from the gun toward the _GunDir transform; _GunDir must be assigned.
	/// </summary>
	public override Vector3 GetFireDirection()
	{
		return _GunDir.position - GetGunPos();
	}
}
