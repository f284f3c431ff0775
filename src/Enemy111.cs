/*
 * A medium enemy that hovers instead of following a path. It enters the hover state on creation
 * and again on every Battlecry. It aims its image at the player, and while running it copies the
 * current state's name into a public string each frame. Weapon setup reads part 0's reload time
 * into its timer fields.
 */
using UnityEngine;
using DG.Tweening;

public class Enemy111 : Enemy
{
	private int m_CurrentShootIndex;
	
	private float m_SelfLoadTime;
	private float m_CurrentSelfLoadTime;
	
	private MainPart m_PreviousAttackedWeapon; 

	public string m_CurrentState = string.Empty;

	private void Awake()
	{
		base.Init();

		IsAI = true;
		m_EnemyType = EnemyType.MEDIUM;
		m_TargetType = IngameType.MAIN_FIGHTER;
		FollowCamera(true);

		// Hover is set here and again in Battlecry, so a reused instance always restarts hovering.
		GetFSM().ChangeState(CharacterHoverState.Instance);
	}
	
	public override void InitWeaponPart(PartInfo[] partInfos, int level)
	{
		base.InitWeaponPart(partInfos, level);
		
		m_SelfLoadTime = m_MainParts[0].GetReloadTime();
		m_CurrentSelfLoadTime = m_SelfLoadTime;
	}
	
	public override void Battlecry()
	{
		base.Battlecry();
		FollowCamera(true);

        GetFSM().ChangeState(CharacterHoverState.Instance);
    }
	
	public override void OnFacingGunToPlayer()
	{
		Vector3 diff = AIController.Instance.GetPlayerPosition() - this.m_Image.transform.position;
		diff.z = 0;
		// The stored direction is normalized and flat in z.
		m_Direction = diff.normalized;
		float rot_z = Utilss.AngleBetweenVectors(Vector3.up, diff.normalized);
		
		m_Image.transform.localEulerAngles = new Vector3(0f, 0f, -rot_z);
	}
	

    public override void OnStartDead()
	{
		base.OnStartDead();
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}

	public override void OnRunning()
	{
		base.OnRunning();
		// The state object's ToString result, refreshed every running frame.
		m_CurrentState = GetFSM().CurrentState.ToString();
	}
}
