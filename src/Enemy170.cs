/*
 * Handles a medium enemy that picks a random prefab path and either flies straight onto it or
 * first approaches a point set relative to the camera. It then fires its first two weapon parts
 * one after the other. _IsChangeSpeed limits the approach slowdown to once per appearance.
 * _enableShot lets only one ShotBehaviour run at a time.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
using Facebook.MiniJSON;
using System.Collections.Generic;
public class Enemy170 : Enemy {
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed = false;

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
		// The path prefab is cloned at its local position only long enough to read its drawn
		// points, which go to OnMovePathSetup together with the camera's y.
		Transform path = Instantiate(paths[random].transform, Vector3.zero + paths[random].transform.localPosition, Quaternion.identity) as Transform;
		Vector3[] points = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
		Destroy(path.gameObject);
		OnMovePathSetup(camYPos, points, false);
		FollowCamera(true);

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
		// The x offset is an integer between -3 and 2, and the y offset is a float between 2 and
		// 6.
		m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(2f, 6f), 0);
		_IsChangeSpeed = false;
	}

	public override void OnAppearing()
	{
		base.OnAppearing();
		Vector3 camPosition = GameManager.Instance.GetMainCamera().transform.position;
		// The approach slows once, below camera y + 11, to speed 3, acceleration 1 and a max speed
		// of 5 to 7.
		if (transform.position.y < camPosition.y + 11 && !_IsChangeSpeed)
		{
			_IsChangeSpeed = true;
			m_Speed = 3;
			m_Acceleration = 1;
			m_MaxSpeed = Random.Range(5, 8);
		}

		m_MovingTargetPos = camPosition + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0;
		Vector3 to = moveToTarget(m_MovingTargetPos);
		transform.position += to;

		// The base speed values must be restored here, or the path state would run with the
		// approach speeds.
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
        // Shots wait until the enemy is at most 8 units above the camera.
        if (transform.position.y > cam.position.y + 8) {
            return;
        }
        if (_enableShot) StartCoroutine(ShotBehaviour());

    }

    private IEnumerator ShotBehaviour() {
        _enableShot = false;
		yield return Yielders.Get (Random.Range (0f, 0.3f));
        m_MainParts[0].Fire();
        yield return Yielders.Get(_TimeAttack1);
        m_MainParts[1].Fire();
		// Example cycle: a 0.2 s jitter plus speeds of 1 s and 1.5 s lets a new volley start after
		// about 2.7 s.
		yield return Yielders.Get (_TimeAttack2);
        _enableShot = true;
    }

	public override void Dead()
	{
		base.Dead();
		StopCoroutine (ShotBehaviour ());
	}
}
