/*
 * Runs a pooled enemy through its life: it spawns, zooms in, fires while near the player, enrages,
 * moves out and then dies or is removed. Per-frame work runs in OnRunning and OnWeaponRunning, and
 * trigger events mark when the enemy enters the camera area. OnStartDead and Execute both end in
 * Reset and a return to the SpriteManager pool, so a reused object starts with a fresh life timer.
 * m_EnemyType picks most behaviour: BOSS enemies are never culled for being off-screen, MEDIUM
 * ones enrage, and TOWER and MEDIUM ones deal more impact damage and use a separate drop check.
 */
using UnityEngine;

public class Enemy : Character {
	public float CurrentDamage;
	protected float m_CurrentLifeTime;
	/// <summary>
	/// Grace period in seconds: while it is above zero, OnTriggerExit2D will not remove the enemy.
	/// OnRunning counts it down, and it is set back to 2 each time a non-boss enters the border.
	/// </summary>
	protected float m_MinLifeTime = 2f;
	protected int m_EnragePoint;
	public bool IsLastEnemy;
	public bool IsBossPart;
	protected Vector3 m_OutPosition;
	[HideInInspector]
	public EnemyType m_EnemyType;
	public bool _IsZoom;

	/// <summary>
	/// Sets m_MaxAttackSpeed after base.Init so the base setup cannot overwrite it.
	/// </summary>
	private void Awake() {
		base.Init();
		m_MaxAttackSpeed = 0.2f;
	}

