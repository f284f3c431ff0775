/*
 * Runs one ship in play: its hit points, damage and drop stats, timed buffs, booster level, weapon
 * firing and movement. Awake builds a StateMachine<Character>, and Update forwards every frame to
 * it. The On* methods hold the per-state behaviour for the states that FollowTarget, MoveByOrbits,
 * RotateTo, Dead and similar methods switch to. Those methods share m_Speed, m_Direction and
 * m_MovingTargetPos through moveToTarget. Characters are pooled: InitCharacterInfo then
 * InitSpecification prepare one for use, and Reset returns it and its HP bar. Buffs live in
 * m_AddedBuffes; ReExecuteAllBuff rebuilds the derived stats from the m_Base* fields and then
 * reapplies each buff.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Most behaviour is virtual so subclasses can change it per ship type. IsAI switches aiming to the
/// player and lets AIController pause the weapons.
/// </summary>
public class Character : IngameObject {
	public StateMachine<Character> GetFSM() {
		return m_StateMachine;
	}

	public Vector3 GetDirection() {
		return m_Direction;
	}

	/// <summary>
	/// An AI character aims along the unnormalized vector to the player, so its length equals the
	/// distance. Every other character fires straight along world +Y.
	/// </summary>
	public virtual Vector3 GetFireDirection() {
		if (IsAI) {
			return AIController.Instance.GetPlayerPosition() - transform.position;
		}
		else {
			return Vector3.up;
		}
	}

	public int Side {
		get {return m_Side;}
		set{m_Side = value;}
	}

	// Values of Side for the two escorts: DOWN is the left one (-1), UP the right one (1).
	public static class SideSpaceShip {
		public const int DOWN = -1;
		public const int UP = 1;
	}

	public CharacterInfo GetCharacterInfo() {
		return m_CharacterInfo;
	}

	/// <summary>
	/// Levels 0 to 6 are normal booster levels. ChangeToSuper sets 7 and keeps the level it left in
	/// m_PreviousBooster.
	/// </summary>
	public virtual int GetCurrentBooster() {
		return m_CurrentBooster;
	}

	public void SetCurrentBooster(int amount) {
		m_CurrentBooster = amount;
	}

	public float GetSpeed() {
		return m_Speed;
	}

	public float GetSlowRate() {
		return m_SlowRate;
	}

	public int GetPreviousBooster() {
		return m_PreviousBooster;
	}

	public IngameType GetEnemyType() {
		return m_TargetType;
	}

	public void SetEnemyType(IngameType it) {
		m_TargetType = it;
	}

	/// <summary>
	/// The base gold is scaled by the game mode index plus one, then rolled within plus or minus 10
	/// percent. Example: base 10 in mode index 1 gives 20, so the roll is between 18 and 22 and
	/// truncated to an int. The lower bound never drops below 1.
	/// </summary>
	public int GetEarningGold() {
		int gameMode = (int) ProfileManager.Instance.GetMyProfile().GetCurrentGameMode() + 1;
		float baseGold = m_BaseGoldEarn * gameMode;
		float minGold = baseGold * (1 - 0.1f);
		if (minGold < 1) {
			minGold = 1;
		}
		float maxGold = baseGold * (1 + 0.1f);
		int goldEarn = (int) Random.Range(minGold, maxGold);
		return goldEarn;
	}

	public int GetHP() {
		return m_HP;
	}

	public int GetMaxHp() {
		return m_MaxHp;
	}

	public float GetBaseSuperTime() {
		return m_BaseSuperTime;
	}

	public float GetSuperTime() {
		return m_SuperTime;
	}

	public int GetBaseDamage() {
		return m_BaseDamage;
	}

	public PartSprite GetImageController() {
		return m_Image;
	}

	public float GetIncreaseSubShipDamage() {
		return m_IncreaseSubShipDamage;
	}

	/// <summary>
	/// Init runs here so the state machine exists before Unity's first Update reaches it.
	/// </summary>
	private void Awake() {
		Init();	
	}

	public override void Init() {
		base.Init();
		InitStateMachine();
	}

	/// <summary>
	/// The character starts in the wait state. CharacterGlobalState is registered as the global
	/// state. Subclasses can override this to install other states.
	/// </summary>
	protected virtual void InitStateMachine() {
		m_StateMachine = new StateMachine<Character>(this);
		m_StateMachine.SetCurrentState(CharacterWaitState.Instance);
		m_StateMachine.SetGlobalState(CharacterGlobalState.Instance);
	}

	public void SetImageLocalScale(Vector3 v) {
		m_Image.SetLocalScale(v);
	}

	/// <summary>
	/// A deactivated (pooled) character counts as dead whatever its HP is.
	/// </summary>
	public override bool IsDead() {
		if (IsDeactive) {
			return true;
		}
		return m_HP <= 0;
	}

	public void InVisibleHpBar() {
		IsShowHpBar = false;
	}

	/// <summary>
	/// per is a percentage from 0 to 100. Characters whose info hides HP never pull a bar, so
	/// m_HpBar can be null here.
	/// </summary>
	public virtual void SetHPBar(float per) {
		if (m_HpBar != null) {
			m_HpBar.SetCurrentPercentHP(per);
		}
	}

	public void ActiveHpBar(bool isActive) {
		m_HpBar.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// HP is clamped to 0 to m_MaxHp. This path does not go through Damaged, so reaching 0 here
	/// does not call Dead.
	/// </summary>
	public void SetHp(int hp) {
		m_HP = Mathf.Clamp(hp, 0, m_MaxHp);
		UpdateHpBar();
	}

	/// <summary>
	/// A negative amount lowers HP, still clamped to 0 to m_MaxHp. The bar is re-shown for its
	/// timer each time.
	/// </summary>
	public void AddHp(int hp) {
		m_HP = Mathf.Clamp(hp + m_HP, 0, m_MaxHp);
		UpdateHpBar();
		ShowHpBar(true);
	}

	/// <summary>
	/// The size is applied only when IsSpecialCollider is set. For any collider that is not a
	/// CircleCollider2D the cast throws, the empty catch swallows it, and the radius stays as it
	/// was.
	/// </summary>
	public void SetCollider(float size) {
		if (!m_Collider) {
			return;
		}

		if (IsSpecialCollider) {
			try {
				((CircleCollider2D) m_Collider).radius = size;
			} catch {}
		}
	}

	public void UpdateHpBar() {
		float per = GetCurrentHpPercentage();
		SetHPBar(per);
	}

	/// <summary>
	/// Sums the raw Value of every HP-type buff, timed and permanent alike. It returns 0 when there
	/// are none.
	/// </summary>
	public float GetAllHpBuff() {
		float extraHpAmount = 0;
		for (int i = 0, size = m_AddedBuffes.Count; i < size; i++) {
			BuffInfo bif = m_AddedBuffes[i];
			if (bif.BuffType == BuffTypeID.HP) {
				extraHpAmount += bif.Value;
			}
		}
		return extraHpAmount;
	}

	public void SetDeadCallback(UnityAction action) {
		m_DeadCallback = action;
	}

	/// <summary>
	/// Base, current and max speed are set equal. With non-negative acceleration, the clamp in
	/// moveToTarget then holds the speed at this value.
	/// </summary>
	public void SetConstantSpeed(float speed) {
		m_BaseSpeed = speed;
		m_Speed = speed;
		m_MaxSpeed = speed;
	}

	/// <summary>
	/// Both modifiers are percentages and are truncated separately. Example: damage 100 with +20
	/// increase and 10 decrease gives 100 + 20 - 10 = 110.
	/// </summary>
	public int CountDamage(int damage) {
		int decreaseDamage = (int) (damage * m_DecreaseDamage / 100);
		int increasteDameg = (int) (damage * m_IncreaseDamage / 100);
		return damage + increasteDameg - decreaseDamage;
	}

	/// <summary>
	/// m_TakenDamage is a percentage added to incoming damage. Example: 50 turns 100 into 150, and
	/// a negative value reduces the damage.
	/// </summary>
	public int CountTakenDamage(int damage) {
		damage = damage + (int)(damage*m_TakenDamage/100);
		return damage;
	}

	/// <summary>
	/// Messages are handled by whatever state the machine is currently in.
	/// </summary>
	public override bool HandleMessage(Telegram msg) {
		return m_StateMachine.HandleMessage(msg);
	}

	/// <summary>
	/// partInfos is matched to m_MainParts by index, so m_MainParts needs at least as many entries.
	/// Null slots are skipped. Each part's reload time comes from its attack speed for this level,
	/// this ingame type and the m_MaxAttackSpeed cap.
	/// </summary>
	public virtual void InitWeaponPart(PartInfo[] partInfos, int level) {
		for (int i = 0; i < partInfos.Length; i++) {
			PartInfo pif = partInfos[i];
			MainPart mpr = m_MainParts[i];
			if (mpr != null) {
				mpr.init(pif.id, level, 1, pif.value1, pif.value2, this, true);
				mpr.initReloadTime(pif.GetAttackSpeedByLevel(
					level, 
					m_IngameType,
					m_MaxAttackSpeed
				));
			}
		}	
	}

	public virtual void InitShieldPart(int id, int level, int rank, float value1, float value2) {
		m_CorePart.init(id, level, rank, value1, value2, this, false);
	}

	public virtual void InitSubPart(int id, int level, int rank, float value1, float value2) {
		m_SubPart.init(id, level, rank, value1, value2, this, false);
	}

	/// <summary>
	/// The collider radius is taken from the info's size, through SetCollider's IsSpecialCollider
	/// gate.
	/// </summary>
	public virtual void InitCharacterInfo(CharacterInfo chf) {
		m_CharacterInfo = chf;
		m_CharacterInfoID = chf.id;
		SetCollider(chf.GetSize());
	}
	
	/// <summary>
	/// Resets all stats and buffs for a pooled character being reused. m_CharacterInfo must already
	/// be set via InitCharacterInfo, since HP-bar and image setup read it. Regeneration from the
	/// core part is added to the zeroed base, so a buff rebuild or ResetRegen keeps it.
	/// </summary>
	public virtual void InitSpecification(
		int maxHp, 
		int damage, 
		float speed, 
		float maxSpeed, 
		float accel, 
		int level) {
		// Each stat is stored both as a base and a current value. ReExecuteAllBuff and Reset
		// rebuild the current values from the bases.
		m_BaseMaxHp = maxHp;
		m_MaxHp = maxHp;
		m_HP = maxHp;

		m_BaseDamage = damage;
		m_Damage = damage;

		m_Speed = speed;
		m_BaseSpeed = speed;
		m_MaxSpeed = maxSpeed;
		m_BaseAccelerationSpeed = accel;

		m_BaseMaxSpeed = maxSpeed;
		m_Acceleration = accel;

		m_BaseRegeneration = 0;
		m_Regeneration = m_BaseRegeneration;

		m_BaseTakeDamage = 0;
		m_TakenDamage = m_BaseTakeDamage;

		m_BaseCriticalChance = 0;
		m_CriticalChance = m_BaseCriticalChance;

		m_DecreaseDamage = 0;
		m_IncreaseDamage = 0;

		m_BlockChance = 0;

		// Buffs from the previous use of a pooled character are dropped here.
		m_AddedBuffes.Clear();

		m_BaseSuperTime = 5;

		m_IncreaseSubShipDamage = 0;
		m_ConstantSpeed = 0;

		// Once this is false, IsDead depends on HP alone.
		IsDeactive = false;

		if (m_Collider != null) {
			m_Collider.enabled = true;
		}
		
		IsHoldingFire = false;
		m_Level = level;

		if (m_CorePart != null) {
			m_BaseRegeneration += (int) m_CorePart.GetRegeneration();
			m_Regeneration = m_BaseRegeneration;
		}
		// The bar is pulled from the pool by size. Reset pushes it back and clears m_HpBar.
		IsShowHpBar = m_CharacterInfo.isShowHP;
		if (IsShowHpBar) {
			m_HpBar = GameManager.Instance.m_HpBarManager.PullHpBar((int) m_CharacterInfo.size).GetComponent<HPBar>();
		}
		// The bar starts full and hidden. A show time of 0 lets the next ShowHpBar(true) activate
		// it.
		SetHPBar(100);
		UpdateImage();
		ShowHpBar(false);
		m_CurrentHpBarShowTime = 0.0f;
	}
	public virtual void InitWeaponBulletInfo() {
		for (int i = 0, size = m_MainParts.Count; i < size; i++) {
			m_MainParts[i].ConfigBulletInfo();
		}
	}

	/// <summary>
	/// Each table holds two weighted outcomes: true weighted by the rate and false by the rest of
	/// 100. Example: a dead-drop rate of 30 gives weights 30 and 70. The rates are truncated to
	/// ints.
	/// </summary>
	public void InitDrop(
		float deadDropRate, 
		float damagedDropRate, 
		int goldEarn) {
		m_DeadDropChanceTable = new ChanceTable<bool>();
		m_DeadDropChanceTable.addItem(true, (int) deadDropRate);
		m_DeadDropChanceTable.addItem(false, 100 - (int) deadDropRate);


		m_DamagedDropChanceTable = new ChanceTable<bool>();
		m_DamagedDropChanceTable.addItem(true, (int) damagedDropRate);
		m_DamagedDropChanceTable.addItem(false, 100 - (int) damagedDropRate);

		m_BaseGoldEarn = goldEarn;
	}

	public virtual void Battlecry() {

	}

	private void Update() {
		m_StateMachine.Update();
	}

	public void SetMovingTarget(Vector3 targetPos) {
		m_MovingTargetPos = targetPos;
	}

	public void FollowCamera(bool isFollow) {
		IsFollowCamera = isFollow;
	}

	/// <summary>
	/// IsMovePath is read by OnAppearing to choose the move-path state over hovering.
	/// </summary>
	public void SetMovePath(bool b)
	{
		IsMovePath = true;
	}

	#region Weapon function
	/// <summary>
	/// Ticks once per second while regeneration is positive. The overshoot is carried into the next
	/// tick: a timer of -0.05 restarts at 0.95, which keeps the average period at one second.
	/// </summary>
	protected virtual void OnReregenary() {
		if (m_Regeneration > 0) {
			m_CurrentRegenTime -= Time.deltaTime;
			if (m_CurrentRegenTime <= 0) {
				m_CurrentRegenTime = 1f + m_CurrentRegenTime;
				Regen();
			}
		}
	}

	/// <summary>
	/// Every part reloads each frame. When a part is ready, Fire is called, and Fire fires every
	/// part that is ready at that moment. Nothing here runs while IsHoldingFire is set.
	/// </summary>
	public virtual void OnWeaponRunning() {
		if (IsHoldingFire) {
			return;
		}
		for (int i = 0, size = m_MainParts.Count; i < size; i++) {
			MainPart mp = m_MainParts[i];
			mp.OnReloading();
			if (mp.IsReadyToShoot()) {
				Fire();
			}
		}
	}

	/// <summary>
	/// Hides the bar once the time ShowHpBar set has run down.
	/// </summary>
	public virtual void OnShowingHpBar() {
		if (m_CurrentHpBarShowTime > 0) {
			m_CurrentHpBarShowTime -= Time.deltaTime;
			if (m_CurrentHpBarShowTime <= 0 && m_HpBar != null) {
				m_HpBar.gameObject.SetActive(false);
			}
		}
	}


	#endregion
	/// <summary>
	/// Acceleration is zeroed, so plain moves travel at base speed until something sets it again.
	/// </summary>
	public virtual void OnStartMove() {
		m_Acceleration = 0;
		m_Speed = m_BaseSpeed;
	}

	public virtual void OnMoving() {
		Vector3 displayment = moveToTarget(m_MovingTargetPos);
		transform.position += displayment;
	}

	public virtual void OnStartChase() {

	}

	/// <summary>
	/// +1 speeds up and -1 slows down in OnFollowingTarget. It flips by distance to the target.
	/// </summary>
	int accelDirection = 1;
	public virtual void OnChasing() {

	}

	public virtual void OnStartFollow() {
		m_Speed = m_BaseSpeed;
	}

	/// <summary>
	/// The follow point is the target plus the offset, recomputed each frame. Speed is clamped
	/// between base and max, so slowing down near the target never drops below base speed. The step
	/// is capped at the remaining distance. Within 0.3 units the next frame decelerates.
	/// </summary>
	public virtual void OnFollowingTarget() {
		if (m_FollowingTarget != null) {
			float deltatime = Time.deltaTime;
			Vector3 followingTargetPos = m_FollowingTarget.position + m_FollowingOffset;
			if (transform.position != followingTargetPos) {
				m_MovingTargetPos = followingTargetPos;
			}

			Vector3 currentPosition = transform.position;
			Vector3 diff = m_MovingTargetPos - transform.position;
			m_Direction = diff.normalized;
			m_Speed = m_Speed + accelDirection * m_Acceleration * deltatime;
			m_Speed = Mathf.Clamp(m_Speed, m_BaseSpeed, m_MaxSpeed);
			float displayment = m_Speed * deltatime;
			if (displayment > diff.magnitude) {
				displayment = diff.magnitude;
			}

			Vector3 move = diff.normalized * displayment;
			transform.position += move;
			float distanceToTarget = (m_MovingTargetPos - transform.position).magnitude;
			if (distanceToTarget < 0.3f) {
				accelDirection = -1;
			}
			else {
				accelDirection = 1;
			}
		}
	}

	/// <summary>
	/// Order matters. Regeneration and buff expiry run first, then the HP bar timer. An AI
	/// character whose controller is off stops here, and skips weapons, rotation, camera following
	/// and bar positioning.
	/// </summary>
	public virtual void OnRunning() {
		OnReregenary();
		// The index is not advanced after a removal, so the next buff moves into slot i. Stats are
		// rebuilt on each expiry so the removed buff's effect is gone.
		for (int i = 0; i < m_AddedBuffes.Count;) {
			BuffInfo bif = m_AddedBuffes[i];
			if (!bif.IsPernamentBuff) {
				bif.Update();
				if (bif.IsOverTime()) {
					m_AddedBuffes.Remove(bif);
					ReExecuteAllBuff();
					continue;
				}
			}
			i++;
		}

		OnShowingHpBar();
		if (IsAI) {
			if (!AIController.Instance.IsOn) {
				return;
			}
		}
		OnWeaponRunning();
		// IsRotating is set by RotateSameTime, and the rotation toward m_EndRotatingAngle then
		// runs alongside the other running work.
		if (IsRotating) {
			transform.localEulerAngles += rotateToTarget(m_EndRotatingAngle);
		}

		// Adds the camera's movement this frame, so the character keeps its place on screen.
		if (IsFollowCamera) {
			transform.position += GameManager.Instance.GetCameraController().GetMovement();
		}

		// Keeps the HP bar m_HpBarOffset units above the character.
		if (m_HpBar != null) {
			m_HpBar.transform.position = transform.position + new Vector3(0, m_HpBarOffset);
		}
	}

	public virtual void OnStartWait() {
	}

	public virtual void OnWaiting() {

	}

	/// <summary>
	/// Fires the callback set by SetDeadCallback. Reset clears it.
	/// </summary>
	public virtual void OnStartDead() {
		if (m_DeadCallback != null) {
			m_DeadCallback();
		}
	}

	public virtual void OnDying() {
	}

	public virtual void OnStartTransform() {
	}

	public virtual void OnTransforming() {
	}

	public virtual void OnExitTransform() {
	}

	public virtual void OnStartRotate() {
	}
	/// <summary>
	/// Time budget in seconds for a RotateTo turn, set by RotateTo.
	/// </summary>
	float m_LimitedRotatingTime = 1;
	/// <summary>
	/// Turns toward the angle between world up and m_TargetDirection, at most m_RotateSpeed degrees
	/// per second. The target and current z angles are brought into 0 to 360 before they are
	/// compared. Once m_LimitedRotatingTime has run out, the done callback is invoked.
	/// </summary>
	public virtual void OnRotating() {
		m_LimitedRotatingTime -= Time.deltaTime;
		float angle = Utilss.AngleBetweenVectors(Vector3.up, m_TargetDirection);
		transform.localEulerAngles += rotateToTarget(angle);
		float minus = -angle;
		float angleCurrent = transform.localEulerAngles.z;

		if (minus < 0) {
			minus += 360; 
		}
		if (angleCurrent < 0) {
			angleCurrent += 360;
		}

		if (((Mathf.Abs(angleCurrent - minus) < 0.002F) && (m_LimitedRotatingTime <= 0))
			|| (m_LimitedRotatingTime <= 0)) {
			if (m_RotateDoneCallback != null) {
				m_RotateDoneCallback();
			}
		}
	}

	public virtual void OnExitRotate() {
		
	}

	public virtual void OnStartMoveByOrbits() {

	}

	/// <summary>
	/// Waypoints are consumed from the front of m_Orbits. An empty list, or a null or destroyed
	/// Transform, switches to the wait state and invokes the done callback.
	/// </summary>
	public virtual void OnMovingByOrbits() {
		if (m_Orbits.Count == 0) {
			GetFSM().ChangeState(CharacterWaitState.Instance);
			if (m_DoneOrbitCallback != null) {
				m_DoneOrbitCallback();
			}
			return;
		}
		
		Transform orbit = m_Orbits[0];				
		if (orbit == null) {
			GetFSM().ChangeState(CharacterWaitState.Instance);
			if (m_DoneOrbitCallback != null) {
				m_DoneOrbitCallback();
			}
			return;
		}
		// The waypoint's own z is overwritten with the character's z, so the distance is measured
		// in the plane.
		orbit.position = new Vector3(orbit.position.x, orbit.position.y, transform.position.z);
		m_MovingTargetPos = orbit.position;
		Vector3 currentPosition = transform.position;
		Vector3 diff = m_MovingTargetPos - transform.position;
		m_Direction = diff.normalized;
		m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
		m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed);
		float displayment = m_Speed * Time.deltaTime;
		// Overshoot is carried onto the next segment. Example: a step of 0.5 with 0.2 left snaps
		// to waypoint 0, moves 0.3 toward waypoint 1, and drops waypoint 0.
		if (displayment > diff.magnitude && m_Orbits.Count > 1) {
			float overDisplayment = displayment - diff.magnitude;
			transform.position = m_Orbits[0].position;
			m_Direction = (m_Orbits[1].position - m_Orbits[0].position).normalized;
			transform.position += m_Direction * overDisplayment;
			m_Orbits.RemoveAt(0);
		}
		else {
			// On the last segment the step is capped at the remaining distance. Unity's
			// approximate Vector3 equality then detects arrival and removes the waypoint.
			if (displayment > diff.magnitude) {
				displayment = diff.magnitude;
			}

			Vector3 move = diff.normalized * displayment;
			transform.position += move;
			if (transform.position == orbit.position) {
				if (m_Orbits.Count > 0) {
					m_Orbits.RemoveAt(0);
				}
			}
		}

		UpdateFacing();
	}

	/// <summary>
	/// Restarts distance travelled and speed for a spline move. Both spline overloads of
	/// MoveBySplineOrbit enter this state.
	/// </summary>
	public virtual void OnStartMoveBySplineOrbit() {
		m_CurrentMovedLength = 0;
		m_Speed = m_BaseSpeed;
	}

	/// <summary>
	/// Distance travelled along the spline. It is clamped to the spline length, so the exact
	/// equality check ends the move on the frame after it arrives.
	/// </summary>
	float m_CurrentMovedLength = 0;
	/// <summary>
	/// Walks the BezierSpline set by the BezierSpline overload of MoveBySplineOrbit with the same
	/// length-to-t scheme as OnMovingBySplineOrbit. Facing goes through UpdateFacing.
	/// </summary>
	public void OnMovingBySplineOrbit1() {
		if (m_CurrentMovedLength == m_SplineOrbit.Length) {
			GetFSM().ChangeState(CharacterWaitState.Instance);
			if (m_DoneOrbitCallback != null) {
				m_DoneOrbitCallback();
			}
			return;
		}

		float deltatime = Time.deltaTime;
		Vector3 currentPosition = transform.position;
		m_Speed = m_Speed + m_Acceleration * deltatime;
		m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed);
		float displaymentThisTime = m_Speed * deltatime;
		float totalSplineLength = m_SplineOrbit.Length;
		m_CurrentMovedLength += displaymentThisTime;
		m_CurrentMovedLength = Mathf.Clamp(m_CurrentMovedLength, 0, totalSplineLength);
		float t = m_CurrentMovedLength / totalSplineLength;
		m_MovingTargetPos = m_SplineOrbit.GetPointRuntime(t);
		Vector3 diff = m_MovingTargetPos - transform.position;
		m_Direction = diff.normalized;
		transform.position = m_MovingTargetPos;
		UpdateFacing();

		GameObject dot = SpriteManager.Instance.SpawnPool("Dot");
		dot.transform.localScale = new Vector3(1, 1, 1);
		dot.transform.position = transform.position;
	}

	/// <summary>
	/// Speed accelerates up to max, and the distance travelled is turned into t as a fraction of
	/// the length. Example: length 10 and 2.5 travelled gives t = 0.25. The character is placed
	/// directly on the spline point, not stepped toward it.
	/// </summary>
	public virtual void OnMovingBySplineOrbit() {
		if (m_CurrentMovedLength == m_Spline.Length) {
			GetFSM().ChangeState(CharacterWaitState.Instance);
			if (m_DoneOrbitCallback != null) {
				m_DoneOrbitCallback();
			}
			return;
		}

		float deltatime = Time.deltaTime;
		Vector3 currentPosition = transform.position;
		m_Speed = m_Speed + m_Acceleration * deltatime;
		m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed);
		float displaymentThisTime = m_Speed * deltatime;
		float totalSplineLength = m_Spline.Length;
		m_CurrentMovedLength += displaymentThisTime;
		m_CurrentMovedLength = Mathf.Clamp(m_CurrentMovedLength, 0, totalSplineLength);
		float t = m_CurrentMovedLength / totalSplineLength;
		m_MovingTargetPos = m_Spline.GetPositionOnSpline(t);
		Vector3 diff = m_MovingTargetPos - transform.position;
		transform.position = m_MovingTargetPos;
		m_Direction = diff.normalized;


		// The z rotation is snapped to the direction of travel only when it differs by more than
		// one degree, which avoids resetting it for tiny changes.
		Vector3 up = Vector3.up;
		float diffAnfle = Utilss.AngleBetweenVectors(up, diff);

		float currenAngle = transform.localEulerAngles.z;
		float minus = -diffAnfle;
		if (minus < 0) {
			minus += 360; 
		}
		float delta = minus - currenAngle;
		if (Mathf.Abs(delta) > 1) {
			transform.localEulerAngles = new Vector3(0, 0, minus);
		}

	}

	public virtual void OnEndMoveBySplineOrbit() {

	}

	//---------------------------MovePathState--------------------------//
	int IndexInPath;
	bool IsClosePath;
	bool IsMovePath;
	bool IsMoveBack;
	Vector3[] PathPositions;
	float YBeginPath;
	private Vector3 TargetMove = Vector3.zero;

	/// <summary>
	/// Without follow mode, the path is randomly a loop or a ping-pong and starts at a random
	/// index. With follow mode it starts at index 0 and each y is shifted by the current camera y.
	/// PathPositions references the caller's array, so that shift is written into it. The speeds at
	/// setup are kept as the base for the per-waypoint jitter.
	/// </summary>
	public virtual void OnMovePathSetup(float YBegin, Vector3[] positions, bool IsFollowPath = false)
	{
		_IsFollowPath = IsFollowPath;
		PathPositions = positions;
		if (!_IsFollowPath)
		{
			IsClosePath = Random.Range(0, 2) == 0 ? true : false;
			IndexInPath = Random.Range(0, positions.Length);
		}
		else
		{
			IsClosePath = false;
			IndexInPath = 0;
			float YCameraCurrent = GameManager.Instance.GetMainCamera().transform.position.y;
			for (int i = 0; i < positions.Length; i++)
			{
				PathPositions[i].y = positions[i].y + YCameraCurrent;
			}
		}
		IsMoveBack = false;
		YBeginPath = YBegin;

		TargetMove = PathPositions[IndexInPath];

		_SpeedCurrent = m_Speed;
		_MaxSpeedCurrent = m_MaxSpeed;
	}

	public virtual void OnMovePathStart()
	{

	}
	public virtual void OnMovePathRunning()
	{
		if (!_IsFollowPath)
			OnMovePath_NotFollow();
		else
			OnMovePath_Follow();

	}

	//-------------------PathFollow----------------------------//
	float _SpeedCurrent;
	float _MaxSpeedCurrent;
	private bool _IsFollowPath;
	/// <summary>
	/// On reaching a waypoint, speed is re-rolled in [s-1, s+2] and max speed in [m, m+2], where s
	/// and m are the speeds at setup, so the jitter does not build up.
	/// </summary>
	private void OnMovePath_Follow()
	{
		Vector3 move = moveToTarget(TargetMove);
		transform.position += move;
		if (TargetMove == transform.position)
		{
			m_Speed = Random.Range(_SpeedCurrent - 1, _SpeedCurrent + 2);
			m_MaxSpeed = Random.Range(_MaxSpeedCurrent, _MaxSpeedCurrent + 2);
			IndexInPath++;
			// The last waypoint is kept once it is reached.
			if (IndexInPath >= PathPositions.Length)
			{
				IndexInPath = PathPositions.Length - 1;
			}
			TargetMove = PathPositions[IndexInPath];
		}
	}
	//-------------------PathNotFollow-------------------------//
	private void OnMovePath_NotFollow()
	{
		float YCameraCurrent = GameManager.Instance.GetMainCamera().transform.position.y;
		TargetMove.y = YCameraCurrent + PathPositions[IndexInPath].y;

		Vector3 move = moveToTarget(TargetMove);
		transform.position += move;
		if (TargetMove == transform.position)
		{
			// A loop wraps from the last index to 0. The ping-pong order for three points is 0, 1,
			// 2, 1, 0, then forward again.
			if (IsClosePath)
			{
				IndexInPath++;
				if (IndexInPath >= PathPositions.Length)
				{
					IndexInPath = 0;
				}
			}
			else
			{
				if (!IsMoveBack)
				{
					IndexInPath++;
					if (IndexInPath >= PathPositions.Length)
					{
						// Ping-pong turnaround: after the last point go back to the one before it.
						// A single-point path stays on its only point.
						IndexInPath = Mathf.Max(PathPositions.Length - 2, 0);
						IsMoveBack = true;
					}
				}
				else
				{
					IndexInPath--;
					if (IndexInPath <= -1)
					{
						IsMoveBack = false;
						IndexInPath = 0;
					}
				}
			}
			// The raw waypoint is stored here. Its y is replaced with the camera-relative value at
			// the start of the next frame.
			TargetMove = PathPositions[IndexInPath];
		}
	}

//-------------Meteorite---------------------//
	public virtual void OnMeteoriteSetup(float _Angle, float _ScaleSize)
	{
		transform.localScale = new Vector3(_ScaleSize, _ScaleSize, 1);
		transform.localEulerAngles = new Vector3(0, 0, _Angle);
	}
	public virtual void OnMeteoriteStart()
	{

	}

	/// <summary>
	/// Accelerates up to max speed and travels along its own local down axis.
	/// </summary>
	public virtual void OnMeteoriteRunning()
	{
		m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
		m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed);
		transform.position -= transform.up.normalized * m_Speed * Time.deltaTime;
	}

	//-------------------FollowToPlayer-----------//

	public virtual void OnFollowPlayerStart()
	{

	}

	/// <summary>
	/// Moves along its local down axis while it slerps its rotation toward facing the player. With
	/// the default m_RotateSpeed of 360, the slerp factor is about 5.8 at 60 fps. Slerp clamps that
	/// to 1, so the rotation snaps each frame.
	/// </summary>
	public virtual void OnFollowPlayerRunning()
	{
		m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
		m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed);

		Vector3 posPlayer = AIController.Instance.GetPlayerPosition();
		Vector3 diff = posPlayer - transform.position;
		transform.position -= transform.up.normalized * m_Speed * Time.deltaTime;

		float AngleMeteorite = Utilss.AngleBetweenVectors(diff.normalized, Vector2.down);
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, AngleMeteorite)), m_RotateSpeed * Time.deltaTime);

	}

	//---------------HoveringState---------------//
	protected Vector3 m_HoveringPosition;
	protected float m_HoverOffsetX = 5;
	protected float m_HoverOffsetY = 8;
	/// <summary>
	/// Degrees per second used by rotateToTarget and as the slerp rate when following the player.
	/// </summary>
	protected float m_RotateSpeed = 360;
	protected bool IsUsingFacingMoveInHover;
	public virtual void OnStartHover() {
		FindNewHoveringPosition();
	}
	/// <summary>
	/// Extra drift added to both x and y of each hover step. It decays by one per second, and a
	/// negative roll is clamped to 0 on the next frame.
	/// </summary>
	protected float m_OffsetMovingHover;
	protected float m_HoverOffsetCameraY = 5;
	protected float m_HoverMinOffsetCameraY = 4;
	protected float m_HoverMaxOffsetCameraY = 8;
	/// <summary>
	/// When following the camera, the hover y is the camera y plus the rolled offset, clamped into
	/// camera +4 to +8. Example: a roll of 2.5 lands at camera +4. Reaching the point picks a new
	/// one.
	/// </summary>
	public virtual void OnHovering() {
		if (IsFollowCamera) {
			float minHoverPos = GameManager.Instance.GetMainCamera().transform.position.y + m_HoverMinOffsetCameraY;
			float maxHoverPos = GameManager.Instance.GetMainCamera().transform.position.y + m_HoverMaxOffsetCameraY;
			m_HoveringPosition.y = GameManager.Instance.GetMainCamera().transform.position.y + m_HoverOffsetCameraY;
			if (m_HoveringPosition.y < minHoverPos) {
				m_HoveringPosition.y = minHoverPos;
			}
			if (m_HoveringPosition.y > maxHoverPos) {
				m_HoveringPosition.y = maxHoverPos;
			}
		}

		float deltatime = Time.deltaTime;

		m_OffsetMovingHover -= deltatime;
		if (m_OffsetMovingHover <= 0) {
			m_OffsetMovingHover = 0;
		}

		m_HoveringPosition.z = transform.position.z;
		Vector3 displayment = moveToTarget(m_HoveringPosition);
		displayment.x += m_OffsetMovingHover * deltatime;
		displayment.y += m_OffsetMovingHover * deltatime;

		Vector3 currentPosition = transform.position;
		transform.position += displayment;

		if (IsUsingFacingMoveInHover == true) {
			SetFacingTo((transform.position - currentPosition).normalized);
		}

		if (m_HoveringPosition == transform.position) {
			FindNewHoveringPosition();
		}
	}

	public virtual void OnExitHover() {

	}

	//---------------HorizontalState-------------//
	public void OnSetupHoziontalMove(float _minX, float _maxX, float _minY, float _maxY) {
		GetFSM().ChangeState(CharacterHorizontalState.Instance);
		_minHoziontalX = _minX;
		_maxHoziontalX = _maxX;
		_minHoziontalY = _minY;
		_maxHoziontalY = _maxY;
		_IsGetHoziontalMove = false;
	}
	
	private float _minHoziontalX;
	private float _maxHoziontalX;
	private float _minHoziontalY;
	private float _maxHoziontalY;
	
	private bool _IsGetHoziontalMove;
	private Vector3 _TargetHoziontalMove;
	private float _TimeNextMove;
	private int _indexHoziontalPosition;

	public void OnStartHoziontalMove() {
		
	}

	/// <summary>
	/// Picks one of four corners, numbered 1 to 4 (Random.Range's int max is exclusive), and never
	/// the same corner twice in a row. It re-picks every 2 to 3 seconds whether or not the corner
	/// was reached. Speed here grows with acceleration without the max-speed clamp, and the step
	/// uses half of it.
	/// </summary>
	public void OnHoziontalMoving() {
		if (!_IsGetHoziontalMove) {
			_IsGetHoziontalMove = true;
			int _indexCurrentPosition = Random.Range(1, 5);
			while (_indexCurrentPosition == _indexHoziontalPosition) {
				_indexCurrentPosition = Random.Range(1, 5);
			}
			_indexHoziontalPosition = _indexCurrentPosition;
			if (_indexHoziontalPosition == 1) {
				_TargetHoziontalMove = new Vector3(_minHoziontalX, _minHoziontalY);
			} else if (_indexHoziontalPosition == 2) {
				_TargetHoziontalMove = new Vector3(_minHoziontalX, _maxHoziontalY);
			} else if (_indexHoziontalPosition == 3) {
				_TargetHoziontalMove = new Vector3(_maxHoziontalX, _minHoziontalY);
			} else if (_indexHoziontalPosition == 4) {
				_TargetHoziontalMove = new Vector3(_maxHoziontalX, _maxHoziontalY);
			}
			_TimeNextMove = Random.Range(2f, 3f);
		}
		
		_TimeNextMove -= Time.deltaTime;
		if (_TimeNextMove <= 0) {
			_IsGetHoziontalMove = false;
		}
		m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, new Vector3(GameManager.Instance.GetMainCamera().transform.position.x, Camera.main.transform.position.y) + _TargetHoziontalMove, (m_Speed / 2) * Time.deltaTime);
	}

	public virtual void OnStartMoveOut() {

	}

	public virtual void OnMovingOut() {

	}

	public virtual void OnExitMoveOut() {

	}


	//-------------------Appear State------------------//
	protected Vector3 m_AppearingOffsetPos;
	/// <summary>
	/// Weapons stay silent while entering. The target keeps the current x and sits 8 units above
	/// the camera.
	/// </summary>
	public virtual void OnStartAppear() {
		IsHoldingFire = true;
		m_AppearingOffsetPos = new Vector3(transform.position.x, 8, 0);
	}

	/// <summary>
	/// The target is recomputed each frame relative to the camera, with z fixed at 0. On arrival
	/// firing is released and the character goes to move-path or hover, depending on IsMovePath.
	/// </summary>
	public virtual void OnAppearing() {
		Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;
		m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
		m_MovingTargetPos.z = 0;
		Vector3 displayment = moveToTarget(m_MovingTargetPos);
		transform.position += displayment;

		if (m_MovingTargetPos == transform.position) {
			IsHoldingFire = false;
			if (!IsMovePath)
				GetFSM().ChangeState(CharacterHoverState.Instance);
			else
				GetFSM().ChangeState(CharacterMovePathState.Instance);
		}

	}

	public virtual void OnExitAppear() {

	}

	#region Booster
	/// <summary>
	/// These adders accumulate onto the current stats. ReExecuteAllBuff calls them again for each
	/// buff after it resets the stats it rebuilds.
	/// </summary>
	protected void AddRegen(int amount) {
		m_Regeneration += amount;
	}

	protected void AddTakenDamage(int amount) {
		m_TakenDamage += amount;
	}

	public void AddDecreaseDamage(int amount) {
		m_DecreaseDamage += amount;
	}


	public void AddIncreaseDamage(int amount) {
		m_IncreaseDamage += amount;
	}

	public void SubtractIncreaseDamage(int amount) {
		m_IncreaseDamage -= amount;
	}

	public void AddIncreaseSubShipDamage(int amount) {
		m_IncreaseSubShipDamage += amount;
	}

	/// <summary>
	/// Heals by a percentage of the current max HP through AddHp, so the result is clamped and the
	/// bar is shown. Example: max 200 and 15 percent heal 30.
	/// </summary>
	public void AddPerHp(int per) {
		float amount = (float) m_MaxHp * per / 100;
		AddHp((int) amount);
	}

	/// <summary>
	/// Raises max and current HP by the same amount. m_BaseMaxHp is left alone, so a later
	/// ReExecuteAllBuff falls back to the base max.
	/// </summary>
	public void AddPermanentPercentHp(double per) {
		double amount = m_MaxHp * per / 100d;
		m_MaxHp += (int) amount;
		m_HP += (int) amount;
	}

	public void AddSlowRate(int amount) {
		m_SlowRate += amount;
	}

	/// <summary>
	/// Rebuilds the table from the running total: outcome 0 weighted by the chance and outcome 1 by
	/// the rest. Example: 25 gives weights 25 and 75.
	/// </summary>
	public void AddBlockChance(int amount) {
		m_BlockChance += amount;
		m_BlockChanceTable = new ChanceTable<int>();
		m_BlockChanceTable.addItem(0, (int) m_BlockChance);
		m_BlockChanceTable.addItem(1, 100 - (int) m_BlockChance);
	}

	public void RemoveBlockChance() {
		m_BlockChance = 0.0f;
		m_BlockChanceTable = new ChanceTable<int>();
		m_BlockChanceTable.addItem(0, (int) m_BlockChance);
		m_BlockChanceTable.addItem(1, 100 - (int) m_BlockChance);
	}

	/// <summary>
	/// Same layout as the block table: outcome 0 carries the slash chance and outcome 1 the
	/// remainder.
	/// </summary>
	public void AddSlashChance(int amount) {
		m_SlashChance += amount;
		m_SlashChanceTable = new ChanceTable<int>();
		int slashChance = (int) m_SlashChance;
		int noSlashChance = 100 - slashChance;
		m_SlashChanceTable.addItem(0, slashChance);
		m_SlashChanceTable.addItem(1, noSlashChance);
	}

	public void RemoveSlashChance() {
		m_SlashChance = 0.0f;
		m_SlashChanceTable = new ChanceTable<int>();
		m_SlashChanceTable.addItem(0, (int) m_SlashChance);
		m_SlashChanceTable.addItem(1, 100 - (int) m_SlashChance);
	}

	public void AddCritChance(int amount) {
		m_CriticalChance += amount;
	}

	/// <summary>
	/// Below 6 the level rises, clamped to 6, and the old level is saved. At 7 (super) only the
	/// saved level rises, so leaving super keeps the gain. Example: 5 plus 3 gives 6. Exactly 6 is
	/// left unchanged.
	/// </summary>
	public virtual void AddBooster(int amount = 1) {
		if (m_CurrentBooster < 6) {
			m_PreviousBooster = m_CurrentBooster;
			m_CurrentBooster += amount;
			m_CurrentBooster = Mathf.Clamp(m_CurrentBooster, 0, 6);
		}
		else if (m_CurrentBooster == 7) {
			m_PreviousBooster += amount;
			m_PreviousBooster = Mathf.Clamp(m_PreviousBooster, 0, 6);
		}
	}

	/// <summary>
	/// Clamped to 0 to 7, so subtracting 1 from super (7) gives 6.
	/// </summary>
	public void SubtractBooster(int amount) {
		if (m_CurrentBooster > 0) {
			m_CurrentBooster -= amount;
			m_CurrentBooster = Mathf.Clamp(m_CurrentBooster, 0, 7);
		}
	}

	/// <summary>
	/// Remembers the current level. Calling it again while already super does not overwrite the
	/// saved level.
	/// </summary>
	public void ChangeToSuper() {
		if (m_CurrentBooster == 7) {
			return;
		}
		m_PreviousBooster = m_CurrentBooster;
		m_CurrentBooster = 7;
	}

	#endregion


	//-----------------------------------//
	public void RotateTo(Vector3 targetDirection, float limitedTime, UnityAction callback) {
		if (IsRotating) {
			return;
		}
		m_RotateDoneCallback = callback;
		m_TargetDirection = targetDirection;
		m_LimitedRotatingTime = limitedTime;
		GetFSM().ChangeState(CharacterRotatingState.Instance);
	}

	protected void RotateSameTime(float angle) {
		IsRotating = true;
		m_EndRotatingAngle = angle;
	}

	/// <summary>
	/// Seconds the bar stays visible after ShowHpBar(true).
	/// </summary>
	private float m_HpBarShowTime = 2.0f;
	private float m_CurrentHpBarShowTime = 2.0f;
	/// <summary>
	/// Showing re-arms the timer but only activates the object if the previous timer had run out.
	/// It is refused when the info hides HP. Hiding takes effect at once and leaves the timer as it
	/// is.
	/// </summary>
	public void ShowHpBar(bool isActive = true) {
		if (m_HpBar != null) {
			if (isActive) {
				if (!m_CharacterInfo.isShowHP) {
					return;
				}
				if (m_CurrentHpBarShowTime <= 0) {
					m_HpBar.gameObject.SetActive(true);
				}
				m_CurrentHpBarShowTime = m_HpBarShowTime;
			}
			else {
				m_HpBar.gameObject.SetActive(false);
			}
		}
	}

	public void ReloadAll() {
		for (int i = 0, size = m_MainParts.Count; i < size; i++) {
			m_MainParts[i].Reload();
		}
	}

	/// <summary>
	/// Main fighters, and the enum's default value, pick a color tier from the first main part's
	/// level: level 25 gives 25 / 10 + 1 = 3, so the sprite is assetName_3. These types therefore
	/// need m_MainParts[0]. Infos with isChangeImage use m_Level as the suffix.
	/// </summary>
	public virtual void UpdateImage() {
		string imageInfo = string.Empty;

		if (m_IngameType == default(IngameType) || m_IngameType == IngameType.MAIN_FIGHTER) {
			int color = m_MainParts[0].Level / 10 + 1;
			imageInfo = m_CharacterInfo.assetName + "_" + color;
		} 
		else if (m_CharacterInfo.isChangeImage) {
			int color = m_Level;
			imageInfo = m_CharacterInfo.assetName + "_" + color;
		}
		else {
			imageInfo = m_CharacterInfo.assetName;
		}

		if (m_Image != null) {
			m_Image.Init();
			m_Image.SetSprite(SpriteManager.Instance.GetSpriteByName(imageInfo));
		}
	}

	public virtual void UpdateSuperImage() {
	}

	/// <summary>
	/// AI parts are re-aimed at the player before each shot. Other parts keep their own direction.
	/// </summary>
	public virtual void Fire() {
		if (m_MainParts.Count > 0) {
			for (int i = 0, size = m_MainParts.Count; i < size; i++) {
				MainPart mp = m_MainParts[i];
				if (mp.IsReadyToShoot())
				{
					if (IsAI == true)
					{
						mp.SetFireDirection(GetFireDirection());
					}
					mp.Fire();
				}
			}
		}
	}

	public virtual void StopFire() {
		if (m_MainParts.Count > 0) {
			for (int i = 0, size = m_MainParts.Count; i < size; i++) {
				MainPart mp = m_MainParts[i];
				mp.StopFire();
			}
		}
	}

	public virtual void ResumeFire() {
		if (m_MainParts.Count > 0) {
			for (int i = 0, size = m_MainParts.Count; i < size; i++) {
				MainPart mp = m_MainParts[i];
				mp.ResumeFire();
			}
		}
	}

	public virtual void MoveToTarget(Vector3 targetPos) {
		m_MovingTargetPos = targetPos;
		UpdateFacing();
	}

	public virtual void FollowTarget(Transform target, Vector3 followingOffset) {
		GetFSM().ChangeState(CharacterFollowState.Instance);
		m_FollowingTarget = target;
		m_FollowingOffset = followingOffset;
	}

	public virtual void ChaseToTarget(Transform target) {
		GetFSM().ChangeState(CharacterChasingState.Instance);
	}

	public virtual void UpdateFacing() {
		SetFacingTo(m_Direction);
	}

	/// <summary>
	/// The angle from world up is negated into the z rotation. A value above 360 is brought back by
	/// one turn.
	/// </summary>
	public void SetFacingTo(Vector3 direction) {
		float angle = Utilss.AngleBetweenVectors(Vector3.up, direction);

		if (angle > 360) {
			angle -= 360; 
		}
		transform.localEulerAngles = new Vector3(0, 0, -angle);
	}

	public override void OnHit(int damage, Vector3 hitPos) {
		Damaged(damage);
	}

	/// <summary>
	/// Values InitSpecification stores, which ReExecuteAllBuff and Reset restore the current stats
	/// from.
	/// </summary>
	protected int m_BaseMaxHp;
	protected int m_BaseRegeneration;
	protected int m_BaseDamage;
	protected int m_BaseSuperTime;
	protected int m_BaseGoldEarn;

	protected float m_BaseMaxSpeed;
	protected float m_BaseSpeed;
	protected float m_BaseAccelerationSpeed;
	protected float m_BaseAttackSpeed;

	protected float m_BaseTakeDamage;
	protected float m_BaseCriticalChance;
	protected float m_IncreaseSubShipDamage;
	protected float m_BaseMaxAttackSpeed;
	
	/// <summary>
	/// Hits on an already dead character and non-positive damage are ignored. The taken-damage
	/// modifier is applied and HP may go below zero before Dead sets it to 0. Example: 40 HP hit
	/// for 50 with +20 percent taken loses 60, so Dead runs.
	/// </summary>
	public virtual void Damaged(int damage) {
		if (m_HP <= 0) {
			return;
		}
		if (damage <= 0) {
			return;
		}
		m_HP = m_HP - CountTakenDamage(damage);
		if (m_HP <= 0) {
			Dead();
		}
		float per = (float) m_HP * 100 / (float) m_MaxHp;
		SetHPBar(per);
		ShowHpBar(true);
	}

	/// <summary>
	/// The collider is disabled so no further hits register, then the state machine switches to the
	/// dead state.
	/// </summary>
	public virtual void Dead() {
		m_HP = 0;
		if (m_Collider) {
			m_Collider.enabled = false;
		}
		ShowHpBar(false);
		
		GetFSM().ChangeState(CharacterDeadState.Instance);
	}

	public virtual void Execute() {

	}

	protected UnityAction m_DoneOrbitCallback;
	protected UnityAction m_DeadCallback;
	/// <summary>
	/// The caller's list is copied because OnMovingByOrbits removes entries as it goes. The
	/// Transforms themselves are shared, and their z is rewritten while moving.
	/// </summary>
	public virtual void MoveByOrbits(List<Transform> orbits, UnityAction doneCallback = null) {
		m_Orbits.Clear();
		m_DoneOrbitCallback = doneCallback;
		for (int i = 0, size = orbits.Count; i < size; i++) {
			m_Orbits.Add(orbits[i]);	
		}
		GetFSM().ChangeState(CharacterMoveByOrbits.Instance);
	}
	/// <summary>
	/// The BezierSpline goes into m_SplineOrbit. The Spline overload uses m_Spline, and both enter
	/// the same spline state.
	/// </summary>
	public virtual void MoveBySplineOrbit(BezierSpline spline, UnityAction doneCallback = null) {
		m_SplineOrbit = spline;
		m_DoneOrbitCallback = doneCallback;
		GetFSM().ChangeState(CharacterMoveBySplineOrbits.Instance);
	}

	public virtual void MoveBySplineOrbit(Spline spline, UnityAction doneCallback = null)
	{
		m_Spline = spline;
		m_DoneOrbitCallback = doneCallback;
		GetFSM().ChangeState(CharacterMoveBySplineOrbits.Instance);
	}

	/// <summary>
	/// Speed is reset to base, then x is re-rolled within plus or minus m_HoverOffsetX at the
	/// current y until the new point is at least 1 unit from the old one. The drift and the camera
	/// y offset are re-rolled each pass as well.
	/// </summary>
	public virtual Vector3 FindNewHoveringPosition() {
		m_Speed = m_BaseSpeed;
		Vector3 oldHoveringPos = m_HoveringPosition;
		float magOldNew = 0;
		while (magOldNew < 1) {
			m_OffsetMovingHover = Random.Range(-m_Speed, m_Speed);
			m_HoverOffsetCameraY = Random.Range(2f, m_HoverOffsetY);
			m_HoveringPosition = new Vector3(
				Random.Range(-m_HoverOffsetX, m_HoverOffsetX),
				transform.position.y,
				0);
			magOldNew = (oldHoveringPos - m_HoveringPosition).magnitude;
		}
		return m_HoveringPosition;
	}

	/// <summary>
	/// Returns the step without applying it. As a side effect it updates m_Direction and
	/// accelerates m_Speed, clamped to 0 to max. The step is capped at the remaining distance, so
	/// callers land exactly on the target. Example: speed 4 and dt 0.02 give 0.08, but only 0.05 if
	/// that is all that is left.
	/// </summary>
	public virtual Vector3 moveToTarget(Vector3 target) {
		float deltatime = Time.deltaTime;
		Vector3 currentPosition = transform.position;
		Vector3 diff = target - transform.position;
		m_Direction = diff.normalized;
		m_Speed = m_Speed + m_Acceleration * deltatime;
		m_Speed = Mathf.Clamp(m_Speed, 0, m_MaxSpeed);
		float displayment = m_Speed * deltatime;
		if (displayment > diff.magnitude) {
			displayment = diff.magnitude;
		}

		Vector3 move = diff.normalized * displayment;

		return move;

	}

	/// <summary>
	/// The target is in the same 0 to 360 form as the negated z angle. The step is at most
	/// m_RotateSpeed * dt and is clamped to the remaining difference. Example: 360 deg/s at dt 0.02
	/// allows 7.2 degrees, but only 5 if 5 remain. A positive difference lowers z.
	/// </summary>
	protected Vector3 rotateToTarget(float target) {
		float minus = -transform.localEulerAngles.z;
		if (minus < 0) {
			minus += 360;
		}

		float delta = target - minus;

		bool isCounterClockWise = false;
		if (delta < 0) {
			isCounterClockWise = true;
		}

		float currentAngle = 0;
		if (delta != 0) {
			currentAngle = m_RotateSpeed * Time.deltaTime;
			if (!isCounterClockWise) {
				currentAngle = -currentAngle;
			}
			currentAngle = -Mathf.Sign(currentAngle) * Mathf.Clamp(Mathf.Abs(currentAngle), 0, Mathf.Abs(delta));
		}	
		return new Vector3(0, 0, -currentAngle);
	}

	/// <summary>
	/// m_Regeneration is a percentage of max HP, in integer math. Example: max 250 at 3 heals 750 /
	/// 100 = 7, and small max HP can round to 0.
	/// </summary>
	public virtual void Regen() {
		if (m_HP < m_MaxHp) {
			int amount = m_MaxHp * m_Regeneration / 100;
			AddHp(amount);
		}
	}

	public void ResetRegen() {
		m_Regeneration = m_BaseRegeneration;
	}

	/// <summary>
	/// A buff with the same owner and type is not added twice. A timed duplicate only refreshes the
	/// duration, and the existing ID is returned. New buffs are stored as copies, so the caller's
	/// object is never held. Stats are rebuilt afterwards.
	/// </summary>
	public virtual int AddBuff(BuffInfo bif) {
		for (int i = 0, size = m_AddedBuffes.Count; i < size; i++) {
			BuffInfo bof = m_AddedBuffes[i];
			if (bof.GetOwnerID() == bif.GetOwnerID() &&
				bof.BuffType == bif.BuffType) {
				if (!bof.IsPernamentBuff) {
					bof.m_AffectedTime = bif.m_AffectedTime;
				}
				return bof.ID;
			}
		}

		BuffInfo newBuff = new BuffInfo();
		newBuff.Init(
			bif.BuffType,
			bif.Value,
			bif.m_AffectedTime,
			bif.IsPernamentBuff,
			bif.IsLinkedBuff());
		newBuff.SetOwnerID(bif.GetOwnerID());
		m_AddedBuffes.Add(newBuff);

		ReExecuteAllBuff();

		return newBuff.ID;
		
	}
	
	/// <summary>
	/// Matches by reference. AddBuff stores copies, so the object passed to AddBuff will not match.
	/// Stats stay as they are until the next ReExecuteAllBuff.
	/// </summary>
	public void RemoveBuff(BuffInfo bif) {
		if (m_AddedBuffes.Contains(bif)) {
			m_AddedBuffes.Remove(bif);
		}
	}
	
	/// <summary>
	/// Removes every entry with this ID. Stats are not recomputed here.
	/// </summary>
	public void RemoveBuff(int buffID) {
		int i = 0;
		while (i < m_AddedBuffes.Count) {
			if (m_AddedBuffes[i].ID == buffID) {
				m_AddedBuffes.RemoveAt(i);
			}
			else {
				i++;
			}
		}
	}

	/// <summary>
	/// The HP percentage is kept across max-HP changes. Example: 50/100 with a 20 percent HP buff
	/// becomes max 120 and HP 60.
	/// </summary>
	public void ReExecuteAllBuff() {
		float per = GetCurrentHpPercentage();
		m_MaxHp = m_BaseMaxHp;
		m_HP = (int) (m_MaxHp * per / 100);
		m_Damage = m_BaseDamage;
		m_Speed = m_BaseSpeed;
		m_Regeneration = m_BaseRegeneration;

		m_TakenDamage = 0f;
		m_SlowRate = 0f;
		m_BlockChance = 0f;
		m_SlashChance = 0f;
		RemoveBlockChance();
		for (int i = 0, size = m_AddedBuffes.Count; i < size; i++) {
			BuffInfo bif = m_AddedBuffes[i];
			ExecuteBuff(bif);
		}
	}

	/// <summary>
	/// HP buffs add a percentage of the base max, so two 10 percent buffs add 20 percent of base.
	/// DAMAGE goes into m_IncreaseDamage and EXHAUSTED into m_DecreaseDamage. SPEED changes nothing
	/// here.
	/// </summary>
	private void ExecuteBuff(BuffInfo bif) {
		float per;
		switch (bif.BuffType) {
			case BuffTypeID.HP:
				per = GetCurrentHpPercentage();
				m_MaxHp += (int) (m_BaseMaxHp * bif.Value / 100);
				m_HP = (int) (m_MaxHp * per / 100);
				break;

			case BuffTypeID.DAMAGE:
				AddIncreaseDamage((int) bif.Value);
				break;

			case BuffTypeID.SPEED:
				break;

			case BuffTypeID.REGEN:
				AddRegen((int) bif.Value);
				break;

			case BuffTypeID.TAKE_DAMAGE:
				AddTakenDamage((int) bif.Value);
				break;

			case BuffTypeID.BLOCK_CHANCE:
				AddBlockChance((int) bif.Value);
				break;

			case BuffTypeID.EXHAUSTED:
				AddDecreaseDamage((int) bif.Value);
				break;

			case BuffTypeID.SLOW_BULLET:
				AddSlowRate((int) bif.Value);
				break;

			case BuffTypeID.SLASH_CHANCE:
				AddSlashChance((int) bif.Value);
				break;

		}
	}

	/// <summary>
	/// Rolls the damaged-drop table built by InitDrop.
	/// </summary>
	public bool IsGoodToDamageDrop() {
		if (m_DamagedDropChanceTable.GetRandomItem()) {
			return true;
		}
		return false;
	}

	public virtual bool IsGoodToDeadDrop() {
		if (m_DeadDropChanceTable.GetRandomItem()) {
			return true;
		}
		return false;
	}

	public void ResetSpeed() {
		m_Speed = m_BaseSpeed;
	}

	/// <summary>
	/// Returns the character to the pool. IsDeactive makes IsDead true, the state goes to wait,
	/// callbacks and orbits are cleared, and the HP bar goes back to the manager. Buffs are left
	/// for InitSpecification to clear.
	/// </summary>
	public override void Reset() {
		UnregisterInScene();
		IsDeactive = true;

		GetFSM().ChangeState(CharacterWaitState.Instance);
		
		transform.localScale = new Vector3(1, 1, 1);
		transform.localEulerAngles = new Vector3(0, 0, 0);

		m_DoneOrbitCallback = null;
		m_DeadCallback = null;

		m_Orbits.Clear();

		m_MaxHp = m_BaseMaxHp;
		m_HP = 0;
		m_MaxSpeed = m_BaseMaxSpeed;
		m_Speed = m_BaseSpeed;
		m_Regeneration = m_BaseRegeneration;

		m_ChasingTarget = null;
		IsFollowCamera = false;
		IsMovePath = false;
		IsHoldingFire = false;
		m_Owner = null;

		IsSub = false;

		IsInSideCamera = false;
		
		SetHPBar(100);

		if (m_HpBar != null) {
			GameManager.Instance.m_HpBarManager.PushHpBar(m_HpBar.gameObject);
			m_HpBar = null;
		}
		if (m_Image != null) {
			m_Image.Reset();
		}
	}



	/// <summary>
	/// -1 until InitCharacterInfo stores the info's id.
	/// </summary>
	[HideInInspector]
	public int m_CharacterInfoID = -1;
	[HideInInspector]
	public bool IsSub;
	[HideInInspector]
	public bool IsFollowCamera;
	[HideInInspector]
	public bool IsHoldingFire;
	/// <summary>
	/// Gates SetCollider. Only special colliders take a size from the info.
	/// </summary>
	[HideInInspector]
	public bool IsSpecialCollider;
	[HideInInspector]
	public int m_DropMatchID;

	public Collider2D m_Collider;
	public Rigidbody2D m_Rigidbody;
	public PartSprite m_Image;
	[HideInInspector]
	public Character m_Owner;

	public CorePart m_CorePart;
	public SubPart m_SubPart;
	public List<MainPart> m_MainParts = new List<MainPart>();
	[HideInInspector]
	public HPBar m_HpBar;
	/// <summary>
	/// Set from the info in InitSpecification. InVisibleHpBar clears it.
	/// </summary>
	[HideInInspector]
	public bool IsShowHpBar = true;
	protected float m_HpBarOffset = 1.0f;

	protected StateMachine<Character> m_StateMachine;
	protected Vector3 m_MovingTargetPos;
	protected Vector3 m_FollowingOffset;
	protected Vector3 m_Direction;
	protected CharacterInfo m_CharacterInfo;

	/// <summary>
	/// Countdown to the next one-second regeneration tick.
	/// </summary>
	protected float m_CurrentRegenTime;

	protected float m_EndRotatingAngle;

	protected Vector3 m_TargetDirection;

	protected int m_Level;
	/// <summary>
	/// Percentage of max HP healed per regeneration tick.
	/// </summary>
	protected int m_Regeneration;
	protected float m_MaxSpeed;
	protected float m_MinSpeed;
	protected float m_Speed;
	protected float m_ConstantSpeed;
	protected float m_Acceleration;
	/// <summary>
	/// Percentages used by CountTakenDamage and CountDamage.
	/// </summary>
	protected float m_TakenDamage;
	protected float m_DecreaseDamage;
	protected float m_IncreaseDamage;
	protected int m_Damage;
	protected float m_SlowRate;
	protected float m_BlockChance;
	protected float m_SlashChance;
	/// <summary>
	/// Outcome 0 carries the chance weight and outcome 1 the remainder of 100.
	/// </summary>
	protected ChanceTable<int> m_BlockChanceTable = new ChanceTable<int>();
	protected ChanceTable<int> m_SlashChanceTable = new ChanceTable<int>();
	protected float m_CriticalChance;
	protected ChanceTable<bool> m_DeadDropChanceTable = new ChanceTable<bool>();
	protected ChanceTable<bool> m_DamagedDropChanceTable = new ChanceTable<bool>();
	protected float m_DeadDropRate;
	protected float m_DamagedDropRate;
	protected float m_SuperTime;

	protected Transform m_ChasingTarget;
	protected Transform m_FollowingTarget;
	
	protected List<Transform> m_Orbits = new List<Transform>();

	/// <summary>
	/// The character's own copies of buffs, made by AddBuff.
	/// </summary>
	protected List<BuffInfo> m_AddedBuffes = new List<BuffInfo>();

	protected int m_Side;
	protected int m_CurrentBooster;
	protected int m_PreviousBooster;

	/// <summary>
	/// Starts true, so a new character counts as dead until InitSpecification runs.
	/// </summary>
	protected bool IsDeactive = true;
	protected bool IsAI;

	protected bool IsRotating;
	
	protected IngameType m_TargetType;
	protected float m_MaxAttackSpeed;
	protected BezierSpline m_SplineOrbit;
	protected Spline m_Spline;
	protected UnityAction m_RotateDoneCallback;


	protected Vector3 m_AppearPosition;
}
