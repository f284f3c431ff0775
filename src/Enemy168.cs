/*
 * Runs a tower enemy that slides downward while transforming. It fires three weapon parts at once
 * after a 0.5 s delay and repeats at the first part's attack speed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
using Facebook.MiniJSON;
using System.Collections.Generic;
public class Enemy168 : Enemy {
	private float _TimeAttack = 4f;
	private float _FireRate = 1f;
	private bool _enableShot = true;
	private float _delay = 0.5f;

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

	public override void OnTransforming()
	{
		base.OnTransforming();

		// Speed grows by acceleration per second and stays between base and max speed. For
		// example, with base 1, acceleration 2 and max 3, a 0.5 s frame raises speed to 2 and
		// moves the enemy down 1 unit.
		m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
		m_Speed = Mathf.Clamp(m_Speed, m_BaseSpeed, m_MaxSpeed);
		transform.position -= new Vector3(0, m_Speed * Time.deltaTime, 0);
	}

	/// <summary>
	/// The interval is refreshed after the parts are rebuilt, overriding the value read in Start.
	/// </summary>
	public override void InitWeaponPart(PartInfo[] partInfos, int level) {
		base.InitWeaponPart (partInfos, level);
		_TimeAttack = m_MainParts[0].GetAttackSpeed();
	}

	void OnBreakShield()
	{
		// Re-enabling the collider lets hits reach the enemy again.
		m_Collider.enabled = true;
	}

	public override void OnStartDead()
	{
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}

	public override void OnWeaponRunning() {
		if (IsHoldingFire) return;
		// There is no camera-height check here; IsReadyToShoot alone decides whether the enemy
		// fires.
		if (!IsReadyToShoot())
			return;

		if (_enableShot) StartCoroutine(ShotBehaviour());

	}

	private IEnumerator ShotBehaviour() {
		_enableShot = false;
		yield return Yielders.Get(_delay);
		m_MainParts[0].Fire();
		m_MainParts[1].Fire();
		m_MainParts[2].Fire();
		yield return Yielders.Get (_TimeAttack);
		_enableShot = true;
	}


}