	/// <summary>
	/// MEDIUM and TOWER enemies leave the decision to GameManager; all other types roll the
	/// dead-drop chance table.
	/// </summary>
	public override bool IsGoodToDeadDrop() {
		if (m_EnemyType == EnemyType.MEDIUM || m_EnemyType == EnemyType.TOWER) {
			return GameManager.Instance.IsGoodToDropFromMediumEnemy();
		} else {
			if (m_DeadDropChanceTable.GetRandomItem()) {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// In PM_EVENT the HP is raised by a per-type percent after the base stats are set, and only
	/// when that config value is positive.
	/// </summary>
	public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level) {
		base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);
		m_CurrentLifeTime = 0;
		if (GameManager.Instance.GetCurrentPlayMode() == PlayMode.PM_EVENT) {
			double hpConfig = GameManager.Instance.GetEnemyHPConfig(m_EnemyType);
			if (hpConfig > 0) {
				AddPermanentPercentHp(hpConfig);
			}
		}
	}

	public override void OnMovingBySplineOrbit() {
		// Without a spline the orbit counts as finished at once: the enemy goes to the wait state
		// and the done callback runs, if one is set.
		if (m_Spline == null) {
			GetFSM().ChangeState(CharacterWaitState.Instance);
			if (m_DoneOrbitCallback != null) {
				m_DoneOrbitCallback();
			}
			return;
		}

		base.OnMovingBySplineOrbit();
	}

	/// <summary>
	/// The order matters: counters and the drop read the enemy's state and position before Reset
	/// and the return to the pool, and StartWin comes last. Boss parts add score but are not
	/// counted as destroyed enemies or towards quest progress.
	/// </summary>
	public override void OnStartDead() {
		base.OnStartDead();
		PhotonEndlessPvPManager.Instance.UpdatePvpMatchPoint(m_BaseMaxHp);

		GameManager.Instance.AddScoresByHP(m_MaxHp);
		if (!IsBossPart) {
			if (ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode() == PlayMode.PM_ENDLESS) {
				ProfileManager.Instance.GetMyProfile().AddEndlessEnemyDestroyed(1);
			}

			ProfileManager.Instance.GetMyProfile().IncreaseDestroyedEnemy(1);
			ProfileManager.Instance.NotifIngameQuest(MissionTargetID.DESTROY_ALL, string.Empty);
			ProfileManager.Instance.NotifOutsideQuestKillEnemy(m_EnemyType, 1);
		}

		GameManager.Instance.PutEffect(transform.position, (int)m_CharacterInfo.size);
		OnDrop();

		Reset();
		SpriteManager.Instance.DespawnPool(gameObject);

		if (IsLastEnemy) {
			GameManager.Instance.StartWin();
		}
	}

	/// <summary>
	/// Chooses between gold and a power booster. A non-zero booster slot outside PM_ENDLESS is
	/// cleared to 0 before the booster drops, so that slot of the drop match pays out only once. In
	/// that case gold is switched off, but DeadDropItem is still called.
	/// </summary>
	public virtual void OnDrop() {
		var gold = GetEarningGold();
		var size = CharacterSize.SMALL;
		if (m_CharacterInfo != null) {
			size = m_CharacterInfo.size;
		}

		var dropGold = GameManager.Instance.GetGameData().GetGoldPiece(gold, size);
		bool isDropGold = true;

		// 0: None Drop, 1: Drop Boost1, 2: Drop Boost2
		var boosterDropSlotValue = IngameEntityManager.Instance.GetDropID(m_DropMatchID);
		PlayMode pm = ProfileManager.Instance.GetMyProfile().GetCurrentPlayMode();
		if (boosterDropSlotValue != 0 && pm != PlayMode.PM_ENDLESS) {
			IngameEntityManager.Instance.EditDropMatch(m_DropMatchID, 0);
			isDropGold = false;
			if (boosterDropSlotValue == 1) {
				GameManager.Instance.DropPowerBoosterItem(transform.position, 1);
			} else if (boosterDropSlotValue == 2) {
				GameManager.Instance.DropPowerBoosterItem(transform.position, 2);
			}
		}

		GameManager.Instance.DeadDropItem(this, transform.position, dropGold, isDropGold);
	}

	public override void OnHit(int damage, Vector3 hitPos) {
		// Hits taken while the enemy is off-camera are ignored, so there is no damage, no part
		// drop and no flash.
		if (!IsInSideCamera) {
			return;
		}

		base.OnHit(damage, hitPos);
		if (IsGoodToDamageDrop()) {
			GameManager.Instance.DropPartItem(transform.position);
		}

		if (m_Image != null) {
			m_Image.Flash();
		}
	}

	/// <summary>
	/// This overload forwards to the positional overload, which passes the hit to the base class
	/// once.
	/// </summary>
	public override void OnHit(int damage) {
		OnHit(damage, transform.position);
	}

	/// <summary>
	/// Aims every main gun at the player on the XY plane. m_Direction ends up holding the direction
	/// of the last gun in the list.
	/// </summary>
	public virtual void OnFacingGunToPlayer() {
		var countGuns = m_MainParts.Count;
		for (int i = 0; i < countGuns; i++) {
			var weapon = m_MainParts[i];
			var dir = AIController.Instance.GetPlayerPosition() - weapon.GetGunSprite().transform.position;
			dir.z = 0;
			m_Direction = dir.normalized;
			float angle = Utilss.AngleBetweenVectors(Vector3.up, dir.normalized);
			weapon.GetGunSprite().transform.localEulerAngles = new Vector3(0, 0, -angle);
		}
	}

	/// <summary>
	/// Needs at least one main part. The first part's damage is multiplied by type, for example
	/// damage 10 gives 20 for TOWER, 30 for MEDIUM and 10 for any other type.
	/// </summary>
	public int GetImpactDamage() {
		if (m_EnemyType == EnemyType.TOWER) {
			return m_MainParts[0].GetDamage() * 2;
		} else if (m_EnemyType == EnemyType.MEDIUM) {
			return m_MainParts[0].GetDamage() * 3;
		} else {
			return m_MainParts[0].GetDamage();
		}
	}

	public override void OnRunning() {
		base.OnRunning();
		if (m_MinLifeTime > 0f) {
			m_MinLifeTime -= Time.deltaTime;
		}

		m_CurrentLifeTime += Time.deltaTime;
		// Enrage points are reached in order: point 1 at 15 s and point 2 at 20 s. Only MEDIUM
		// enemies store the point, so for other types OnChangeEnragePoint is called each frame
		// after 15 s and returns at once.
		if (m_CurrentLifeTime >= 15 && m_EnragePoint == 0) {
			OnChangeEnragePoint(1);
		}

		if (m_CurrentLifeTime >= 20 && m_EnragePoint == 1) {
			OnChangeEnragePoint(2);
		}

		GameObject ship = AIController.Instance.FindingPlayer();
		// A non-last, non-boss enemy that the player has passed by more than 19 units along Y is
		// removed through Execute.
		if (!IsLastEnemy && m_EnemyType != EnemyType.BOSS) {
			if ((ship.transform.position.y - transform.position.y) > 19.0f) {
				Execute();
			}
		}
	}

	public virtual void OnChangeEnragePoint(int point) {
		if (m_EnemyType != EnemyType.MEDIUM) {
			return;
		}

		m_EnragePoint = point;
		switch (m_EnragePoint) {
		case 1:
			// Point 1 halves each weapon's reload time, so an attack speed of 2 gives a reload of
			// 1.
			var countWeapons = m_MainParts.Count;
			for (int i = 0; i < countWeapons; i++) {
				var weapon = m_MainParts[i];
				var baseAttackSpeed = weapon.GetAttackSpeed();
				weapon.ChangeReloadTime(baseAttackSpeed / 2f);
			}
			break;
		case 2:
			// Point 2 sends the enemy off-screen, except when it is the last enemy, whose death
			// starts the win.
			if (!IsLastEnemy) {
				StopFire();
				GetFSM().ChangeState(CharacterMoveOutState.Instance);
			}
			break;
		}
	}

	public override void OnWeaponRunning() {
		if (IsHoldingFire) {
			return;
		}

		if (!IsReadyToShoot()) {
			return;
		}

		// Each main part reloads on its own, and Fire is called once for every part that is ready
		// in this frame.
		var countWeapons = m_MainParts.Count;
		for (int i = 0; i < countWeapons; i++) {
			var weapon = m_MainParts[i];
			weapon.OnReloading();
			if (weapon.IsReadyToShoot()) {
				Fire();
			}
		}
	}

	public virtual bool IsReadyToShoot() {
		Transform targetTransform = GameManager.Instance.GetPlayer().m_Fighter.transform;
		float dist = (transform.position - targetTransform.position).magnitude;
		// Non-boss enemies do not fire while off-camera, and no enemy fires when it is more than
		// 19 units from the player's fighter.
		if (!IsInSideCamera && m_EnemyType != EnemyType.BOSS) {
			return false;
		}
		if (dist > 19.0f) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// The exit target is x = -15 when the enemy is left of the camera centre and x = 15 otherwise,
	/// at the camera's Y at the moment the move-out starts.
	/// </summary>
	public override void OnStartMoveOut() {
		base.OnStartMoveOut();
		m_MaxSpeed = 10.0f;
		m_Acceleration = 30.0f;
		Vector3 camPos = GameManager.Instance.GetMainCamera().transform.position;
		if (transform.position.x < camPos.x) {
			m_OutPosition = new Vector3(-15, camPos.y, 0f);
		} else {
			m_OutPosition = new Vector3(15, camPos.y, 0f);
		}
	}

	public override void OnMovingOut() {
		base.OnMovingOut();
		transform.position += moveToTarget(m_OutPosition);
		// The enemy is removed through Execute only once its position equals m_OutPosition.
		if (transform.position == m_OutPosition) {
			Execute();
		}
	}

	public override void OnExitAppear() {
		base.OnExitAppear();
		// Outside GM_EVENT_ENDLESS, each main part's current reload time is set to 0 when the
		// appear state ends.
		if (GameManager.Instance.GetCurrentGameMode() != GameMode.GM_EVENT_ENDLESS) {
			var countMainParts = m_MainParts.Count;
			for (int i = 0; i < countMainParts; i++) {
				m_MainParts[i].SetCurrentReloadTime(0f);
			}
		}
	}

	/// <summary>
	/// Retries random spots until the new one is at least 1 unit from the old hover target, then
	/// clamps it to the camera. If no random spot can reach 1 unit, the first try is kept.
	/// </summary>
	public Vector3 FindOtherHoveringPosition(Vector3 v) {
		var nextFindingPos = m_HoveringPosition;
		// Moves the hover spot back along the line from the other object towards this enemy, a
		// random 0 to m_HoverOffsetX units away. reachY is computed once, so when it is 1 or less
		// the loop stops after its first try.
		var condDir = v - transform.position;
		float bonusY = 0;
		float reachY = Mathf.Max((nextFindingPos - transform.position).magnitude, (nextFindingPos - (transform.position - condDir.normalized * m_HoverOffsetX)).magnitude);
		while (bonusY < 1) {
			m_OffsetMovingHover = Random.Range(-m_Speed, m_Speed);
			m_HoverOffsetCameraY = Random.Range(2.0f, m_HoverOffsetY);
			m_HoveringPosition = transform.position - condDir.normalized * Random.Range(0.0f, m_HoverOffsetX);
			bonusY = (nextFindingPos - m_HoveringPosition).magnitude;
			if (reachY <= 1) {
				break;
			}
		}

		// The chosen spot is clamped to the camera through Utilss.ClampCamera before it is stored
		// and returned.
		m_HoveringPosition = Utilss.ClampCamera(m_HoveringPosition);
		return m_HoveringPosition;
	}

	void OnTriggerEnter2D(Collider2D collision) {
		// The first touch of a border wall marks the enemy as inside the camera. Bosses return
		// here, so they skip the grace reset and the collision checks below.
		if ((collision.CompareTag("BorderWall") || collision.CompareTag("TopBorderWall")) && !IsInSideCamera) {
			IsInSideCamera = true;
			if (m_EnemyType == EnemyType.BOSS) {
				return;
			}
			m_MinLifeTime = 2f;
		}

		if (collision.CompareTag("Enemy")) {
			var enemy = collision.gameObject.GetComponent<Enemy>();
			if (enemy != null) {
				// Only a MEDIUM enemy moves away, and only from MEDIUM, TOWER or METEORITE
				// enemies, so that larger enemies do not stack.
				if (m_EnemyType == EnemyType.MEDIUM && (enemy.m_EnemyType == EnemyType.MEDIUM || enemy.m_EnemyType == EnemyType.TOWER || enemy.m_EnemyType == EnemyType.METEORITE)) {
					FindOtherHoveringPosition(collision.transform.position);
				}
			}
		}

		if (collision.CompareTag("SuperBoom") && m_EnemyType == EnemyType.NORMAL) {
			Dead();
		}
	}

	void OnTriggerExit2D(Collider2D collision) {
		// A non-boss is removed on leaving the border only if it has been inside, its grace time
		// is over and GameManager says it is off-camera.
		if ((collision.CompareTag("BorderWall") || collision.CompareTag("TopBorderWall")) && (m_EnemyType != EnemyType.BOSS)) {
			if (IsInSideCamera && m_MinLifeTime <= 0f && !GameManager.Instance.CheckInsideCamera(transform)) {
				Execute();
			}
		}
	}

	/// <summary>
	/// Unlike OnStartDead, this removal gives no score, no drop and no kill count. It runs the dead
	/// callback and returns the object to the pool.
	/// </summary>
	public override void Execute() {
		base.Execute();
		if (m_DeadCallback != null) {
			m_DeadCallback();
		}

		Reset();
		SpriteManager.Instance.DespawnPool(gameObject);
	}

	public override void Reset() {
		base.Reset();
		m_CurrentLifeTime = 0;
	}

	public virtual void MoveOut() {
		if (m_EnemyType == EnemyType.METEORITE) {
			return;
		}
		if (m_EnemyType == EnemyType.BOSS) {
			return;
		}
		if (IsBossPart) {
			return;
		}

		GetFSM().ChangeState(CharacterMoveOutState.Instance);
	}

	/// <summary>
	/// Every message is reported as handled, but only Msg_MoveOut has an effect.
	/// </summary>
	public override bool HandleMessage(Telegram msg) {
		switch (msg.Msg) {
		case MessageTypes.Msg_MoveOut:
			MoveOut();
			return true;
		}
		return true;
	}

	#region ZoomIn-Effect
	/// <summary>
	/// Each call grows the scale by 0.008 to 0.015 once the enemy is within 9 units above the
	/// camera's Y, and alpha follows the scale. From 0.5 that takes about 34 to 63 calls. At scale
	/// 1 the zoom ends and the collider is turned on.
	/// </summary>
	public virtual void Zoom() {
		if (!_IsZoom) {
			return;
		}

		Transform camTransform = GameManager.Instance.GetMainCamera().transform;
		if (transform.position.y < camTransform.position.y + 9f) {			
			var enemyScale = transform.localScale.x;
			if (enemyScale < 1f) {
				enemyScale += Random.Range(0.008f, 0.015f);
			}
			enemyScale = Mathf.Clamp(enemyScale, 0f, 1f);
			transform.localScale = new Vector3(enemyScale, enemyScale, 1f);
			if (m_Image.m_SpriteRenderer != null) {
				m_Image.m_SpriteRenderer.color = new Color(1f, 1f, 1f, enemyScale);
			}

			if (enemyScale >= 1f) {
				IsInSideCamera = true;
				_IsZoom = false;
				m_Collider.enabled = true;
			}
		}
	}
	#endregion
}
