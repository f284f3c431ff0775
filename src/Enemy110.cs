/*
 * A medium enemy that enters like the other path enemies but also turns itself 180 degrees on
 * Battlecry, and fires two volleys in strict alternation. Awake parks it in the wait state until
 * Battlecry picks appear or path movement. OnWeaponRunning starts ShotBehaviour only when fire is
 * not held, the zoom has ended, the enemy is within 8.5 units above the camera and no cycle is
 * pending. Each cycle flips _type, fires part 0 alone or parts 1 and 2 together, and waits that
 * volley's attack speed before the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Enemy110 : Enemy
{
	/// <summary>
	/// Starts at 1, so the first flip in ShotBehaviour gives 0 and the first volley comes from part
	/// 0.
	/// </summary>
	private int _type = 1;

	private float _TimeAttack1 = 3f;
	private float _TimeAttack2 = 3f;
	
	
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed;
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
		// Needs at least two parts here. Volley type 1 later uses a third part.
		_TimeAttack1 = m_MainParts[0].GetAttackSpeed();
		_TimeAttack2 = m_MainParts[1].GetAttackSpeed();
	}

	public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
	{
		base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);
		
		speed = 0f;
		maxSpeed = 0f;

		// Re-enables shooting whenever the spec is applied.
		_enableShot = true;
	}

	public override void Battlecry()
	{
		base.Battlecry();

		_enableShot = true;
		
		FollowCamera(true);
		
		SetMovePath(true);
		float cameray = GameManager.Instance.GetMainCamera().transform.position.y;
		int pathType = Random.Range (0, paths.Length);
		Transform path = ((Transform)Instantiate(paths[pathType].transform, Vector3.zero + paths[pathType].transform.localPosition, Quaternion.identity));

		Vector3[] traficPathvector = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10); // DOTweenPath 의 경우
		Destroy (path.gameObject);
		OnMovePathSetup(cameray, traficPathvector);
		// The enemy is turned a half circle around z.
		this.transform.localEulerAngles = new Vector3 (0f, 0f, 180f);
		_IsZoom = true;
		m_Collider.enabled = false;
		this.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		if (m_Image.m_SpriteRenderer != null)
			m_Image.m_SpriteRenderer.color = new Color (1f, 1f, 1f, 0.5f);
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
		// Integer ranges give an x of -3 to 2 and a y of 3 to 5 above the camera.
		m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(3, 6), 0f);
		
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
			// This runs once per appearance; the max speed becomes 6, 7 or 8, a higher floor than
			// the other path enemies.
			m_MaxSpeed = Random.Range(6, 9);
		}

		m_MovingTargetPos = GameManager.Instance.GetMainCamera().transform.position + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0f;

		Vector3 delta = moveToTarget(m_MovingTargetPos);

		this.transform.position += delta;
        
		// Exact equality: the base speeds come back only once the enemy sits on the target.
		if (m_MovingTargetPos == this.transform.position)
		{
			IsHoldingFire = false;

			m_Speed = m_BaseSpeed;
			m_MaxSpeed = m_BaseMaxSpeed;
			m_Acceleration = m_BaseAccelerationSpeed;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
	}

	
	public override void OnRunning()
	{
		base.OnRunning();

		Zoom ();
	}

	public override void OnWeaponRunning()
	{
		if (IsHoldingFire == true) return;
		if (_IsZoom) 
			return;

		Transform mainCam = GameManager.Instance.GetMainCamera().transform;
		
		// Volleys wait until the enemy is no more than 8.5 units above the camera.
		if (this.transform.position.y > mainCam.position.y + 8.5f)
			return;
		
		if(_enableShot)
			StartCoroutine(ShotBehaviour());

	}

	IEnumerator ShotBehaviour()
	{

		// Example: 1 → 0 fires part 0 and waits _TimeAttack1. The next cycle goes 0 → 1, fires
		// parts 1 and 2 together and waits _TimeAttack2.
		_type = _type == 1 ? 0 : 1;
		_enableShot = false;
		float _TimeAttack = _TimeAttack1;
		if(_type == 0)
		{
			_TimeAttack = _TimeAttack1;

			m_MainParts[0].Fire();
		}
		else if(_type == 1)
		{
			_TimeAttack = _TimeAttack2;
			
			m_MainParts[1].Fire();
			m_MainParts[2].Fire();
		}
		
		// _enableShot stays false during this wait, so OnWeaponRunning cannot overlap cycles.
		yield return Yielders.Get(_TimeAttack);
		
		_enableShot = true;
	}
	
	public override void OnStartDead()
	{
		// With _enableShot cleared, OnWeaponRunning starts no new cycle during death.
		_enableShot = false;
		StopCoroutine(ShotBehaviour());
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}
}
