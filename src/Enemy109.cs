/*
 * A medium enemy that shares the path-or-appear entry, the one-time slowdown while appearing and
 * the player-facing aim of the other path enemies. It defines no firing of its own, so it relies
 * on what Enemy provides. Path movement is enabled once in Awake rather than on every Battlecry.
 * Its own Update advances the state machine each frame.
 */
using UnityEngine;
using DG.Tweening;

public class Enemy109 : Enemy
{
	private int m_CurrentShootIndex;
	
	private float m_SelfLoadTime;
	private float m_CurrentSelfLoadTime;

	private MainPart m_PreviousAttackedWeapon; 
	
	
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed;

	private void Awake()
	{
		base.Init();

		IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
		FollowCamera(true);
		// Path movement is switched on at creation, before any Battlecry samples a path.
		SetMovePath(true);
	}

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
		base.InitWeaponPart(partInfos, level);
	}

	public override void Battlecry()
	{
		base.Battlecry();

		FollowCamera(true);

		float cameray = GameManager.Instance.GetMainCamera().transform.position.y;
		int pathType = Random.Range (0, paths.Length);
		Transform path = ((Transform)Instantiate(paths[pathType].transform, Vector3.zero + paths[pathType].transform.localPosition, Quaternion.identity));
		// The cloned path prefab only provides its draw points, sampled at 10 subdivisions per
		// segment, and is destroyed right away.
		Vector3[] traficPathvector = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10); // DOTweenPath 의 경우
		Destroy (path.gameObject);
		OnMovePathSetup(cameray, traficPathvector);
		_IsZoom = true;
		m_Collider.enabled = false;
		// The entry starts at half scale and half alpha with the collider off, and _IsZoom set,
		// until the zoom ends.
		this.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		if (m_Image.m_SpriteRenderer != null)
			m_Image.m_SpriteRenderer.color = new Color (1f, 1f, 1f, 0.5f);
		// A coin flip picks between gliding into place and following the sampled path directly.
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
			// This runs once per appearance; the max speed becomes 5 to 8.
			m_MaxSpeed = Random.Range(5, 9);
		}

		m_MovingTargetPos = GameManager.Instance.GetMainCamera().transform.position + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0f;

		Vector3 delta = moveToTarget(m_MovingTargetPos);

		this.transform.position += delta;
        
		// Only an exact match hands control to the path state with base speeds restored.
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

	private void Update()
	{
		m_StateMachine.Update();
	}

	public override void OnFacingGunToPlayer()
	{
		Vector3 diff = AIController.Instance.GetPlayerPosition() - this.m_Image.transform.position;
		// z is dropped so the stored direction and angle lie in the 2D plane.
		diff.z = 0;
		m_Direction = diff.normalized;
		float rot_z = Utilss.AngleBetweenVectors(Vector3.up, diff.normalized);
		
		// The image's z rotation is set to the negative of the angle between up and the player
		// direction.
		m_Image.transform.localEulerAngles = new Vector3(0f, 0f, -rot_z);
	}
						
	public override void OnStartDead()
	{
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}
}
