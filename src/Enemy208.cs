/*
 * Drives a stationary tower enemy whose gun turns to face the player every running frame and which
 * picks randomly between two main parts to shoot. Each shot plays a prefire effect on the chosen
 * part, waits 0.3 seconds, switches the gun to its shoot animation and fires. _enableShot stays
 * false until that part's attack time has passed. The shot-done event, also invoked at death,
 * stops both prefire effects and returns the gun to idle.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class Enemy208 : Enemy
{
    public Transform _Gun;
    public Spine.Unity.SkeletonAnimation _GunAnim;

    int _type = 0;
    float _TimeAttack1 = 3;
    float _TimeAttack2 = 3;
    bool _enableShot = true;

    #region UNITY
    void Awake()
    {
        // Setup enemy 
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    void Start()
    {
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
    }
    #endregion

    public override void Battlecry()
    {
        base.Battlecry();

        m_MainParts[0].onShootDoneEvent += Enemy208_onShootDoneEvent;
        m_MainParts[1].onShootDoneEvent += Enemy208_onShootDoneEvent;
        _enableShot = true;
    }
    private void Enemy208_onShootDoneEvent()
    {
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[1].StopPrefireEffect();
        _GunAnim.state.SetAnimation(0, "idle", true);
    }
    #region RUNNING
    public override void OnRunning()
    {
        base.OnRunning();

        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        // Get player size 
        Vector3 size = AIController.Instance.GetPlayerPosition() - _Gun.transform.position;
        // z is zeroed so both the aim angle and m_Direction stay in the 2D plane.
        size.z = 0;

        // Return directional vector
        m_Direction = size.normalized;

        // Update rotating to target
        float angle = Utilss.AngleBetweenVectors(size.normalized, Vector3.down);

        // The angle is measured against Vector3.down and written directly as the local z rotation,
        // so the gun snaps to the player with no smoothing.
        _Gun.transform.localEulerAngles = new Vector3(0, 0, angle);
    }
    #endregion
    #region WEAPON
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        Transform cameraTf = GameManager.Instance.GetMainCamera().transform;

        // Shooting waits until the tower is no more than 10 units above the camera.
        if (transform.position.y > cameraTf.position.y + 10f)
        {
            return;
        }

        if (_enableShot)
            StartCoroutine(ShotBehaviour());
    }

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        // Picks part 0 or 1, since the integer range excludes 2.
        _type = Random.Range(0, 2);

        float _TimeAttack = _TimeAttack1;

        if (_type == 1)
            _TimeAttack = _TimeAttack2;
        m_MainParts[_type].PlayPrefireEffect();

        yield return Yielders.Get(0.3f);

        _GunAnim.state.SetAnimation(0, "shoot", true);
        m_MainParts[_type].Fire();

        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }
    #endregion

    public override void OnStartDead()
    {
        base.OnStartDead();
        // Called directly so prefire effects and the gun animation reset even when death
        // interrupts a shot.
        Enemy208_onShootDoneEvent();
        _enableShot = false;
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
