using System.Collections;
using UnityEngine;

/// <summary>
/// Fires bullets one at a time, m_FireRate apart, all aimed at the world position of _TargetDirect.
/// Each bullet starts at the current gun position, so bullets converge on that point wherever the
/// gun is. The count is fixed in Start.
/// </summary>
public class SPStraight : ShootPattern
{
	public Transform _TargetDirect;

	public Vector3 _BulletScale = new Vector3(1f, 1f, 1f);

	private int _bulletNum;

	private void Start()
	{
		// Cached once, so later changes to the bullet amount do not reach this pattern.
		_bulletNum = GetBulletAmount();
	}

	public override void Shoot()
	{
		StartCoroutine(OnStraightShoot2());
	}

	private IEnumerator OnStraightShoot2()
	{
		OnStartShoot();
		for (int i = 0; i < _bulletNum; i++)
		{
			Vector3 pos = GetGunPos();
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = pos;
			go.transform.localScale = _BulletScale;
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			// _TargetDirect must be assigned; its position is read at the moment each bullet
			// fires.
			bl.FireTowardTarget(_TargetDirect.position);
			bl.FollowCamera(m_BulletInfo.isFollowingCamera);
			OnBulletAppear();
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
