using System.Collections;
using UnityEngine;

/// <summary>
/// Fires a single spiral: each bullet is turned _ShiftAngle further from the fire direction plus
/// _StartAngle, with _BetweenDelay between bullets. The fire direction is read once per shot. With
/// _IsReverse set, successive shots sweep the opposite way.
/// </summary>
public class SPSpiralShoot : ShootPattern
{
	[SerializeField]
	private float _StartAngle;

	public bool _IsReverse;

	[SerializeField]
	private float _ShiftAngle = 5f;

	[SerializeField]
	private float _BetweenDelay = 0.2f;

	public Vector3 _BulletScale = new Vector3(1f, 1f, 1f);

	public override void Shoot()
	{
		StartCoroutine(OnSpiralShooting());
	}

	private IEnumerator OnSpiralShooting()
	{
		OnStartShoot();
		int _bulletNum = GetBulletAmount();
		// Read once, so the spiral stays anchored to the direction at the start of the shot even
		// if the gun turns.
		float fireAngle = Utilss.AngleBetweenVectors(Vector3.up, GetFireDirection());
		for (int i = 0; i < _bulletNum; i++)
		{
			// No wait before the first bullet, so a shot of n bullets takes n - 1 delays.
			if (0 < i && 0f < _BetweenDelay)
			{
				yield return StartCoroutine(UbhUtil.WaitForSeconds(_BetweenDelay));
			}
			GameObject bullet = SpriteManager.Instance.SpawnPool(m_BulletInfo.bulletName);
			if (bullet == null)
			{
				break;
			}
			bullet.transform.position = GetGunPos();
			bullet.transform.localScale = _BulletScale;
			// With a shift of 5, bullet 4 is aimed at fireAngle + _StartAngle + 20.
			float angle = fireAngle + _StartAngle + _ShiftAngle * i;
			Bullet bl = bullet.GetComponent<Bullet>();
			bl.RegisterInScene();
			ConfigBullet(bl);
			Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
			Vector3 pos = GetGunPos() + direction;
			bl.FireTowardTarget(pos);
			OnBulletAppear();
		}
		// Negating both values mirrors the next shot around the fire direction.
		if (_IsReverse)
		{
			_StartAngle *= -1f;
			_ShiftAngle *= -1f;
		}
		OnShotDone();
	}
}
