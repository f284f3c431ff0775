/*
 * Runs a multi-part boss whose own body collider is turned off, so the fight advances as its
 * attached guns and six eye enemies die. InitWeaponPart wires each eye death and each gun
 * destruction to call Damaged, which runs CountEnrage. CountEnrage moves m_EnragePoint forward one
 * stage at a time, and OnChangeEnrage activates the parts for the new stage. OnCheckDead enters
 * the dead state once every part is down. Weapon firing waits until all eyes have finished their
 * lasers, and a ready missile gun diverts the state machine into Boss3MissileState, which calls
 * the three missile-state methods in order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Boss3 : Boss
{
    #region Inspector Variables
    public Enemy121 m_Eye1;
    public Enemy121 m_Eye2;
    public Enemy121 m_Eye3;
    public Enemy121 m_Eye4;
    public Enemy121 m_Eye5;
    public Enemy121 m_Eye6;
    public WeaponBoss3CenterGun m_WeaponCenterGun;
    public WeaponBoss3BigSideGun m_WeaponLeftGun;
    public WeaponBoss3BigSideGun m_WeaponRightGun;
    public WeaponBoss3MissileGun m_WeaponLeftMissileGun;
    public WeaponBoss3MissileGun m_WeaponRightMissileGun;
    #endregion

    #region Animation Variables
    #endregion

    #region Basic Variables
    /// <summary>
    /// Missile phase step: 0 while the prefire countdown runs, 1 after both missile guns have
    /// fired.
    /// </summary>
    private int m_MissileState = 0;
    /// <summary>
    /// Seconds left in the current missile step; OnStartMissileState sets it before it is used.
    /// </summary>
    private float m_CountdownMissileTime = 1f;

    /// <summary>
    /// Filled from the six eye fields in InitWeaponPart, which clears it first so repeated calls do
    /// not add duplicates.
    /// </summary>
    private List<Enemy121> m_Eyes = new List<Enemy121>();
    /// <summary>
    /// Set the first time the center gun is seen dead, so the side guns' reload halving in
    /// CountEnrage happens only once.
    /// </summary>
    private bool IsSideGunSpeedUp;
    #endregion

    #region Cache Variables
    #endregion

    #region Unity Event Functions
    void Awake()
    {
        Init();
        GetFSM().ChangeState(CharacterWaitState.Instance);

        this.IsHideOnRadar = true;
    }
    #endregion

    #region Local Functions
    /// <summary>
    /// Sets the base stats, then turns the body collider off so the body itself cannot be hit, and
    /// activates the parts of the current stage. OnChangeEnrage must come after the base call
    /// because stage 0 part HP is a share of GetMaxHp.
    /// </summary>
    public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
    {
        base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);

        m_Collider.enabled = false;
        OnChangeEnrage();
    }

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        // Every main part starts aiming straight down.
        int totalWeapon = m_MainParts.Count;
        for (int i = 0; i < totalWeapon; i++)
        {
            m_MainParts[i].SetFireDirection(Vector2.down);
        }

        m_Eyes.Clear();
        m_Eyes.Add(m_Eye1);
        m_Eyes.Add(m_Eye2);
        m_Eyes.Add(m_Eye3);
        m_Eyes.Add(m_Eye4);
        m_Eyes.Add(m_Eye5);
        m_Eyes.Add(m_Eye6);

        #region InitEyes
        // Each eye's base HP is 7% of the boss's configured HP (70% split ten ways): a boss with
        // 1000 HP gives 70.0, which is cast to 70 below.
        float eyeHP = m_CharacterInfo.hp * 0.7f / 10;
        // One CharacterInfo is built from enemy 121's data and reused for all six eyes; only hp is
        // overwritten on each pass.
        CharacterInfo eyeCharacterInfo = GameManager.Instance.GetGameData().GetEnemyInfo(121);
        CharacterInfo enemyInfo = new CharacterInfo();
        enemyInfo.init(eyeCharacterInfo.id, eyeCharacterInfo.name, eyeCharacterInfo.hp, eyeCharacterInfo.increaseHP, eyeCharacterInfo.assetName, eyeCharacterInfo.size, eyeCharacterInfo.isShowHP);
        enemyInfo.initMovement(eyeCharacterInfo.speed, eyeCharacterInfo.acceleration, eyeCharacterInfo.maxSpeed);
        enemyInfo.initRate(eyeCharacterInfo.deadDropRate, eyeCharacterInfo.damagedDropRate, eyeCharacterInfo.goldEarn);
        enemyInfo.initWeapon(eyeCharacterInfo.weapons);
        enemyInfo.isChangeImage = eyeCharacterInfo.isChangeImage;
        for (int i = 0; i < m_Eyes.Count; i++)
        {
            Enemy121 enemy121 = m_Eyes[i];
            enemy121.RegisterInScene();
            enemyInfo.hp = (int)eyeHP;
            // The weapon ids in the info are resolved to MAIN PartInfo entries, one per id, in the
            // same order.
            PartInfo[] weapons1 = new PartInfo[enemyInfo.weapons.Count];
            int weaponCount = enemyInfo.weapons.Count;
            for (int j = 0; j < weaponCount; j++)
            {
                PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(enemyInfo.weapons[j], PartType.MAIN);
                weapons1[j] = partInfo;
            }
            enemy121.InitCharacterInfo(enemyInfo);
            enemy121.InitWeaponPart(weapons1, m_Level);
            // The HP passed to InitSpecification comes from GetEnemyHP at the boss level, computed
            // from enemyInfo, which now carries the eye base HP.
            int hp = GameManager.Instance.GetGameData().GetEnemyHP(enemyInfo, m_Level);
            int accel = 0;
            enemy121.InitSpecification(hp, accel, enemyInfo.speed, enemyInfo.maxSpeed, enemyInfo.acceleration, m_Level);
            enemy121.InitWeaponBulletInfo();
            enemy121.InitDrop(enemyInfo.deadDropRate, enemyInfo.damagedDropRate, enemyInfo.goldEarn);
            // Eyes start asleep, with no fire, collider off and the waiting state, until stage 1
            // wakes them in OnChangeEnrage.
            enemy121.Sleep();
            // As boss parts they skip their own hover, move-out and enrage handling, and their
            // death callback feeds back into CountEnrage through Damaged.
            enemy121.IsBossPart = true;
            enemy121.m_EnemyType = EnemyType.MEDIUM;
            enemy121.SetDeadCallback(() => { this.Damaged(0); });
        }
        #endregion

        #region Weapon

        // Each gun is sized 2. On destruction its sprite is hidden and Damaged(0) makes
        // CountEnrage and OnCheckDead re-check the stage and death.
        m_WeaponCenterGun.SetSize(2);
        m_WeaponCenterGun.onDestroyEvent += delegate () {
            m_WeaponCenterGun.m_PartSprite.SetActiveImage(false);
            float damage = (m_MaxHp / 100f) * 8;
            Damaged(0);
        };

        m_WeaponLeftGun.SetSize(2);
        m_WeaponLeftGun.onDestroyEvent += delegate () {
            m_WeaponLeftGun.m_PartSprite.SetActiveImage(false);
            float damage = (m_MaxHp / 100f) * 8;
            Damaged(0);
        };

        m_WeaponRightGun.SetSize(2);
        m_WeaponRightGun.onDestroyEvent += delegate () {
            m_WeaponRightGun.m_PartSprite.SetActiveImage(false);
            Damaged(0);
        };

        m_WeaponLeftMissileGun.SetSize(2);
        m_WeaponLeftMissileGun.onDestroyEvent += delegate () {
            m_WeaponLeftMissileGun.m_PartSprite.SetActiveImage(false);
            Damaged(0);
        };

        m_WeaponRightMissileGun.SetSize(2);
        m_WeaponRightMissileGun.onDestroyEvent += delegate () {
            m_WeaponRightMissileGun.m_PartSprite.SetActiveImage(false);
            Damaged(0);
        };
        #endregion
        m_BossBody.SetActive(true);
    }
    public override void Battlecry()
    {
        base.Battlecry();
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }
    /// <summary>
    /// Fires only when fire is not held, the boss is ready and every eye reports its laser
    /// finished, so boss guns never start while an eye is mid-sweep.
    /// </summary>
    public override void OnWeaponRunning()
    {
        if (this.IsHoldingFire == true)
            return;

        if (!IsReadyToShoot())
            return;

        for (int i = 0; i < m_Eyes.Count; i++)
        {
            if (m_Eyes[i].IsFinishedShoot() == false)
                return;
        }

        // Each part's reload ticks here. A ready ordinary gun triggers Fire, while a ready missile
        // gun switches to Boss3MissileState instead of firing directly.
        foreach (var m_MainPart in m_MainParts)
        {
            m_MainPart.OnReloading();
            if (m_MainPart.IsReadyToShoot())
            {
                if ((m_MainPart != this.m_WeaponLeftMissileGun) && (m_MainPart != this.m_WeaponRightMissileGun))
                {
                    Fire();
                }
                else
                {
                    this.GetFSM().ChangeState(Boss3MissileState.Instance);
                }
            }
        }
    }
    /// <summary>
    /// Picks a hover point at the boss's current height with a random x in [-1, 1], retrying until
    /// it is at least 1 unit from the previous hover point. Example: with the previous point at x =
    /// 0.3 on the same height, only x in [-1, -0.7] is accepted.
    /// </summary>
    public override Vector3 FindNewHoveringPosition()
    {
        this.m_HoverOffsetX = 1f;

        this.m_HoverMinOffsetCameraY = 4f;
        this.m_HoverMaxOffsetCameraY = 6f;
        this.m_Speed = this.m_BaseSpeed;
        Vector3 currentPosition = this.m_HoveringPosition;
        while (true)
        {
            // Random sideways drift within ±m_Speed, where m_Speed was just reset to the base
            // speed.
            this.m_OffsetMovingHover = UnityEngine.Random.Range(-m_Speed, m_Speed);
            this.m_HoverOffsetCameraY = 0f;
            this.m_HoveringPosition = new Vector3(UnityEngine.Random.Range(-m_HoverOffsetX, m_HoverOffsetX),
                this.transform.position.y, 0);

            float distanceSence = (currentPosition - m_HoveringPosition).magnitude;
            if (distanceSence >= 1f)
                break;
        }
        return this.m_HoveringPosition;
    }
    /// <summary>
    /// After the base setup, hovering uses a fixed speed and speed cap of 0.5.
    /// </summary>
    public override void OnStartHover()
    {
        base.OnStartHover();
        m_Speed = 0.5f;
        m_MaxSpeed = 0.5f;
    }
    /// <summary>
    /// Appearing sends Msg_MoveOut to every enemy so the field clears for the boss.
    /// </summary>
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0, -1, -1, MessageTypes.Msg_MoveOut, null, Vector3.zero));
    }
    /// <summary>
    /// Moves toward a point 3 units above the camera (z forced to 0) by the step moveToTarget
    /// returns. Fire opens and the boss switches to hovering only when the position equals the
    /// target exactly.
    /// </summary>
    public override void OnAppearing()
    {
        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;
        m_MovingTargetPos = cameraPos + new Vector3(0f, 3f, 0);
        m_MovingTargetPos.z = 0;

        Vector3 distance = this.moveToTarget(m_MovingTargetPos);
        this.transform.position += distance;

        if ((m_MovingTargetPos == this.transform.position))
        {
            IsHoldingFire = false;
            GetFSM().ChangeState(CharacterHoverState.Instance);
        }
    }
    public override void Reset()
    {
        base.Reset();

        // Resets the stage counter so a reused boss starts again from stage 0.
        this.m_EnragePoint = 0;
    }
    /// <summary>
    /// Missile phase entry: a 3 second prefire with both missile guns showing their effect, while
    /// the boss and each living eye stop firing.
    /// </summary>
    public void OnStartMissileState()
    {
        this.m_MissileState = 0;
        this.m_CountdownMissileTime = 3f;

        this.StopFire();
        this.m_WeaponLeftMissileGun.PlayPrefireEffect();
        this.m_WeaponRightMissileGun.PlayPrefireEffect();

        for (int i = 0; i < m_Eyes.Count; i++)
        {
            Enemy121 eye = m_Eyes[i];
            if (eye != null)
            {
                if (eye.IsDead() == false)
                {
                    eye.StopFire();
                }
            }
        }
    }
    /// <summary>
    /// Timeline from entry: at 3 s both missile guns resume and fire, the step becomes 1 and a new
    /// 2 s countdown starts. At 5 s the state machine reverts to the state it came from, and
    /// leaving runs OnExitMissileState through Boss3MissileState.Exit.
    /// </summary>
    public void OnShootingMissileState()
    {
        this.m_CountdownMissileTime -= Time.deltaTime;
        if (this.m_CountdownMissileTime <= 0 && this.m_MissileState == 0)
        {
            this.m_WeaponLeftMissileGun.ResumeFire();
            this.m_WeaponLeftMissileGun.Fire();
            this.m_WeaponRightMissileGun.ResumeFire();
            this.m_WeaponRightMissileGun.Fire();
            m_MissileState = 1;
            m_CountdownMissileTime = 2f;
        }

        if (this.m_CountdownMissileTime <= 0 && this.m_MissileState == 1)
        {
            this.GetFSM().RevertToPreviousState();
        }
    }
    /// <summary>
    /// Undoes the fire stop from entry for the boss and for every eye still alive; dead eyes are
    /// left untouched.
    /// </summary>
    public void OnExitMissileState()
    {
        this.ResumeFire();

        for (int i = 0; i < m_Eyes.Count; i++)
        {
            Enemy121 eye = m_Eyes[i];
            if (eye != null)
            {
                if (eye.IsDead() == false)
                {
                    eye.ResumeFire();
                }
            }
        }
    }
    /// <summary>
    /// Does not subtract the given amount, since progress comes from part deaths. It only
    /// re-evaluates the stage and death, then refreshes the in-game HP bar from
    /// GetCurrentHpPercentage.
    /// </summary>
    public override void Damaged(int damage)
    {
        CountEnrage();
        GUIManager.Instance.GetPanelIngame().SetCurrentHpBar(GetCurrentHpPercentage());
    }
    /// <summary>
    /// Advances at most one stage per call, then checks for death. The exception is stage 2 while
    /// an eye is alive: it returns early and skips that check.
    /// </summary>
    public void CountEnrage()
    {
        int oldPoint = m_EnragePoint;
        switch (m_EnragePoint)
        {
            case (0):
                #region Enrage 1
                // The first time the center gun is seen dead, each side gun not yet destroyed has
                // its reload time halved, for example 4 s to 2 s.
                if (m_WeaponCenterGun.IsDead() && IsSideGunSpeedUp == false)
                {
                    IsSideGunSpeedUp = true;

                    if (m_WeaponLeftGun.IsDestroyed() == false)
                    {
                        var speedLeft = m_WeaponLeftGun.GetReloadTime() / 2;
                        m_WeaponLeftGun.ChangeReloadTime(speedLeft);
                    }

                    if (m_WeaponRightGun.IsDestroyed() == false)
                    {
                        var speedRight = m_WeaponRightGun.GetReloadTime() / 2;
                        m_WeaponRightGun.ChangeReloadTime(speedRight);
                    }
                }

                // When all three front guns are dead, move to stage 1, which wakes the missile
                // guns and eyes.
                if (m_WeaponCenterGun.IsDead() && m_WeaponLeftGun.IsDead() && m_WeaponRightGun.IsDead())
                {
                    this.m_EnragePoint++;
                    OnChangeEnrage();
                }
                #endregion
                break;
            case 1:
                #region Enrage 2
                // When both missile guns are dead, move to stage 2, which speeds up the eyes.
                if (m_WeaponLeftMissileGun.IsDead() && m_WeaponRightMissileGun.IsDead())
                {
                    this.m_EnragePoint++;
                    OnChangeEnrage();
                }
                #endregion
                break;
            case 2:
                #region Enrage 3
                // Check if eyes dead
                for (int i = 0; i < m_Eyes.Count; i++)
                {
                    // An eye that is null or inactive in the hierarchy counts as dead; any active,
                    // living eye ends the check for this call.
                    Enemy121 eye = m_Eyes[i];
                    if (eye != null)
                    {
                        if (eye.gameObject.activeInHierarchy == true)
                        {
                            if (eye.IsDead() == false)
                            {
                                return;
                            }
                        }
                    }
                }

                // Stage 3 has no case in OnChangeEnrage, so nothing new is activated.
                this.m_EnragePoint++;
                OnChangeEnrage();
                #endregion
                break;
        }

        this.OnCheckDead();
    }
    /// <summary>
    /// Activates the parts of the current stage. Stage 0 gives the center gun 30% and each side gun
    /// 40% of max HP, so a max HP of 1000 yields 300, 400 and 400, each with a medium HP bar pulled
    /// from the pool.
    /// </summary>
    public void OnChangeEnrage()
    {
        switch (m_EnragePoint)
        {
            case 0:
                #region Wake Up
                // Wake up center comp
                {
                    var hpCenter = GetMaxHp() * 3f / 10f;
                    m_WeaponCenterGun.ActiveStandalone((int) hpCenter);
                    var hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                    m_WeaponCenterGun.m_HpBar = hpBarObj.GetComponent<HPBar>();
                }
                // Wake up left,right gun
                {
                    var hp = GetMaxHp() * 4f / 10f;
                    m_WeaponLeftGun.ActiveStandalone((int) hp);
                    var hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                    m_WeaponLeftGun.m_HpBar = hpBarObj.GetComponent<HPBar>();
                    
                    m_WeaponRightGun.ActiveStandalone((int) hp);
                    var hpBarObj2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                    m_WeaponRightGun.m_HpBar = hpBarObj2.GetComponent<HPBar>();
                }
                #endregion 
                break;
            case 1:
                #region Wake Up
                // Wake up missile comp
                {
                    // Stage 1: each missile gun gets 30% of max HP and half its reload time, then
                    // all six eyes wake.
                    var hp = GetMaxHp() * 3f / 10f;
                    // left
                    m_WeaponLeftMissileGun.ActiveStandalone((int)hp);
                    var speedLeft = m_WeaponLeftMissileGun.GetReloadTime();
                    m_WeaponLeftMissileGun.ChangeReloadTime(speedLeft / 2);
                    var hpBarObj = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                    m_WeaponLeftMissileGun.m_HpBar = hpBarObj.GetComponent<HPBar>();
                    // right
                    m_WeaponRightMissileGun.ActiveStandalone((int)hp);
                    var speedRight = m_WeaponRightMissileGun.GetReloadTime();
                    m_WeaponRightMissileGun.ChangeReloadTime(speedRight / 2);
                    var hpBarObj2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                    m_WeaponRightMissileGun.m_HpBar = hpBarObj2.GetComponent<HPBar>();
                }  
                #endregion

                #region Active eyes
                
                // WakeUp puts each eye into the waiting state with fire resumed and collider on,
                // and it is drawn at sorting order 30.
                for (int i = 0; i < m_Eyes.Count; i++)
                {
                    Enemy121 eye = m_Eyes[i];
                    eye.WakeUp();
                    eye.GetImageController().SetOrder(30);
                }
                #endregion
                break;
            case 2:
                #region Final enrage
                // Eyes go berserker
                int limitEye = 6;
                // Stage 2 halves the reload of every eye's weapons through SpeedUp; the count of 6
                // matches the six eyes added in InitWeaponPart.
                for (int i = 0; i < limitEye; i++)
                {
                    Enemy121 eye = m_Eyes[i];
                    eye.SpeedUp();
                }
                #endregion
                break;
        }
    }
    /// <summary>
    /// The dead state is entered only when the three front guns, every active eye and both missile
    /// guns are all dead; any survivor returns early.
    /// </summary>
    private void OnCheckDead()
    {
        bool IsStayAlive = true;
        // Check if gun dead
        if (m_WeaponCenterGun.IsDead() == false)
        {
            return;
        }
        if (m_WeaponLeftGun.IsDead() == false)
        {
            return;
        }
        if (m_WeaponRightGun.IsDead() == false)
        {
            return;
        }

        // Check if eyes dead
        for (int i = 0; i < m_Eyes.Count; i++)
        {
            Enemy121 eye = m_Eyes[i];
            if (eye != null)
            {
                if (eye.gameObject.activeInHierarchy == true)
                {
                    if (eye.IsDead() == false)
                    {
                        return;
                    }
                }
            }
        }

        // Check if Missile Dead
        if (m_WeaponLeftMissileGun.IsDead() == false)
        {
            return;
        }
        if (m_WeaponRightMissileGun.IsDead() == false)
        {
            return;
        }
        if (IsStayAlive)
            GetFSM().ChangeState(CharacterDeadState.Instance);
    }
    #endregion
}
