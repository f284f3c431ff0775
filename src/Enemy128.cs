/*
 * Shielded medium enemy that picks at random between two twin-gun volleys. The body collider stays
 * off until the shield part's destroy event. Battlecry follows a randomly chosen, sampled DOTween
 * path, sometimes after a fly-in. Each frame, once the ship is no higher than camera y + 8,
 * OnWeaponRunning starts ShotBehaviour if _enableShot is set. The coroutine clears the flag, fires
 * parts 0 and 1 or parts 2 and 3, waits that pair's attack time, then sets the flag again.
 * OnStartDead stops any volley in progress.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MirzaBeig.VFX;
using UnityEngine;

public class Enemy128 : Enemy
{
	
	public WeaponEnemyShield m_Shield;
	
	public DOTweenPath[] paths;

	private bool _IsChangeSpeed;

	/// <summary>
	/// Volley choice: 0 fires parts 0 and 1, 1 fires parts 2 and 3.
	/// </summary>
	int _type;

	/// <summary>
	/// Defaults only; Start and InitWeaponPart replace them with the parts' attack speeds.
	/// </summary>
	private float _TimeAttack1 = 4;
	private float _TimeAttack2 = 5;
	float _FireRate = 1.0f;
	
	bool _enableShot = true;

	/// <summary>
	/// Kept so OnStartDead can stop a running volley.
	/// </summary>
	Coroutine _shotCoroutine;
	void Awake()
	{
	    Init();
	    IsAI = true;
	    m_EnemyType = EnemyType.MEDIUM;
	    m_TargetType = IngameType.MAIN_FIGHTER;
	    
	    FollowCamera(true);
			
	    // Holds in the wait state until Battlecry chooses appear or path movement.
	    GetFSM().ChangeState(CharacterWaitState.Instance);

	}


	void Start()
	{
		// Parts 0 and 2 must already exist when Start runs.
		_TimeAttack1 = m_MainParts[0].GetAttackSpeed();
		_TimeAttack2 = m_MainParts[2].GetAttackSpeed();

	}
	
	public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
	{
	    base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);
	    m_Shield.init(31, level, 1, 0, 0, this);
	    m_Shield.SetSize(2);

	    m_Shield.onDestroyEvent += () =>
	    {
		    OnBreakShield();
	    };

	    this.m_Collider.enabled = false;
	}

	public override void InitWeaponPart(PartInfo[] partInfos, int level)
	{
		base.InitWeaponPart(partInfos, level);
		_TimeAttack1 = m_MainParts[0].GetAttackSpeed();
		
		// Returns the sprite to looping idle after part 0's shot.
		m_MainParts[0].onShootDoneEvent += () =>
		{
			GetImageController().PlayAnimation("idle", true);
		};
	}

	private void OnBreakShield()
	{
	    this.m_Collider.enabled = true;
	}

	public override void Battlecry()
	{
		base.Battlecry();
		
		// Each of the four parts stops its prefire effect when its shot ends, so Battlecry needs
		// at least four main parts.
		m_MainParts[0].onShootDoneEvent += () =>
		{
			m_MainParts[0].StopPrefireEffect();
		};
		m_MainParts[1].onShootDoneEvent += () =>
		{
			m_MainParts[1].StopPrefireEffect();

		};

		m_MainParts[2].onShootDoneEvent += () =>
		{
			m_MainParts[2].StopPrefireEffect();

		};
		m_MainParts[3].onShootDoneEvent += () =>
		{
			m_MainParts[3].StopPrefireEffect();

		};
		
		// Re-armed so the first volley can start.
		_enableShot = true;

		SetMovePath(true);

		float MoveSpeed = GameManager.Instance.GetMainCamera().transform.position.y;

		int rand = UnityEngine.Random.Range(0, paths.Length);
		Transform _tranff = Instantiate(paths[rand].transform,Vector3.zero + paths[rand].transform.localPosition,Quaternion.identity);
		Vector3[] ss = _tranff.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
		Destroy(_tranff.gameObject);

		OnMovePathSetup(MoveSpeed,ss,false);

		FollowCamera(true);
		// Shield health is half the max HP, rounded down.
		m_Shield.ActiveStandalone(m_MaxHp/2);

		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			GetFSM().ChangeState(CharacterAppearState.Instance);
		}
		else
		{
			GetFSM().ChangeState(CharacterMovePathState.Instance);
		}
	}
	
	public override void OnStartAppear()
	{
	    base.OnStartAppear();
	    
	    // x is an int from -3 to 2; y is a float from 2.5 to 6.
	    m_AppearingOffsetPos = new Vector3(
		    UnityEngine.Random.Range(-3, 3),
		    UnityEngine.Random.Range(2.5f, 6f),0);
	    _IsChangeSpeed = false;

	}
	
	public override void OnAppearing()
	{
		base.OnAppearing();

		Vector3 mainCamPos = GameManager.Instance.GetMainCamera().transform.position;
		// Same one-time slow start as on entry: speed 3, acceleration 1, max speed 5 to 7.
		if (this.transform.position.y < mainCamPos.y + 11 && !_IsChangeSpeed)
		{
			_IsChangeSpeed = true;
			m_Speed = 3;
			m_Acceleration = 1;
			m_MaxSpeed = UnityEngine.Random.Range(5, 8);
		}

		m_MovingTargetPos = (mainCamPos + m_AppearingOffsetPos);
		m_MovingTargetPos.z = 0;

		Vector3 moveDistance = moveToTarget(m_MovingTargetPos);
		this.transform.position += moveDistance;
		if (m_MovingTargetPos == this.transform.position)
		{
			this.IsHoldingFire = false;
			m_Speed = m_BaseSpeed;
			m_MaxSpeed = m_BaseMaxSpeed;
			m_Acceleration = m_BaseAccelerationSpeed;
			
			GetFSM().ChangeState(CharacterMovePathState.Instance);
		}
	}

	public override void OnWeaponRunning()
	{
		if(IsHoldingFire) return;
		
		Transform mainCamera = GameManager.Instance.GetMainCamera().transform;
		// No volley starts while the ship is more than 8 units above the camera.
		if (this.transform.position.y > mainCamera.position.y + 8)
		{
			return;
		}
		if (_enableShot)
		{
			// StartCoroutine runs ShotBehaviour up to its first yield before returning, so
			// _enableShot is already false and the next frame starts nothing.
			_shotCoroutine = StartCoroutine(ShotBehaviour());
		}
	}
	
	IEnumerator ShotBehaviour()
	{
		// Int Range(0, 2) gives 0 or 1 with even odds, and the two branches cover both values.
		_type = UnityEngine.Random.Range(0, 2);
		_enableShot = false;
		float _TimeAttack = _TimeAttack1;
		if (_type == 0)
		{
			_TimeAttack = _TimeAttack1;
			m_MainParts[0].Fire();
			m_MainParts[1].Fire();
			m_MainParts[0].PlayPrefireEffect();
			m_MainParts[1].PlayPrefireEffect();
		}
		else if (_type == 1)
		{
			_TimeAttack = _TimeAttack2;
			m_MainParts[2].Fire();
			m_MainParts[3].Fire();
			m_MainParts[2].PlayPrefireEffect();
			m_MainParts[3].PlayPrefireEffect();
		}
			
		// The next volley cannot start until this pair's wait ends: _TimeAttack1 for type 0,
		// _TimeAttack2 for type 1.
		yield return Yielders.Get(_TimeAttack);
		_enableShot = true;
	}
	
	public override void OnStartDead()
	{
		// Clears the flag and stops the coroutine before death, so no volley starts and the flag
		// is not set again.
		_enableShot = false;
		if (_shotCoroutine != null)
		{
			StopCoroutine(_shotCoroutine);
			_shotCoroutine = null;
		}
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}
}
