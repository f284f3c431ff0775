/*
 * Drives a stationary tower enemy that fires four weapon parts at once and then waits a cooldown
 * before the next volley. It has no path or appear phase. Firing happens only while fire is not
 * held and the tower is within 9 of the camera's y.
 */
using UnityEngine;
using System.Collections;

public class Enemy178 : Enemy
{
    private float _delay;
    /// <summary>
    /// Serialized, but Start replaces it with part 0's attack speed, and that value times the
    /// volley for all four parts.
    /// </summary>
    [SerializeField] private float _TimeAttack = 1;
    private float _FireRate = 2;
    private bool _enableShot = true;

    private void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }
    private void Start()
    {
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
    }

    public override void OnRunning()
    {
        base.OnRunning();
    }
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        Transform cam = GameManager.Instance.GetMainCamera().transform;
        if (this.transform.position.y > cam.position.y + 9)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        // _delay is not assigned in this class, so the wait before the volley uses its default of
        // 0.
        yield return Yielders.Get(_delay);
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        m_MainParts[2].Fire();
        m_MainParts[3].Fire();
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }

    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
