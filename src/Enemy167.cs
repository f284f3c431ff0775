/*
 * Runs a medium enemy that stops on its path while it fires. Battlecry chooses a path and an entry
 * mode and hooks shot events on the first two weapon parts. A shot start clears _EnableMovePath,
 * which makes OnMovePathRunning skip movement. A shot end sets the flag again and loops the idle
 * animation. ShotBehaviour fires the two parts in turn, each with its own animation, and waits
 * each part's attack speed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class Enemy167 : Enemy {
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed = false;
    /// <summary>
    /// This gate is read by OnMovePathRunning and written by the shot event handlers added in
    /// Battlecry.
    /// </summary>
    private bool _EnableMovePath = false;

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
        _EnableMovePath = true;
        SetMovePath(true);
        // Pausing and resuming follow each part's own shot events rather than ShotBehaviour's
        // timing, so movement halts for as long as a part reports that it is shooting.
        m_MainParts[0].onStartShootEvent += () => {  _EnableMovePath = false; };
        m_MainParts[0].onShootDoneEvent += () => { _EnableMovePath = true; GetImageController().PlayAnimation("idle", true); };

        m_MainParts[1].onStartShootEvent += () => { _EnableMovePath = false; };
        m_MainParts[1].onShootDoneEvent += () => { _EnableMovePath = true; GetImageController().PlayAnimation("idle", true); };
       

		float camYPos = GameManager.Instance.GetMainCamera().transform.position.y;

		int random = Random.Range(0, paths.Length);
		Transform path = Instantiate(paths[random].transform, Vector3.zero + paths[random].transform.localPosition, Quaternion.identity) as Transform;
		Vector3[] points = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
		Destroy(path.gameObject);
		OnMovePathSetup(camYPos, points, false);
		FollowCamera(true);
		// The scale is set back to full size here, while the sprite is still tinted half
		// transparent below.
		transform.localScale = new Vector3(1f, 1f, 1f);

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
		// The x offset is an integer from -3 to 2, and the y offset is a float from 2 to 6 above
		// the camera.
		m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(2f, 6f), 0);
		_IsChangeSpeed = false;
	}

	public override void OnAppearing()
	{
		base.OnAppearing();
		Vector3 camPosition = GameManager.Instance.GetMainCamera().transform.position;
		// On the first frame below camera y + 11, speed resets to 3 and max speed to 6 to 8, once
		// per appearance.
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

    public override void OnMovePathRunning() {
        // While the gate is false, base path movement is skipped, so the enemy holds its place on
        // the path.
        if (!_EnableMovePath) return;
        base.OnMovePathRunning();
    }

	public override void OnWeaponRunning() {
        if (IsHoldingFire) return;
        Transform cam = GameManager.Instance.GetMainCamera().transform;
        if (transform.position.y > cam.position.y + 8) {
            return;
        }
        if (_enableShot) StartCoroutine(ShotBehaviour());

    }

    private IEnumerator ShotBehaviour() {
        _enableShot = false;
        // "shoot2" goes with part 0 and "shoot3" with part 1, and each part's done event puts
        // "idle" back.
        GetImageController().PlayAnimation("shoot2", true);
        m_MainParts[0].Fire();
        yield return Yielders.Get(_TimeAttack1);
        GetImageController().PlayAnimation("shoot3", true);
        m_MainParts[1].Fire();
        // One cycle lasts both attack speeds, e.g. 1 + 2 = 3 s, before OnWeaponRunning may start
        // the next one.
        yield return Yielders.Get(_TimeAttack2);
        _enableShot = true;
    }

	public override void Dead()
	{
		base.Dead();
		StopCoroutine (ShotBehaviour ());
	}
}
