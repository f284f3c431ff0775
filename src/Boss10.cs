/*
 * Runs a boss fought through eight separately destroyable weapon parts. Battlecry resets the
 * fight, samples one of the DOTween paths at random and starts the appear state; OnAppearing moves
 * the boss to 6.5 units above the camera, then opens groups 2 and 3 and switches to path movement.
 * AttackBehavior then fires every open group on its own countdown. Destroying group 2 opens group
 * 1, losing either group 3 part opens its own group 4 pair, and the eighth counted destruction
 * puts the boss into its dead state.
 */
using UnityEngine;
using DG.Tweening;

public class Boss10 : Boss
{
	public Boss10Weapon1 _Boss10Weapon1_1;
	public MainPart _Boss10Weapon1_2;

	public Boss10Weapon2 _Boss10Weapon2_1;
	public MainPart _Boss10Weapon2_2;

	public Boss10Weapon3 _Boss10Weapon3_1;
	public MainPart _Boss10Weapon3_2;
	public MainPart _Boss10Weapon3_3;

	public Boss10Weapon3 _Boss10Weapon3_4;
	public MainPart _Boss10Weapon3_5;
	public MainPart _Boss10Weapon3_6;

	public Boss10Weapon4 _Boss10Weapon4_1;
	public Boss10Weapon4 _Boss10Weapon4_2;
	public Boss10Weapon4 _Boss10Weapon4_3;
	public Boss10Weapon4 _Boss10Weapon4_4;

	/// <summary>
	/// Battlecry picks one entry at random, so the array must not be empty.
	/// </summary>
	public DOTweenPath[] paths;

	/// <summary>
	/// Seconds between volleys per group, seeded from each group's first part in Battlecry; groups
	/// 1 to 3 then reload theirs from whichever part just fired.
	/// </summary>
	float _TimeAttack3;
	float _TimeAttack2;
	float _TimeAttack1;

	float _CountDownTime1 = 0;
	float _CountDownTime2 = 0;
	float _CountDownTime3 = 0;
	float _CountDownTime4_1 = 0;
	float _CountDownTime4_2 = 0;

	float _TimeAttack4 = 3;

	bool _IsOpenWeapon1;
	bool _IsOpenWeapon2;
	bool _IsOpenWeapon3;
	bool _IsOpenWeapon4_1;
	bool _IsOpenWeapon4_2;
	/// <summary>
	/// Set as soon as a group 4 pair is asked to open, before its animation ends, so each pair
	/// opens at most once.
	/// </summary>
	bool _IsStartedWeapon4_1;
	bool _IsStartedWeapon4_2;

	int _CountWeaponDestroy = 0;

	int _IndexWeapon1 = 0;
	int _IndexWeapon2 = 0;
	int _IndexWeapon3 = 0;
	int _IndexWeapon4 = 0;
	int _TypeWeapon3Attack = 0;

	void Awake () {
		Init();
		GetFSM().ChangeState(CharacterWaitState.Instance);
		GameManager.Instance.SetActiveWinDetectingCollider(false);
	}

	public override void Battlecry()
	{
		base.Battlecry();
		_CountWeaponDestroy = 0;

		_IndexWeapon1 = 0;
		_IndexWeapon2 = 0;
		_IndexWeapon3 = 0;
		_IndexWeapon4 = 0;

		_IsOpenWeapon1 = false;
		_IsOpenWeapon2 = false;
		_IsOpenWeapon3 = false;
		_IsOpenWeapon4_1 = false;
		_IsOpenWeapon4_2 = false;
		_IsStartedWeapon4_1 = false;
		_IsStartedWeapon4_2 = false;

		_TimeAttack1 = _Boss10Weapon1_1.GetAttackSpeed();
		_TimeAttack2 = _Boss10Weapon2_1.GetAttackSpeed();
		_TimeAttack3 = _Boss10Weapon3_1.GetAttackSpeed ();
		_TimeAttack4 = _Boss10Weapon4_1.GetAttackSpeed();

		// Held until OnAppearing reaches its target, so OnWeaponRunning returns early during the
		// entry.
		IsHoldingFire = true;

		SetMovePath(true);

		transform.localScale = new Vector3(1.3f, 1.3f, 1f);

		float cameraY = GameManager.Instance.GetMainCamera().transform.position.y;

		int randomPath = Random.Range(0, paths.Length);
		// The chosen path is copied at its local position and sampled with 10 subdivisions per
		// segment, then the copy is destroyed; only the point list and the camera's height reach
		// OnMovePathSetup.
		Transform pathCpy = Instantiate(paths[randomPath].transform, Vector3.zero + paths[randomPath].transform.localPosition, Quaternion.identity);
		Vector3[] points = pathCpy.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
		Destroy(pathCpy.gameObject);
		OnMovePathSetup(cameraY, points, false);

		// Switched off here and not turned back on in this class; each part enables its own
		// collider when its open animation completes.
		m_Collider.enabled = false;

		GetFSM().ChangeState(CharacterAppearState.Instance);
	}

