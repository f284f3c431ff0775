/*
 * Fires pooled bullets from randomly picked spawn points, turning each along the vector from that
 * point to the direction transform with the same index. The coroutine stores the pick in
 * _IndexGunPos before the overridden GetFireDirection reads it, so _GunDir needs at least as many
 * entries as _GunPos.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BossMini5ShotPatern3 : ShootPattern 
{
	public Transform[] _GunDir;
	public Transform[] _GunPos;
	public bool _IsRangeX;
	public bool _IsRangeY;
	public float _RangeDelta;
	public float _TimeStart;
	public float _TimeEnd;

	private int _IndexGunPos;

	public override void Shoot ()
	{
		StartCoroutine(OnShoot());
	}

	IEnumerator OnShoot()
	{
		OnStartShoot();
		int _BulletNum = GetBulletAmount();
		for (int i = 0; i < _BulletNum; i++)
		{
			_IndexGunPos = Random.Range(0, _GunPos.Length);
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			bullet.transform.position = _GunPos[_IndexGunPos].position;
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);

			Vector3 _Range = Vector3.zero;
			// The offset is on one axis, within ±_RangeDelta. If both flags are set, the Y branch
			// runs last and replaces the X offset.
			if (_IsRangeX)
			{
				_Range = new Vector3(Random.Range(-_RangeDelta, _RangeDelta), 0, 0);
			}
			if (_IsRangeY)
			{
				_Range = new Vector3(0, Random.Range(-_RangeDelta, _RangeDelta), 0);
			}
			bl.OnMoveRotate(GetFireDirection(), _Range);
			bl.SetFollowMoveRotate(_TimeStart, _TimeEnd);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return new WaitForSeconds(m_FireRate);
		}
		OnShotDone();
	}

	public override Vector3 GetFireDirection()
	{
		return (_GunDir[_IndexGunPos].position - _GunPos[_IndexGunPos].position);
	}
}
