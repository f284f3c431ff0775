/*
 * Tower enemy whose gun mount eases toward the player each frame, but only while its tower weapon
 * is not mid-shot.
 */
using UnityEngine;

public class Enemy126 : Enemy
{
	public WeaponTower2 _WeaponTower2;

	public Transform _GunShotParent;
	
	void Awake () {
		Init ();
		IsAI = true;
		m_EnemyType = EnemyType.TOWER;
		m_TargetType = IngameType.MAIN_FIGHTER;
	}

	public override void OnRunning () {
		base.OnRunning ();
		if(this._WeaponTower2.IsFinishedShoot)
		{
			this.RotateGun();
		}
	}

	void RotateGun()
	{
		Vector3 player = AIController.Instance.GetPlayerPosition();
		Vector3 direction = player - _GunShotParent.position;
		float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector2.down);
		// Slerp by deltaTime * 6 closes a share of the gap each frame: about a tenth at 60 fps.
		// This gives a smooth turn instead of a snap.
		_GunShotParent.rotation = Quaternion.Slerp (_GunShotParent.rotation, Quaternion.Euler (0, 0, angle), Time.deltaTime * 6);
	}
 
	public override void OnStartDead()
	{
		base.OnStartDead ();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}
}
