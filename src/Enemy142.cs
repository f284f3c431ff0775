/*
 * Controls a medium enemy that falls straight down while in the transform state, speeding up as it
 * goes. It fires part 0 each cycle and plays a "shoot" animation that the part's done event turns
 * back to "idle". Battlecry re-enables shooting and enters the transform state. Volleys also wait
 * for IsReadyToShoot.
 */
using System.Collections;
using UnityEngine;

public class Enemy142 : Enemy {

    float _TimeAttack = 4f;
    float _FireRate = 1f;
    bool _enableShot = true;
    float _delay = 0.5f;
    void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }
    void Start()
    {
        // Both Start and InitWeaponPart set this, and the later call wins.
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }
    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        GetFSM().ChangeState(CharacterTransformState.Instance);
    }
    public override void OnTransforming()
    {
        base.OnTransforming();
        // Speed rises by acceleration × frame time and is clamped between the base and maximum
        // speed. Example: speed 2, acceleration 1, 0.02 s frame gives 2.02, a drop of about 0.04
        // units.
        m_Speed = m_Speed + m_Acceleration * Time.deltaTime;
        m_Speed = Mathf.Clamp(m_Speed, m_BaseSpeed, m_MaxSpeed);
        transform.position -= new Vector3(0, m_Speed * Time.deltaTime, 0f);
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
        // When part 0 finishes shooting, the looping "shoot" animation started in ShotBehaviour is
        // replaced by "idle".
        m_MainParts[0].onShootDoneEvent += () => {
            GetImageController().PlayAnimation("idle", true, 0);
        };
    }

    void OnBreakShield()
    {
        // Turns the collider back on so the enemy can be hit again.
        m_Collider.enabled = true;
    }
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;
        if (!IsReadyToShoot())
            return;

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        GetImageController().PlayAnimation("shoot", true, 0);
        m_MainParts[0].Fire();
        // With a 0.5 s lead-in, a volley starts every 0.5 s plus part 0's attack speed.
        yield return Yielders.Get(_TimeAttack );
        _enableShot = true;
    }
}
