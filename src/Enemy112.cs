/*
 * A medium enemy with the path-or-appear entry but without the shrink, fade and collider-off zoom,
 * which fires a two-stage volley. Awake parks it in the wait state. Battlecry re-enables shooting,
 * samples a random path and flips between the appear state and the path state. ShotBehaviour runs
 * whenever fire is not held and no cycle is pending. Outside easy mode, parts 0 and 1 show a
 * prefire effect for 0.4 seconds, fire, and wait; then part 2 fires and the cycle waits again. On
 * easy mode only part 2 fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Enemy112 : Enemy
{
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed;

	/// <summary>
	/// These are serialized defaults. Start overwrites both with the attack speeds of parts 0 and
	/// 2, so three parts are needed.
	/// </summary>
	[SerializeField]
	private float _TimeAttack1 = 3f;
	[SerializeField]
	private float _TimeAttack2 = 5f;
	[SerializeField]
	private float _FireRate = 2f;
	
	private bool _enableShot = true;
	private void Awake()
	{
		Init();
		
		IsAI = true;
		m_EnemyType = EnemyType.MEDIUM;
		m_TargetType = IngameType.MAIN_FIGHTER;
		FollowCamera(true);
		
		GetFSM().ChangeState(CharacterWaitState.Instance);
	}
	
	private void Start()
	{
		_TimeAttack1 = m_MainParts[0].GetAttackSpeed();
		_TimeAttack2 = m_MainParts[2].GetAttackSpeed();
	}
	
	public override void Battlecry()
	{
		base.Battlecry();
		
		_enableShot = true;
		
		SetMovePath(true);
		float cameray = GameManager.Instance.GetMainCamera().transform.position.y;
		int pathType = Random.Range (0, paths.Length);
		Transform path = Instantiate(paths[pathType].transform, Vector3.zero + paths[pathType].transform.localPosition, Quaternion.identity);
		// The path clone exists only to sample points at 10 subdivisions per segment, and is
		// destroyed right after.
		Vector3[] traficPathvector = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10); // DOTweenPath 의 경우
		Destroy (path.gameObject);
		OnMovePathSetup(cameray, traficPathvector);
		
		FollowCamera(true);
		if (Random.Range (0, 2) == 0)
		{
			GetFSM().ChangeState (CharacterAppearState.Instance);
		}
		else
		{
			GetFSM().ChangeState (CharacterMovePathState.Instance);
		}
	}
	
	public override void OnStartAppear()
	{
		base.OnStartAppear();
		// The float overload includes both ends, so y can be any value from 2.5 to 6, while x
		// stays an integer from -3 to 2.
		m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(2.5f, 6f), 0f);
		
		_IsChangeSpeed = false;
	}
	
	public override void OnAppearing()
	{
		base.OnAppearing ();
		
		float mainCamY = GameManager.Instance.GetMainCamera().transform.position.y;
		if (this.transform.position.y < mainCamY + 11f && _IsChangeSpeed == false)
		{
			_IsChangeSpeed = true;
			m_Speed = 3f;
			m_Acceleration = 1f;
			// This runs once per appearance; the max speed becomes 5 to 7.
			m_MaxSpeed = Random.Range(5, 8);
		}
		
		m_MovingTargetPos = GameManager.Instance.GetMainCamera().transform.position + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0f;
		
		Vector3 delta = moveToTarget(m_MovingTargetPos);
		
		this.transform.position += delta;
		
		if (m_MovingTargetPos == this.transform.position)
		{
			IsHoldingFire = false;
			
			m_Speed = m_BaseSpeed;
			m_MaxSpeed = m_BaseMaxSpeed;
			m_Acceleration = m_BaseAccelerationSpeed;
			GetFSM().ChangeState(CharacterMovePathState.Instance);
		}
	}

	public override void Fire()
	{
		base.Fire();
	}
	
	public override void OnWeaponRunning()
	{
		// Unlike some other path enemies, there is no zoom or camera-height check, so shooting can
		// start as soon as fire is released.
		if (IsHoldingFire == true) return;
		
		if(_enableShot)
			StartCoroutine(ShotBehaviour());
	}
	
	IEnumerator ShotBehaviour()
	{
		_enableShot = false;
		// Example outside easy mode, with attack speeds of 3 and 5: prefire 0.4 s, parts 0 and 1
		// fire, wait 3 s, part 2 fires, wait 5 s. That is 8.4 s per cycle.
		if (GameManager.Instance.GetCurrentGameMode() != GameMode.EASY)
		{
			m_MainParts[0].PlayPrefireEffect();
			m_MainParts[1].PlayPrefireEffect();
			
			// The prefire effect plays for this 0.4-second pause before parts 0 and 1 shoot.
			yield return Yielders.Get(0.4f);
			
			m_MainParts[0].StopPrefireEffect();
			m_MainParts[1].StopPrefireEffect();
			
			
			m_MainParts[0].Fire();
			m_MainParts[1].Fire();
			
			yield return Yielders.Get(_TimeAttack1);
		}
		// This runs on every mode, so easy mode still fires part 2 each cycle.
		m_MainParts[2].Fire();
		
		yield return Yielders.Get(_TimeAttack2);

		_enableShot = true;
	}
	
	public override void OnStartDead()
	{
		// With _enableShot cleared, OnWeaponRunning starts no new cycle once death begins.
		_enableShot = false;

		StopCoroutine(ShotBehaviour());
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}
}
