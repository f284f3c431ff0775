/*
 * Runs a smaller, half-transparent medium enemy that follows a random path, sometimes after first
 * flying to a spot near the camera. Each volley picks one of two attacks at random. Battlecry sets
 * the path, scale, tint and entry state. OnAppearing steers to the offset and then switches to the
 * path state. OnWeaponRunning launches ShotBehaviour while _enableShot is set.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class Enemy166 : Enemy {
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed = false;
	/// <summary>
	/// Holds the attack last picked by ShotBehaviour, either 0 or 1.
	/// </summary>
	private int _type;

    [SerializeField]
    private float _TimeAttack1 = 3f;
    [SerializeField]
    private float _TimeAttack2 = 3f;

    private float _FireRate = 2f;
    private bool _enableShot = true;

    private void Awake() {
        Init();
        IsAI = true;
		m_EnemyType = EnemyType.MEDIUM;
		m_TargetType = IngameType.MAIN_FIGHTER;
		FollowCamera(true);
        GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    void Start() {
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
    }

	public override void Battlecry() {
		
		base.Battlecry();
        _enableShot = true;
		SetMovePath(true);
		float camYPos = GameManager.Instance.GetMainCamera().transform.position.y;

		int random = Random.Range(0, paths.Length);
		Transform path = Instantiate(paths[random].transform, Vector3.zero + paths[random].transform.localPosition, Quaternion.identity) as Transform;
		Vector3[] points = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
		Destroy(path.gameObject);
		OnMovePathSetup(camYPos, points, false);
		FollowCamera(true);
		transform.localScale = new Vector3(0.8f, 0.8f, 1f);

        // The tint is skipped when no sprite renderer is attached; an alpha of 0.5 draws the enemy
        // half transparent.
        if (m_Image.m_SpriteRenderer != null)
        {
            m_Image.m_SpriteRenderer.color = new Color(1, 1, 1, 0.5f);
        }

		// appear
		if (Random.Range(0, 2) == 0)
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
		// Both ranges use integer bounds, so x is -3 to 2 and y is 1 to 5 units above the camera.
		m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(1, 6), 0);
		_IsChangeSpeed = false;
	}

	public override void OnAppearing()
	{
		base.OnAppearing();
		Vector3 camPosition = GameManager.Instance.GetMainCamera().transform.position;
		if (transform.position.y < camPosition.y + 11 && !_IsChangeSpeed)
		{
			_IsChangeSpeed = true;
			m_Speed = 3;
			m_Acceleration = 1;
			m_MaxSpeed = Random.Range(6, 9);
		}

		m_MovingTargetPos = camPosition + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0;
		Vector3 to = moveToTarget(m_MovingTargetPos);
		transform.position += to;

		if (m_MovingTargetPos == transform.position)
		{
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
			m_MaxSpeed = m_BaseMaxSpeed;
			m_Acceleration = m_BaseAccelerationSpeed;
			GetFSM().ChangeState(CharacterMovePathState.Instance);
		}
	}

	public override void OnWeaponRunning() {
        if (IsHoldingFire) return;
        Transform cam = GameManager.Instance.GetMainCamera().transform;
        // Fire is held while the enemy is more than 8.5 units above the camera's y.
        if (transform.position.y > cam.position.y + 8.5f) {
            return;
        }
        if (_enableShot) StartCoroutine(ShotBehaviour());

    }

    private IEnumerator ShotBehaviour() {
        _enableShot = false;
		// Type 0 fires part 0 and waits part 0's attack speed. Type 1 fires parts 1 and 2 together
		// and waits part 1's attack speed, so three main parts are needed.
		_type = Random.Range (0, 2);
        float _TimeAttack = _TimeAttack1;
		if (_type == 0) {
			_TimeAttack = _TimeAttack1;
			m_MainParts [0].Fire ();
		}
		if (_type == 1) {
			_TimeAttack = _TimeAttack2;
			m_MainParts [1].Fire ();
			m_MainParts [2].Fire ();
		}
		// _enableShot stays false through this wait, so the next volley starts no sooner than the
		// chosen attack speed, e.g. 2 s after a type 1 volley when part 1's speed is 2.
		yield return Yielders.Get (_TimeAttack);

        _enableShot = true;
    }

	public override void Dead()
	{
		base.Dead();
		StopCoroutine (ShotBehaviour ());
	}
}
