/*
 * Shielded medium enemy with a fixed firing cycle. It keeps its collider off until the shield
 * breaks and follows a random sampled DOTween path, sometimes after a fly-in. ShotBehaviour waits
 * _delay, plays the looping shoot animation, fires parts 0 and 1, then waits _TimeAttack1. It then
 * fires part 2 or part 3 in turn and waits that part's time plus _FireRate before setting
 * _enableShot again. Battlecry starts a cycle directly. OnWeaponRunning starts a new one whenever
 * the flag is set and the enemy is ready to shoot.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MirzaBeig.VFX;
using UnityEngine;

public class Enemy129 : Enemy
{
	
	public WeaponEnemyShield m_Shield;
	
	public DOTweenPath[] paths;

	private bool _IsChangeSpeed;

	/// <summary>
	/// Toggles between 0 and 1 so parts 2 and 3 alternate across cycles.
	/// </summary>
	float _index;

	[SerializeField] private float _TimeAttack1 = 4;
	[SerializeField] private float _TimeAttack2 = 4;
	[SerializeField] private float _TimeAttack3 = 4;
	[SerializeField] float _FireRate = 1.0f;
	
	bool _enableShot = true;

	/// <summary>
	/// Wait at the start of each cycle, before parts 0 and 1 fire.
	/// </summary>
	float _delay = 1.0f;
	void Awake()
	{
	    Init();
	    IsAI = true;
	    m_EnemyType = EnemyType.MEDIUM;
	    m_TargetType = IngameType.MAIN_FIGHTER;
	    
	    FollowCamera(true);
			
	    GetFSM().ChangeState(CharacterWaitState.Instance);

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
	    
	    
	    // Part 0's shot end switches the shoot animation back to looping idle. This line needs
	    // m_MainParts filled before InitSpecification runs.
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
		_enableShot = true;


		SetMovePath(true);

		float MoveSpeed = GameManager.Instance.GetMainCamera().transform.position.y;

		int rand = UnityEngine.Random.Range(0, paths.Length);
		Transform _tranff = Instantiate(paths[rand].transform,Vector3.zero + paths[rand].transform.localPosition,Quaternion.identity);
		Vector3[] ss = _tranff.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
		Destroy(_tranff.gameObject);

		OnMovePathSetup(MoveSpeed,ss,false);

		FollowCamera(true);
		m_Shield.ActiveStandalone(m_MaxHp/2);

		StartCoroutine(ShotBehaviour());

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
	    
	    // Both ranges are ints, so x is -3 to 2 and y is 3, 4 or 5.
	    m_AppearingOffsetPos = new Vector3(
		    UnityEngine.Random.Range(-3, 3),
		    UnityEngine.Random.Range(3, 6),0);
	    _IsChangeSpeed = false;

	}
	
	public override void OnAppearing()
	{
		base.OnAppearing();

		Vector3 mainCamPos = GameManager.Instance.GetMainCamera().transform.position;
		// One-time slow start once below camera y + 11: speed 3, acceleration 1, max speed 5 to 7.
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
	
	public override void OnStartDead()
	{
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}

	
	public override void OnWeaponRunning()
	{
		if (IsHoldingFire)
			return;
		if (!this.IsReadyToShoot())
		{
			return;
		}

		// The coroutine clears _enableShot before its first yield, so a cycle started here never
		// overlaps another started here.
		if (_enableShot)
		{
			StartCoroutine(ShotBehaviour());
		}
	}
	
	IEnumerator ShotBehaviour()
	{
		_enableShot = false;
		yield return Yielders.Get(_delay);
		GetImageController().PlayAnimation("shoot", true);
		m_MainParts[0].Fire();
		m_MainParts[1].Fire();
		// With the default values, a cycle spans 1 + 4 + (4 + 1) = 10 in waits.
		yield return Yielders.Get(_TimeAttack1);
		if (_index == 0)
		{
			m_MainParts[2].Fire();
			_index = 1;
			yield return Yielders.Get(_TimeAttack2 + _FireRate);
		}
		else
		{
			m_MainParts[3].Fire();
			_index = 0;
			yield return Yielders.Get(_TimeAttack3 + _FireRate);
		}
			
		_enableShot = true;
	}
	
}
