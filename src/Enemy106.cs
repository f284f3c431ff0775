/*
 * A stationary tower enemy that aims at the main fighter. Each running frame it spins every main
 * part's gun sprite, and it turns its whole image while in the rotating state. Fire lets each
 * ready part shoot and then reload. On death it reports its base max HP to the PvP match points
 * and adds score from its current max HP, then updates the profile kill counters and quests. It
 * then plays an explosion, drops its loot, resets, returns itself to the sprite pool and shakes
 * the camera.
 */
using UnityEngine;

public class Enemy106 : Enemy
{
	public SpriteRenderer m_Gun;
	/// <summary>
	/// Degrees per second added to each gun sprite's z angle in OnRunning. At 45, a gun makes a
	/// full turn in 8 seconds.
	/// </summary>
	public float m_RotationSpeed = 45f;

	private void Awake()
	{
		base.Init();

        IsAI = true;
        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
	}

	public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
	{
		base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);

		speed = 0f;
		maxSpeed = 0f;

		for (int i = 0, max = m_MainParts.Count; i < max; i++)
		{
			MainPart part = m_MainParts[i];
			// Gun sprites are set back to zero rotation whenever the spec is applied, so the spin
			// from OnRunning always starts from the same angle.
			part.GetGunSprite().transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
	}

	public override void OnRunning()
	{
		base.OnRunning();

		for (int i = 0, max = m_MainParts.Count; i < max; i++)
		{
			MainPart part = m_MainParts[i];
			Vector3 angles = part.GetGunSprite().transform.localEulerAngles;
			// Scaled by frame time so the spin does not depend on frame rate. At 60 fps and a
			// speed of 45, each frame adds 0.75 degrees.
			angles.z += Time.deltaTime * m_RotationSpeed;

			part.GetGunSprite().transform.localEulerAngles = angles;
		}
	}

	public override void OnRotating()
	{
		Vector3 angles = m_Image.transform.localEulerAngles;
		
		// The image turns clockwise (negative z) at a fixed 90 degrees per second, separate from
		// m_RotationSpeed.
		angles.z -= 90f * Time.deltaTime;
		
		m_Image.transform.localEulerAngles = angles;
	}

	public override void Fire()
	{
		if (m_MainParts.Count > 0)
		{
			for (int i = 0, max = m_MainParts.Count; i < max; i++)
			{
				MainPart part = m_MainParts[i];
				// A part that is not ready is skipped on this call, and only AI-controlled
				// instances fire at all.
				if (part.IsReadyToShoot() == true && IsAI == true)
				{
					part.Fire();
					part.Reload();
				}
			}
		}
	}

	public override void OnStartDead()
	{
		PhotonEndlessPvPManager.Instance.UpdatePvpMatchPoint(m_BaseMaxHp);
		GameManager.Instance.AddScoresByHP(m_MaxHp);

		if(ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode() == PlayMode.PM_ENDLESS)
		{
			ProfileManager.Instance.GetMyProfile().AddEndlessEnemyDestroyed(1);
		}

		ProfileManager.Instance.GetMyProfile().IncreaseDestroyedEnemy(1);
		ProfileManager.Instance.NotifIngameQuest(MissionTargetID.DESTROY_ALL);
		ProfileManager.Instance.NotifOutsideQuestKillEnemy(EnemyType.TOWER);

		Vector3 pos = this.transform.position;
		SoundManager.Instance.PlayExplosionFx(3, pos);
		GameManager.Instance.PutEffect("Explosion_9", pos);

		// OnDrop runs before Reset and the pool despawn, while the enemy is still at its death
		// position.
		OnDrop();
		Reset();

		SpriteManager.Instance.DespawnPool(this.gameObject);
		GameManager.Instance.GetCameraController().Shake(0.075f);
	}
}
