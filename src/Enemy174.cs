/*
 * Runs a tower enemy that descends at increasing speed while transforming. It fires two weapon
 * parts in turn, each followed by a wait equal to its attack speed. It shakes the camera when it
 * starts dying.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
using Facebook.MiniJSON;
using System.Collections.Generic;
public class Enemy174 : Enemy {
	private float _TimeAttack1 = 3f;
	private float _TimeAttack2 = 3f;
	private bool _enableShot = true;

	private void Awake() {
		Init();
		IsAI = true;
		m_EnemyType = EnemyType.TOWER;
		m_TargetType = IngameType.MAIN_FIGHTER;
	}

	void Start() {
		_TimeAttack1 = m_MainParts[0].GetAttackSpeed();
		_TimeAttack2 = m_MainParts[1].GetAttackSpeed();
	}

	public override void Battlecry() {
		base.Battlecry();
		_enableShot = true;
		GetFSM ().ChangeState (CharacterTransformState.Instance);
	}

	public override void OnTransforming()
	{
		base.OnTransforming();

		// Speed rises by acceleration times frame time and is clamped between base and max speed
		// before the enemy moves down by speed times frame time.
		m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
		m_Speed = Mathf.Clamp(m_Speed, m_BaseSpeed, m_MaxSpeed);
		transform.position -= new Vector3(0, m_Speed * Time.deltaTime, 0);

	}


    public override void OnWeaponRunning() {
        if (IsHoldingFire) return;
        Transform cam = GameManager.Instance.GetMainCamera().transform;
        // Fire holds until the enemy is no more than 8.7 units above the camera.
        if (transform.position.y > cam.position.y + 8.7f) {
            return;
        }
        if (_enableShot) StartCoroutine(ShotBehaviour());

    }

    private IEnumerator ShotBehaviour() {
        _enableShot = false;
		// Part 0 fires at once, with no opening delay; the full cycle is the two attack speeds
		// added together.
		m_MainParts[0].Fire();
		yield return Yielders.Get(_TimeAttack1);
		m_MainParts[1].Fire();
		yield return Yielders.Get(_TimeAttack2);
        _enableShot = true;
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
