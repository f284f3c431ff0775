using System.Collections;
using UnityEngine;

/// <summary>
/// Fires bullets one at a time, m_FireRate apart, each turned m_ShiftAngle further than the
/// previous one. The step index is a field that is never reset, so the rotation continues from
/// where the last shot ended.
/// </summary>
public class SPRotatingShoot : ShootPattern
{
	public float m_StartAngle;

	public float m_ShiftAngle = 10f;

	private float m_Angle;

	private int m_CurrentAngleIndex;

	public override void Shoot()
	{
		// Overwrites any inspector value, so every shot starts from 60 degrees.
		m_StartAngle = 60f;
		OnStartShoot();
		StartCoroutine(OnRotatingShoot());
	}

	private IEnumerator OnRotatingShoot()
	{
		int _bulletNum = GetBulletAmount();
		for (int i = 0; i < _bulletNum; i++)
		{
			// With m_Angle at 0, a shift of 10 and index 3, the angle is 60 + 30 = 90.
			Vector3 direction = Utilss.RotateVector(Vector3.up, m_StartAngle + m_Angle + m_ShiftAngle * m_CurrentAngleIndex);
			GameObject go = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			go.transform.position = GetGunPos();
			Bullet bl = go.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			// The target is offset from this object's own position rather than from the gun
			// position.
			bl.FireTowardTarget(direction + base.transform.position);
			OnBulletAppear();
			m_CurrentAngleIndex++;
			yield return Yielders.Get(m_FireRate);
		}
		OnShotDone();
	}
}
