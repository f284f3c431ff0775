/*
 * Runs a tower turret that descends while transforming, turns its gun toward the player on each
 * running frame, and fires one weapon part after a short prefire effect. OnRunning calls
 * OnFacingGunToPlayer, which sets both the gun rotation and m_Direction. ShotBehaviour repeats at
 * the part's attack speed, gated by _enableShot.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
using Facebook.MiniJSON;
using System.Collections.Generic;
public class Enemy175: Enemy {
	/// <summary>
	/// This is the gun transform that is rotated to aim, and aim vectors are measured from its
	/// position.
	/// </summary>
	public Transform _GunTop;
	private float _TimeAttack = 3f;
	private bool _enableShot = true;
	private void Awake() {
		Init();
		IsAI = true;
		m_EnemyType = EnemyType.TOWER;
		m_TargetType = IngameType.MAIN_FIGHTER;
	}

	void Start() {
		_TimeAttack = m_MainParts[0].GetAttackSpeed();
	}

	public override void Battlecry() {
		base.Battlecry();
		_enableShot = true;
		GetFSM ().ChangeState (CharacterTransformState.Instance);
	}

	public override void OnRunning()
	{
		base.OnRunning();
		OnFacingGunToPlayer();
	}

	public override void OnTransforming()
	{
		base.OnTransforming();

		m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
		m_Speed = Mathf.Clamp(m_Speed, m_BaseSpeed, m_MaxSpeed);
		transform.position -= new Vector3(0, m_Speed * Time.deltaTime, 0);

	}


    public override void OnWeaponRunning() {
        if (IsHoldingFire) return;
        Transform cam = GameManager.Instance.GetMainCamera().transform;
        if (transform.position.y > cam.position.y + 8.7f) {
            return;
        }
        if (_enableShot) StartCoroutine(ShotBehaviour());

    }

    private IEnumerator ShotBehaviour() {
        _enableShot = false;
		m_MainParts[0].PlayPrefireEffect();
		// The prefire effect plays for 0.3 s before the shot, so a cycle lasts 0.3 s plus the
		// attack speed, e.g. 2.3 s at a speed of 2.
		yield return Yielders.Get(0.3f);
		m_MainParts[0].StopPrefireEffect();
		m_MainParts[0].Fire();
		yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }


	public override void OnFacingGunToPlayer()
	{
		// Aim
		Vector3 aimDirection = AIController.Instance.GetPlayerPosition() - _GunTop.position;
		// z is zeroed so the aim stays in the 2D plane and normalizing gives a flat unit
		// direction.
		aimDirection.z = 0;
		m_Direction = aimDirection.normalized;
		// The angle is measured from straight down and applied as the gun's local z rotation.
		float aimAngle = Utilss.AngleBetweenVectors (aimDirection.normalized, Vector3.down);
		_GunTop.transform.localEulerAngles = new Vector3(0, 0, aimAngle);
	}

	public override void OnStartDead()
	{
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}

	public override void Dead()
	{
		base.Dead();
		StopCoroutine (ShotBehaviour ());
	}
}