	public override void OnAppearing()
	{		
		// Sent on every call, not only the first, so all enemies keep being told to move out while
		// the boss arrives.
		IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0f, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));

		Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;
		m_MovingTargetPos = cameraPos + new Vector3(0f, 6.5f, 0f);
		m_MovingTargetPos.z = 0f;

		Vector3 dir = moveToTarget(m_MovingTargetPos);
		transform.position += dir;

		// Exact equality means the step landed on the target; clearing IsHoldingFire makes this
		// hand-over happen once, opening groups 2 and 3 together.
		if (m_MovingTargetPos == transform.position && IsHoldingFire)
		{
			IsHoldingFire = false;

			Weapon2Open();
			Weapon3Open();

			GetFSM().ChangeState(CharacterMovePathState.Instance);
		}
	}

	public override void OnWeaponRunning()
	{
		if (IsHoldingFire)
			return;

		Transform camTransform = GameManager.Instance.GetMainCamera().transform;

		// No attacks while the boss is more than 8.5 units above the camera: with the camera at y
		// 10, a boss at y 19 skips this frame.
		if (transform.position.y > camTransform.position.y + 8.5f)
			return;

		AttackBehavior();
	}

	void AttackBehavior()
	{

		if(_IsOpenWeapon1) _CountDownTime1 += Time.deltaTime;
		if(_IsOpenWeapon2) _CountDownTime2 += Time.deltaTime;
		if(_IsOpenWeapon3) _CountDownTime3 += Time.deltaTime;
		if(_IsOpenWeapon4_1) _CountDownTime4_1 += Time.deltaTime;
		if(_IsOpenWeapon4_2) _CountDownTime4_2 += Time.deltaTime;

		// Reaching the interval resets the countdown to 0 before firing, dropping any overshoot;
		// with a 1 s interval at 60 frames per second, volleys come about every 1.0 to 1.017 s.
		if(_CountDownTime1 >= _TimeAttack1) {
			_CountDownTime1 = 0;
			Weapon1Attack();
		}

		if (_CountDownTime2 >= _TimeAttack2) {
			_CountDownTime2 = 0;
			Weapon2Attack();
		}

		if (_CountDownTime3 >= _TimeAttack3) {
			_CountDownTime3 = 0;
			Weapon3_Attack();
		}

		if(_CountDownTime4_1 >= _TimeAttack4) {
			_CountDownTime4_1 = 0;
			Weapon4_1Attack();
		}

		if(_CountDownTime4_2 >= _TimeAttack4) {
			_CountDownTime4_2 = 0;
			Weapon4_2Attack();
		}
	}

	void Weapon1Open() {
		// Priming at half the interval brings the first volley half an interval after the open
		// animation finishes, 1 s for a 2 s interval. The part gets 30 percent of m_MaxHp as its
		// own HP, 300 for 1000.
		_CountDownTime1 = _TimeAttack1 * 0.5f;

		_Boss10Weapon1_1._OpenWeaponDone += () => 
		{
			_IsOpenWeapon1 = true;
		};

		_Boss10Weapon1_1.Open();

		float randomHP = m_MaxHp * 30 / 100;
		_Boss10Weapon1_1.ActiveStandalone((int)randomHP);

		GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon1_1.m_HpBar = hpBar.GetComponent<HPBar>();

		_Boss10Weapon1_1.onDestroyEvent += () => {
			Weapon1Destroyed();
		};
	}

	void Weapon1Attack() {
		// Alternates the two parts and takes the next interval from the one that fired; once the
		// main part is destroyed neither fires, the interval stays as it was and the index keeps
		// cycling.
		if(!_Boss10Weapon1_1.IsDestroyed()) {
			if(_IndexWeapon1 == 0) {
				_TimeAttack1 = _Boss10Weapon1_1.GetAttackSpeed();
				_Boss10Weapon1_1.Fire();
			} else if(_IndexWeapon1 == 1) {
				_TimeAttack1 = _Boss10Weapon1_2.GetAttackSpeed();
				_Boss10Weapon1_2.Fire();
			}
		}

		_IndexWeapon1++;

		if(_IndexWeapon1 >= 2)
			_IndexWeapon1 = 0;
	}

	void Weapon1Destroyed() {
		_CountWeaponDestroy++;

		CheckBossDead();
	}

	/// <summary>
	/// The countdown is not primed here, so the first volley comes a full interval after the open
	/// animation; the part gets 25 percent of m_MaxHp.
	/// </summary>
	void Weapon2Open() {

		_Boss10Weapon2_1._OpenWeaponDone += () => 
		{
			_IsOpenWeapon2 = true;
		};

		_Boss10Weapon2_1.Open();

		float randomHP = m_MaxHp * 25 / 100;
		_Boss10Weapon2_1.ActiveStandalone((int)randomHP);

		GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon2_1.m_HpBar = hpBar.GetComponent<HPBar>();

		_Boss10Weapon2_1.onDestroyEvent += () => {
			Weapon2Destroyed();
		};
	}

	void Weapon2Attack() {
		if(!_Boss10Weapon2_1.IsDestroyed()) {
			if(_IndexWeapon2 == 0) {
				_TimeAttack2 = _Boss10Weapon2_1.GetAttackSpeed();
				_Boss10Weapon2_1.Fire();
			} else if(_IndexWeapon2 == 1) {
				_TimeAttack2 = _Boss10Weapon2_2.GetAttackSpeed();
				_Boss10Weapon2_2.Fire();
			}
		}

		_IndexWeapon2++;

		if(_IndexWeapon2 >= 2)
			_IndexWeapon2 = 0;
	}

	void Weapon2Destroyed() {
		// Group 1 opens only once group 2 falls. This handler does not call CheckBossDead, so its
		// count is only checked by the next destruction that does.
		if(!_IsOpenWeapon1) Weapon1Open();

		_CountWeaponDestroy++;
	}

	void Weapon3Open() {
		// Priming at 0.8 of the interval means the first volley comes 0.2 intervals after
		// whichever part of the pair finishes opening first, since both callbacks set the same
		// flag. Each part gets 20 percent of m_MaxHp.
		_CountDownTime3 = _TimeAttack3 * 0.8f;

		_Boss10Weapon3_1._OpenWeaponDone += () => 
		{
			_IsOpenWeapon3 = true;
		};

		_Boss10Weapon3_1.Open();

		float randomHP = m_MaxHp * 20 / 100;
		_Boss10Weapon3_1.ActiveStandalone((int)randomHP);

		GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon3_1.m_HpBar = hpBar.GetComponent<HPBar>();

		_Boss10Weapon3_1.onDestroyEvent += () => {
			// Losing a part cuts the current interval by a fifth, 2 s to 1.6 s, but Weapon3_Attack
			// reloads _TimeAttack3 on its next volley, so the cut lasts one countdown.
			_TimeAttack3 *= 0.8f;
			Weapon3Destroyed();
		};

		_Boss10Weapon3_4._OpenWeaponDone += () => 
		{
			_IsOpenWeapon3 = true;
		};

		_Boss10Weapon3_4.Open();

		float randomHP2 = m_MaxHp * 20 / 100;
		_Boss10Weapon3_4.ActiveStandalone((int)randomHP2);

		GameObject hpBar2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon3_4.m_HpBar = hpBar2.GetComponent<HPBar>();

		_Boss10Weapon3_4.onDestroyEvent += () => {
			_TimeAttack3 *= 0.8f;
			Weapon3Destroyed();
		};
	}

	void Weapon3_Attack() {
		// Step 0 fires both main parts, steps 1 and 2 fire each side's companion parts. Each side
		// is gated on its own main part, while the interval always comes from the 3_1 side's part
		// for that step, even after that side is destroyed.
		if(_IndexWeapon3 == 0) {
			_TimeAttack3 = _Boss10Weapon3_1.GetAttackSpeed();
			if(!_Boss10Weapon3_1.IsDestroyed()) _Boss10Weapon3_1.Fire();
			if(!_Boss10Weapon3_4.IsDestroyed()) _Boss10Weapon3_4.Fire();
		} else if(_IndexWeapon3 == 1) {
			_TimeAttack3 = _Boss10Weapon3_2.GetAttackSpeed();
			if(!_Boss10Weapon3_1.IsDestroyed()) _Boss10Weapon3_2.Fire();
			if(!_Boss10Weapon3_4.IsDestroyed()) _Boss10Weapon3_5.Fire();
		} else if(_IndexWeapon3 == 2) {
			_TimeAttack3 = _Boss10Weapon3_3.GetAttackSpeed();
			if(!_Boss10Weapon3_1.IsDestroyed()) _Boss10Weapon3_3.Fire();
			if(!_Boss10Weapon3_4.IsDestroyed()) _Boss10Weapon3_6.Fire();
		}

		_IndexWeapon3++;
		_TypeWeapon3Attack++;

		if(_IndexWeapon3 >= 3)
			_IndexWeapon3 = 0;
	}

	void Weapon3Destroyed() {
		// Each side that has fallen opens its own group 4 pair; the started flag guards against a
		// second open, even while the first pair is still opening.
		if(_Boss10Weapon3_1.IsDestroyed()) {
			if(!_IsStartedWeapon4_1) {
				_IsStartedWeapon4_1 = true;
				Weapon4_1Open();
			}
		}

		if(_Boss10Weapon3_4.IsDestroyed()) {
			if(!_IsStartedWeapon4_2) {
				_IsStartedWeapon4_2 = true;
				Weapon4_2Open();
			}
		}

		_CountWeaponDestroy++;

		CheckBossDead();
	}

	void Weapon4_1Open() {
		// Opens parts 4_1 and 4_4 as one pair sharing the _IsOpenWeapon4_1 flag and countdown;
		// each part gets 10 percent of m_MaxHp and reports to Weapon4Destroyed.
		_Boss10Weapon4_1._OpenWeaponDone += () => 
		{
			_IsOpenWeapon4_1 = true;
		};

		_Boss10Weapon4_1.Open();

		float randomHP = m_MaxHp * 10 / 100;
		_Boss10Weapon4_1.ActiveStandalone((int)randomHP);

		GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon4_1.m_HpBar = hpBar.GetComponent<HPBar>();

		_Boss10Weapon4_1.onDestroyEvent += () => {
			Weapon4Destroyed();
		};

		_Boss10Weapon4_4._OpenWeaponDone += () => 
		{
			_IsOpenWeapon4_1 = true;
		};

		_Boss10Weapon4_4.Open();

		float randomHP2 = m_MaxHp * 10 / 100;
		_Boss10Weapon4_4.ActiveStandalone((int)randomHP2);

		GameObject hpBar2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon4_4.m_HpBar = hpBar2.GetComponent<HPBar>();

		_Boss10Weapon4_4.onDestroyEvent += () => {
			Weapon4Destroyed();
		};
	}

	void Weapon4_2Open() {
		// Mirror of Weapon4_1Open for parts 4_2 and 4_3, which share flag and countdown 4_2.
		_Boss10Weapon4_2._OpenWeaponDone += () => 
		{
			_IsOpenWeapon4_2 = true;
		};

		_Boss10Weapon4_2.Open();

		float randomHP = m_MaxHp * 10 / 100;
		_Boss10Weapon4_2.ActiveStandalone((int)randomHP);

		GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon4_2.m_HpBar = hpBar.GetComponent<HPBar>();

		_Boss10Weapon4_2.onDestroyEvent += () => {
			Weapon4Destroyed();
		};


		_Boss10Weapon4_3._OpenWeaponDone += () => 
		{
			_IsOpenWeapon4_2 = true;
		};

		_Boss10Weapon4_3.Open();

		float randomHP2 = m_MaxHp * 10 / 100;
		_Boss10Weapon4_3.ActiveStandalone((int)randomHP2);

		GameObject hpBar2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
		_Boss10Weapon4_3.m_HpBar = hpBar2.GetComponent<HPBar>();

		_Boss10Weapon4_3.onDestroyEvent += () => {
			Weapon4Destroyed();
		};
	}

	void Weapon4_1Attack() {
		// Fires whichever parts of the pair still stand; the pair's countdown keeps running after
		// both fall, firing nothing.
		if(!_Boss10Weapon4_1.IsDestroyed()) {
			_Boss10Weapon4_1.Fire();
		}

		if(!_Boss10Weapon4_4.IsDestroyed()) {
			_Boss10Weapon4_4.Fire();
		}
	}

	void Weapon4_2Attack() {
		if(!_Boss10Weapon4_2.IsDestroyed()) {
			_Boss10Weapon4_2.Fire();
		}
	
		if(!_Boss10Weapon4_3.IsDestroyed()) {
			_Boss10Weapon4_3.Fire();
		}
	}

	void Weapon4Destroyed() {
		_CountWeaponDestroy++;

		CheckBossDead();
	}

	void CheckBossDead() {

		// Eight parts report destruction, one each in groups 1 and 2, two in group 3 and four in
		// group 4, so the dead state is entered when the count reaches 8.
		if(_CountWeaponDestroy == 8) {
			GetFSM().ChangeState(CharacterDeadState.Instance);
		}
	}
}
