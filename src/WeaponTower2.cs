/*
 * Tower weapon that always aims straight at the player. It plays a prefire effect shortly before
 * each shot and stops it when it fires.
 */
using MirzaBeig.VFX;
using UnityEngine;

public class WeaponTower2 : MainPart {

	public float m_PreEffectTime = 0.7f;

	public override void OnReloading()
	{		
		bool _preEffectSpawned = false;

		if (this.m_CurrentReloadTime > m_PreEffectTime)
		{
			_preEffectSpawned = true;
		}

		base.OnReloading();

		// Fires once per reload, on the frame the reload time crosses below m_PreEffectTime: 0.8
		// before and 0.6 after plays the effect.
		if (_preEffectSpawned && this.m_CurrentReloadTime < m_PreEffectTime)
		{
			this.PlayPrefireEffect();
		}
	}
	
	public override void Fire()
	{
		base.Fire();
		StopPrefireEffect();
	}

	public override Vector3 GetFireDirection()
	{
		Vector3 _firingPos = transform.position;
		Vector3 _playerPos = AIController.Instance.GetPlayerPosition();
		
		return (_playerPos - _firingPos).normalized;
	}
}
