/*
 * A medium enemy with the same path-or-appear entry as the other path enemies, but it fires on its
 * own reload timer and aims at the player. InitWeaponPart takes part 0's reload time as the shot
 * interval. OnWeaponRunning counts that interval down by frame time, calls Fire when it runs out,
 * and restarts it. Fire gives the current part the fire direction and then alternates between main
 * parts 0 and 1. OnFacingGunToPlayer turns the image toward the player and stores that direction.
 * The component's own Update advances the state machine each frame.
 */
using UnityEngine;
using DG.Tweening;

public class Enemy108 : Enemy
{
	/// <summary>
	/// Index of the part that fires next. Only 0 and 1 are ever used, starting at 0.
	/// </summary>
	private int m_CurrentShootIndex;
	
	/// <summary>
	/// Shot interval copied from part 0's reload time. m_CurrentSelfLoadTime counts down from it.
	/// </summary>
	private float m_SelfLoadTime;
	private float m_CurrentSelfLoadTime;
	
	public DOTweenPath[] paths;
	private bool _IsChangeSpeed;

	private void Awake()
	{
		base.Init();

		IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
		FollowCamera(true);
	}

	public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
	{
		base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);

		speed = 0f;
		maxSpeed = 0f;
	}

	public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
		base.InitWeaponPart(partInfos, level);
		
		m_SelfLoadTime = m_MainParts[0].GetReloadTime();
		// The timer starts full, so the first shot waits one whole reload period after weapons are
		// set up.
		m_CurrentSelfLoadTime = m_SelfLoadTime;
	}

	public override void Battlecry()
	{
		base.Battlecry();
		FollowCamera(true);
		SetMovePath(true);
		float cameray = GameManager.Instance.GetMainCamera().transform.position.y;
		int pathType = Random.Range (0, paths.Length);
		Transform path = ((Transform)Instantiate(paths[pathType].transform, Vector3.zero + paths[pathType].transform.localPosition, Quaternion.identity));
		Vector3[] traficPathvector = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10); // DOTweenPath 의 경우
		Destroy (path.gameObject);
		OnMovePathSetup(cameray, traficPathvector);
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
		// The integer ranges give an x of -3 to 2 and a y of 2 to 5 units from the camera.
		m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(2, 6), 0f);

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
			// Set once per appearance; the max speed becomes 5 to 8.
			m_MaxSpeed = Random.Range(5, 9);
		}

		m_MovingTargetPos = GameManager.Instance.GetMainCamera().transform.position + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0f;

		Vector3 delta = moveToTarget(m_MovingTargetPos);

		this.transform.position += delta;

		// This is an exact match, so the enemy must land precisely on the target before it
		// switches to the path state.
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

	public override void OnWeaponRunning()
	{
		// Example: with a reload time of 1.5, the counter drops by deltaTime each frame. On the
		// frame it reaches zero or below, Fire runs and the counter resets to exactly 1.5, so any
		// overshoot is lost.
		if (m_CurrentSelfLoadTime > 0f)
        {
            m_CurrentSelfLoadTime -= Time.deltaTime;
        }

        if(m_CurrentSelfLoadTime <= 0f)
        {
            Fire();
			m_CurrentSelfLoadTime = m_SelfLoadTime;
        }
	}

	public override void Fire()
	{
		// Nothing fires for a non-AI enemy or one with no parts, and the index does not advance
		// then.
		if (m_MainParts.Count > 0 && IsAI == true)
		{
			// The direction is set before firing, so the shot uses the aim from
			// OnFacingGunToPlayer.
			m_MainParts[m_CurrentShootIndex].SetFireDirection(GetFireDirection());

			// This toggles 0 → 1 → 0, so shots alternate between the first two parts. At least two
			// parts are needed once the second shot comes.
			if (m_CurrentShootIndex == 0)
			{
				m_MainParts[m_CurrentShootIndex].Fire();
				m_CurrentShootIndex = 1;
			}
			else
			{
				m_MainParts[m_CurrentShootIndex].Fire();
				m_CurrentShootIndex = 0;
			}
		}
	}

	public override void OnFacingGunToPlayer()
	{
		Vector3 diff = AIController.Instance.GetPlayerPosition() - this.m_Image.transform.position;
		// z is zeroed so any depth difference does not skew the normalized direction.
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
