/*
 * A medium enemy that enters either by gliding toward a random spot above the camera or by
 * following one of several DOTween paths, then fires in timed volleys. Battlecry samples a random
 * path, starts the enemy at half scale, half transparent and with no collider, and picks the
 * appear state or the move-path state by coin flip. OnAppearing slows the enemy once, when it
 * first comes within 11 units above the camera. When it reaches its target, OnAppearing restores
 * the base speeds and switches to the path state. OnWeaponRunning starts ShotBehaviour, and
 * _enableShot lets only one volley cycle be pending at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Enemy107 : Enemy
{
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed;

	private int _type;

	/// <summary>
	/// These are default cooldowns. Start replaces them with the attack speeds of parts 0 and 1, so
	/// at least two main parts must exist by then.
	/// </summary>
	private float _TimeAttack1 = 3f;
	private float _TimeAttack2 = 3f;

	/// <summary>
	/// False while a ShotBehaviour cycle waits out its cooldown. It becomes true again when the
	/// cycle ends, and on Battlecry.
	/// </summary>
	private bool _enableShot = true;

	private void Awake()
	{
		base.Init();
		IsAI = true;
		m_EnemyType = EnemyType.MEDIUM;
		m_TargetType = IngameType.MAIN_FIGHTER;
		FollowCamera(true);
	}

	private void Start()
	{
		_TimeAttack1 = m_MainParts[0].GetAttackSpeed();
		_TimeAttack2 = m_MainParts[1].GetAttackSpeed();
	}

	public override void Battlecry()
	{
		base.Battlecry();

		_enableShot = true;

		FollowCamera(true);

		SetMovePath(true);
		float cameray = GameManager.Instance.GetMainCamera().transform.position.y;
		int pathType = Random.Range (0, paths.Length);
		GameObject path = ((GameObject)Instantiate(paths[pathType].transform.gameObject, 
			Vector3.zero + paths [pathType].transform.localPosition, Quaternion.identity));
		path.transform.localScale = new Vector3 (1f, 1f, 1f);
		// The path prefab is cloned only to read its tween's draw points, sampled at 10
		// subdivisions per segment. The clone is destroyed at once, and the enemy moves along the
		// sampled points.
		Vector3[] traficPathvector = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10); // DOTweenPath 의 경우
		Destroy (path.gameObject);
		OnMovePathSetup(cameray, traficPathvector);
		_IsZoom = true;
		// With the collider off, the enemy cannot be hit during the zoomed entry, and _IsZoom
		// blocks firing in OnWeaponRunning while it is set.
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
		// Integer Random.Range excludes its max, so x is -3 to 2 and y is 3 to 5 units from the
		// camera.
		m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(3, 6), 0f);

		_IsChangeSpeed = false;
	}

	public override void OnAppearing()
	{
		base.OnAppearing ();

		float mainCamY = GameManager.Instance.GetMainCamera().transform.position.y;
		// _IsChangeSpeed makes this run once per appearance instead of every frame. The max speed
		// becomes 5, 6 or 7.
		if (this.transform.position.y < mainCamY + 11f && _IsChangeSpeed == false)
		{
			_IsChangeSpeed = true;
			m_Speed = 3f;
			m_Acceleration = 1f;
			m_MaxSpeed = Random.Range(5, 8);
		}

		m_MovingTargetPos = GameManager.Instance.GetMainCamera().transform.position + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0f;

		Vector3 delta = moveToTarget(m_MovingTargetPos);

		this.transform.position += delta;

		// This is an exact vector comparison, so the state switch waits until moveToTarget puts
		// the enemy precisely on the target.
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

		// No volley starts while the enemy is more than 8.5 units above the camera.
		if (this.transform.position.y > mainCam.position.y + 8.5f)
			return;
		
		if(_enableShot)
			StartCoroutine(ShotBehaviour());
	}

	IEnumerator ShotBehaviour()
	{
		GameMode gm = GameManager.Instance.GetCurrentGameMode();


		// On easy offline campaign only the single-part volley is used. Otherwise each cycle picks
		// volley 0 or 1 at random.
		if (gm == GameMode.EASY && GameManager.Instance.GetCurrentPlayMode() == PlayMode.PM_OFFLINECAMPAIGN)
		{
			_type = 0;
		}
		else
		{
			_type = Random.Range(0, 2);
		}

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

		// The wait matches the volley fired: type 1 waits part 1's attack speed, not part 0's.
		yield return Yielders.Get(_TimeAttack);

		_enableShot = true;
	}

	public override void OnStartDead()
	{
		// Clearing _enableShot keeps OnWeaponRunning from starting another cycle while death
		// handling runs.
		_enableShot = false;
		StopCoroutine(ShotBehaviour());
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}
}
