/*
 * Runs a two-phase boss built from main parts, whose destroy events feed back into Damaged. In the
 * first phase, the three miniguns and three AoE guns take turns on a shot timer. When all six are
 * destroyed, Damaged raises the enrage point and UpdateEnragePoint starts a transform sequence
 * that moves the boss, arms the barriers, opens the panels and gives the big guns their HP. In the
 * second phase, the side guns and the center gun alternate, and the boss dies once every big gun
 * and every barrier is destroyed.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss2 : Boss
{
    public Animator m_LeftPanel;
    public Animator m_RightPanel;
    public Transform m_BorderBody;

    public Boss2Barrier[] m_Barriers;

    WeaponBoss2State1AoeGun m_AoeGun1;
    WeaponBoss2State1AoeGun m_AoeGun2;
    WeaponBoss2State1AoeGun m_AoeGun3;
    WeaponBoss2State1MiniGun m_MiniGun1;
    WeaponBoss2State1MiniGun m_MiniGun2;
    WeaponBoss2State1MiniGun m_MiniGun3;
    WeaponBoss2BigSideGun m_BigSideGun1;
    WeaponBoss2BigSideGun m_BigSideGun2;
    WeaponBoss2BigCenterGun m_BigCenterGun;

    public PartSprite m_BorderPartSprite;
    public PartSprite m_CenterPartSprite;
    public PartSprite m_LeftPartSprite;
    public PartSprite m_RightPartSprite;

    /// <summary>
    /// When IsShooting is true, AttackBehavior does nothing; IsPreFiring keeps the side-gun prefire
    /// effect from restarting on every frame of its 0.7 s lead-in.
    /// </summary>
    bool IsShooting = false;
    bool IsPreFiring = false;

    /// <summary>
    /// Seconds until the next skill: the first comes 2 s after attacks begin, and later ones every
    /// 3 s.
    /// </summary>
    float m_WaitingNextShootTime = 2.0f;

    int m_CurrentWeaponIndex = 1;
    /// <summary>
    /// Chooses the next skill. Indexes 1 and 0 alternate in the first phase and 2 and 3 in the
    /// second, and starting at 1 makes the minigun volley come first.
    /// </summary>
    int m_CurrentSkillIndex = 1;

    float m_TransformingTime = 2.0f;
    /// <summary>
    /// Step of the OnTransforming sequence, from 1 to 5; UpdateEnragePoint resets it to 1.
    /// </summary>
    float m_TransformingPhase = 1;

    void Awake()
    {
        Init();
        GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);

        // The main parts must come in a fixed order: 0-2 AoE guns, 3-5 miniguns, 6-7 big side guns
        // and 8 the center gun. These casts throw if the types at those indexes differ.
        m_AoeGun1 = (WeaponBoss2State1AoeGun)m_MainParts[0];
        m_AoeGun2 = (WeaponBoss2State1AoeGun)m_MainParts[1];
        m_AoeGun3 = (WeaponBoss2State1AoeGun)m_MainParts[2];

        m_AoeGun1.SetSize(2);
        m_AoeGun2.SetSize(2);
        m_AoeGun3.SetSize(2);

        for (int i = 0; i < 4; i++)
        {
            MainPart part = m_MainParts[i];
            // A destroyed part's sprite moves to the DestroyedFighter sorting layer at order 6,
            // and Damaged is called with 8% of max HP. The Damaged override below ignores the
            // amount and only re-checks phase progress.
            part.onDestroyEvent += () =>
            {
                part.m_PartSprite.SetSortingLayer("DestroyedFighter");
                part.m_PartSprite.SetOrder(6);
            
                float maxHp = m_MaxHp / 100f * 8f;
                Damaged((int)maxHp);
            };
        }

        m_MiniGun1 = (WeaponBoss2State1MiniGun)m_MainParts[3];
        m_MiniGun2 = (WeaponBoss2State1MiniGun)m_MainParts[4];
        m_MiniGun3 = (WeaponBoss2State1MiniGun)m_MainParts[5];

        m_MiniGun1.SetSize(2);
        m_MiniGun2.SetSize(2);
        m_MiniGun3.SetSize(2);

        for (int i = 3; i < 6; i++)
        {
            MainPart part = m_MainParts[i];

            // Miniguns are turned toward the player that AIController finds at setup time.
            part.FaceToTarget(AIController.Instance.FindingPlayer().transform);
            part.onDestroyEvent += () =>
            {
                part.m_PartSprite.SetSortingLayer("DestroyedFighter");
                part.m_PartSprite.SetOrder(6);

                float maxHp = m_MaxHp / 100f * 8f;
                Damaged((int)maxHp);
            };
        }

        m_BigSideGun1 = (WeaponBoss2BigSideGun)m_MainParts[6];
        m_BigSideGun2 = (WeaponBoss2BigSideGun)m_MainParts[7];

        m_BigSideGun1.SetSize(2);
        m_BigSideGun2.SetSize(2);

        m_BigSideGun1.FaceToTarget(AIController.Instance.FindingPlayer().transform);
        m_BigSideGun1.onDestroyEvent += () =>
        {
            m_BigSideGun1.m_PartSprite.SetSortingLayer("DestroyedFighter");
            m_BigSideGun1.m_PartSprite.SetOrder(6);
            
            // Big side guns pass 15% of max HP and the center gun 25%, which again only triggers
            // Damaged's checks.
            float maxHp = m_MaxHp / 100f * 15f;
            Damaged((int)maxHp);
        };

        m_BigSideGun2.FaceToTarget(AIController.Instance.FindingPlayer().transform);
        m_BigSideGun2.onDestroyEvent += () =>
        {
            m_BigSideGun2.m_PartSprite.SetSortingLayer("DestroyedFighter");
            m_BigSideGun2.m_PartSprite.SetOrder(6);
        
            float maxHp = m_MaxHp / 100f * 15f;
            Damaged((int)maxHp);
        };

        m_BigCenterGun = (WeaponBoss2BigCenterGun)m_MainParts[8];

        m_BigCenterGun.SetSize(2);

        m_BigCenterGun.onDestroyEvent += () =>
        {
            m_BigCenterGun.m_PartSprite.SetSortingLayer("DestroyedFighter");
            m_BigCenterGun.m_PartSprite.SetOrder(6);
        
            float maxHp = m_MaxHp / 100f * 25f;
            Damaged((int)maxHp);
        };

        for (int i = 0; i < m_Barriers.Length; i++)
        {
            Boss2Barrier boss2Barrier = m_Barriers[i];

            // Each barrier is set up with this boss passed in. Its destroy handler calls
            // Damaged(0) only to re-run the death check, then hides the barrier image.
            boss2Barrier.init(31, level, 1, 0, 0, this, true);

            boss2Barrier.SetSize(2);
            boss2Barrier.onDestroyEvent += () =>
            {
                Damaged(0);
                boss2Barrier.m_PartSprite.SetActiveImage(false);
            };
        }

        m_BossBody.SetActive(true);
        IsHideOnRadar = true;
    }

    public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
    {
        base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);
        // This must run after the base stats are set, because UpdateEnragePoint derives part HP
        // from m_MaxHp.
        UpdateEnragePoint();
    }

    public override void InitWeaponBulletInfo()
    {
        base.InitWeaponBulletInfo();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnRunning()
    {
        base.OnRunning();

        Vector3 localEulerAngles = m_BorderBody.localEulerAngles;
        // The border spins at 30 degrees per second about z.
        localEulerAngles.z += Time.deltaTime * 30;
        m_BorderBody.localEulerAngles = localEulerAngles;
    }

    public override void OnWeaponRunning()
    {
        AttackBehavior();
    }

    private void AttackBehavior()
    {
        // No skills are used while the boss is appearing or transforming.
        if (GetFSM().CurrentState == CharacterAppearState.Instance || GetFSM().CurrentState == CharacterTransformState.Instance)
        {
            return;
        }
        if (IsShooting)
        {
            return;
        }
        m_WaitingNextShootTime -= Time.deltaTime;

        // In the second phase, the side guns start their prefire effect 0.7 s before DoSkill3
        // fires. IsPreFiring makes this happen once per cycle, and DoSkill3 clears it.
        if (m_CurrentSkillIndex == 2 && m_WaitingNextShootTime < 0.7f && !IsPreFiring)
        {
            IsPreFiring = true;

            m_BigSideGun1.PlayPrefireEffect();
            m_BigSideGun2.PlayPrefireEffect();
        }

        if (m_WaitingNextShootTime > 0.0f)
        {
            return;
        }

        // Reset before the switch, so a 3 s gap follows every skill. For example, after DoSkill2
        // at time t, DoSkill1 runs at t+3 and DoSkill2 again at t+6.
        m_WaitingNextShootTime = 3.0f;

        switch (m_CurrentSkillIndex)
        {
            case 0:
                DoSkill1();
                m_CurrentSkillIndex = 1;
                break;
            case 1:
                DoSkill2();
                m_CurrentSkillIndex = 0;
                break;
            case 2:
                DoSkill3();
                m_CurrentSkillIndex = 3;
                break;
            case 3:
                DoSkill4();
                m_CurrentSkillIndex = 2;
                break;
        }
    }

    private void DoSkill1()
    {
        m_AoeGun1.SetFireDirection(GetFireDirection());
        m_AoeGun1.Fire();
        m_AoeGun2.SetFireDirection(GetFireDirection());
        m_AoeGun2.Fire();
        m_AoeGun3.SetFireDirection(GetFireDirection());
        m_AoeGun3.Fire();

        // The AoE prefire, started by DoSkill2 three seconds earlier, is stopped once the AoE guns
        // fire.
        m_AoeGun1.StopPrefireEffect();
        m_AoeGun2.StopPrefireEffect();
        m_AoeGun3.StopPrefireEffect();

        m_WaitingNextShootTime = 3.0f;
    }

    private void DoSkill2()
    {
        m_MiniGun1.SetFireDirection(GetFireDirection());
        m_MiniGun1.Fire();
        m_MiniGun2.SetFireDirection(GetFireDirection());
        m_MiniGun2.Fire();
        m_MiniGun3.SetFireDirection(GetFireDirection());
        m_MiniGun3.Fire();

        // The minigun volley also starts the AoE guns' prefire, because DoSkill1 always comes
        // next.
        m_AoeGun1.PlayPrefireEffect();
        m_AoeGun2.PlayPrefireEffect();
        m_AoeGun3.PlayPrefireEffect();
    }

    private void DoSkill3()
    {
        IsPreFiring = false;
        m_BigSideGun1.SetFireDirection(GetFireDirection());
        m_BigSideGun1.Fire();
        m_BigSideGun2.SetFireDirection(GetFireDirection());
        m_BigSideGun2.Fire();
    }

    private void DoSkill4()
    {
        // The center gun fires straight down instead of using GetFireDirection.
        m_BigCenterGun.SetFireDirection(Vector3.down);
        m_BigCenterGun.Fire();

        m_WaitingNextShootTime = 3.0f;
    }

    public void UpdateEnragePoint()
    {
        // The body collider is off in both phases; damage reaches the boss only through its parts
        // and barriers.
        m_Collider.enabled = false;

        switch (m_EnragePoint)
        {
            case 0:
                // First phase: the six small guns each become standalone targets with 8% of max HP
                // and an HP bar, so m_MaxHp 10000 gives 800 each.
                float value = m_MaxHp / 100f * 8f; 
                int i = 0;
                for (; i < 6; i++)
                {
                    MainPart mp = m_MainParts[i];
            
                    mp.ActiveStandalone((int)value);

                    GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                    mp.m_HpBar = hpBar.GetComponent<HPBar>();
                }
                break;
            case 1:
                // Second phase: the transform step and the shot timer are reset, then
                // CharacterTransformState drives OnTransforming.
                m_TransformingPhase = 1;
                m_WaitingNextShootTime = 2.0f;
                GetFSM().ChangeState(CharacterTransformState.Instance);
                break;
        }
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();
        m_Speed = 10;
        m_MaxSpeed = 10;
        // Other enemies are told to move out, and the boss is placed 15 units above the camera,
        // entering at speed 10 with fire held.
        IngameEntityManager.Instance.SendMessageToAllEnemy(new Telegram(0.0f, -1, -1, MessageTypes.Msg_MoveOut));

        transform.position = GameManager.Instance.GetMainCamera().transform.position + new Vector3(0, 15, 0);
        IsHoldingFire = true;
    }

    IEnumerator OnShakingCam()
    {
        // Waits one second, then calls ShakeCamera with 0.1.
        yield return Yielders.Get(1.0f);
        GameManager.Instance.ShakeCamera(0.1f);
    }

    public override void OnExitAppear()
    {
        base.OnExitAppear();
        // The appear speed of 10 is replaced by the base speed.
        m_Speed = m_BaseSpeed;
        m_MaxSpeed = m_BaseSpeed;
    }

    public override void OnStartTransform()
    {
        base.OnStartTransform();
        IsHideOnRadar = true;
        IsHoldingFire = true;
    }

    public override void OnTransforming()
    {
        base.OnTransforming();
        // Step 1: move at max speed to 2 units above the camera on z = 0. The next step only
        // starts on exact arrival.
        if (m_TransformingPhase == 1)
        {
            Vector3 targetPosition = GameManager.Instance.GetMainCamera().transform.position + new Vector3(0, 2);
            targetPosition.z = 0;

            m_Speed = m_MaxSpeed;
            transform.position += moveToTarget(targetPosition);

            if (transform.position == targetPosition)
            {
                m_TransformingPhase = 2;
            }
        }
        else if (m_TransformingPhase == 2)
        {
            // Step 2: start barrier animation "1" and a 2 s timer.
            for (int i = 0; i < m_Barriers.Length; i++)
            {
                Boss2Barrier boss2Barrier = m_Barriers[i];
                boss2Barrier.m_PartSprite.PlayAnimation("1");
            }

            m_TransformingTime = 2.0f;
            m_TransformingPhase = 3;
        }
        else if (m_TransformingPhase == 3)
        {
            m_TransformingTime -= Time.deltaTime;
            if (m_TransformingTime <= 0)
            {
                // Step 3: after 2 s, every barrier becomes a target with 7% of max HP, with no HP
                // bar pulled, and ShowDeadEffect(false) is called on the six first-phase guns.
                float value = m_MaxHp / 100f * 7f;
                for (int i = 0; i < m_Barriers.Length; i++)
                {
                    Boss2Barrier boss2Barrier = m_Barriers[i];
                    boss2Barrier.ActiveStandalone((int)value);
                }

                m_TransformingPhase = 4;


                for (int i = 0; i < 6; i++)
                {
                    m_MainParts[i].ShowDeadEffect(false);
                }
            }
        }
        else if (m_TransformingPhase == 4)
        {
            // Step 4: open both panels and play the center gun's "start" animation once, switching
            // to a looping "idle2" when it completes, then wait 1 s.
            m_LeftPanel.SetTrigger("OpenLeft");
            m_RightPanel.SetTrigger("OpenRight");
            m_BigCenterGun.m_PartSprite.PlayAnimation("start", false, 0, (Spine.TrackEntry trackEntry1) =>
            {
                m_BigCenterGun.m_PartSprite.PlayAnimation("idle2", true);
            });
            m_TransformingPhase = 5;
            m_TransformingTime = 1.0f;
        }
        else if (m_TransformingPhase == 5)
        {
            m_TransformingTime -= Time.deltaTime;
            if (m_TransformingTime <= 0)
            {
                // Step 5: each side gun gets 30% of max HP and the center gun 50%, each with an HP
                // bar. Fire then resumes with skill index 2, so the side guns shoot first, and the
                // boss hovers.
                float value = m_MaxHp / 100f * 30f;
                m_BigSideGun1.ActiveStandalone((int)value);

                GameObject hpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                m_BigSideGun1.m_HpBar = hpBar.GetComponent<HPBar>();

                m_BigSideGun2.ActiveStandalone((int)value);

                GameObject hpBar2 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                m_BigSideGun2.m_HpBar = hpBar2.GetComponent<HPBar>();

                float value2 = m_MaxHp / 100f * 50f;
                m_BigCenterGun.ActiveStandalone((int)value2);

                GameObject hpBar3 = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
                m_BigCenterGun.m_HpBar = hpBar3.GetComponent<HPBar>();

                IsHoldingFire = false;

                m_CurrentSkillIndex = 2;

                GetFSM().ChangeState(CharacterHoverState.Instance);
            }
        }
    }

    public override void Damaged(int damage)
    {
        // Checks progress instead of taking away HP. In phase 0, any surviving part among the
        // first six keeps checker false; once all six are destroyed, the enrage point becomes 1
        // and the transform starts. In phase 1, death needs every part from index 6 on and every
        // barrier destroyed.
        bool checker = true;

        if (m_EnragePoint == 0)
        {
            for (int i = 0; i < 6; i++)
            {
                MainPart mainpart = m_MainParts[i];
                if (!mainpart.IsDestroyed())
                {
                    checker = false;
                }
            }

            if (checker)
            {
                m_EnragePoint = 1;
                UpdateEnragePoint();
            }
        }
        else if (m_EnragePoint == 1)
        {
            bool checker2 = true;
            for (int i = 6; i < m_MainParts.Count; i++)
            {
                MainPart mainpart = m_MainParts[i];
                if (!mainpart.IsDestroyed())
                {
                    checker2 = false;
                }
            }

            for (int i = 0; i < m_Barriers.Length; i++)
            {
                Boss2Barrier boss2Barrier = m_Barriers[i];

                if (!boss2Barrier.IsDestroyed())
                {
                    checker2 = false;
                }
            }

            if (checker2)
            {
                GetFSM().ChangeState(CharacterDeadState.Instance);
            }
        }
    }

    protected override void FlashAll()
    {
        m_BorderPartSprite.Flash();
        m_CenterPartSprite.Flash();
        m_LeftPartSprite.Flash();
        m_RightPartSprite.Flash();

        // Flashes the four body sprites and every main part, destroyed or not.
        int i = 0, j = m_MainParts.Count;
        for (; i < j; i++)
        {
            MainPart mainpart = m_MainParts[i];
            mainpart.Flash();
        }
    }
}
