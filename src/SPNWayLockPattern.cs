/*
 * Aims an N-way spread by setting its center angle from the fire direction before each shot
 * starts.
 */
using UnityEngine;

public class SPNWayLockPattern : SPNWayPattern
{
	public override void Shoot()
	{
		Vector3 fireDirection = GetFireDirection();
		_CenterAngle = Utilss.AngleBetweenVectors(Vector3.up, fireDirection);
		base.Shoot();
	}
}
