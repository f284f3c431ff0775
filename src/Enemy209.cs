/*
 * Drives a stationary tower enemy with three main parts, the third of which carries an SPLaser.
 * The gun turns smoothly toward the player each running frame. A shot picks one of the three parts
 * at random, plays its prefire effect, waits 0.3 seconds, plays the gun's shoot animation and
 * fires. The next shot is then blocked for that part's cached attack time. On death the laser is
 * stopped, the idle animation restored and shooting disabled.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class Enemy209 : Enemy
{
    public Transform _Gun;
    public Spine.Unity.SkeletonAnimation _GunAnim;

    int _type = 0;
    float _TimeAttack1 = 3;
    float _TimeAttack2 = 3;
    float _TimeAttack3 = 3;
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
        _TimeAttack3 = m_MainParts[2].GetAttackSpeed();
    }
    #endregion

    public override void Battlecry()
    {
        base.Battlecry();

        m_MainParts[0].onShootDoneEvent += Enemy209_onShootDoneEvent;
        m_MainParts[1].onShootDoneEvent += Enemy209_onShootDoneEvent;
        m_MainParts[2].onShootDoneEvent += Enemy209_onShootDoneEvent;
        _enableShot = true;
    }
    /// <summary>
    /// Handler for all three parts' shot-done events. It resets the gun to idle and stops the
    /// prefire effects of parts 0 and 1.
    /// </summary>
    private void Enemy209_onShootDoneEvent()
    {
        _GunAnim.state.SetAnimation(0, "idle", true);
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[1].StopPrefireEffect();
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
        // z is zeroed so the aim stays in the 2D plane before normalizing.
        size.z = 0;

        // Return directional vector
        m_Direction = size.normalized;

        // Update rotating to target
        float angle = Utilss.AngleBetweenVectors(size.normalized, Vector3.down);

        // The blend factor is 1.8 times deltaTime. At 60 frames per second that is about 0.03, so
        // the gun covers roughly 3 percent of the remaining turn each frame and eases toward the
        // player instead of snapping.
        _Gun.transform.rotation = Quaternion.Lerp(_Gun.transform.rotation, Quaternion.Euler(0, 0, angle),
                        18 * 0.1f * Time.deltaTime);

    }
    #endregion
    #region WEAPON
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        Transform cameraTf = GameManager.Instance.GetMainCamera().transform;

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
        // Index 0, 1 or 2. Index 2 selects the laser part, which waits _TimeAttack3.
        _type = Random.Range(0, 3);

        float _TimeAttack = _TimeAttack1;

        if (_type == 1)
            _TimeAttack = _TimeAttack2;
        if (_type == 2)
            _TimeAttack = _TimeAttack3;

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
        // Requires part 2 to carry an SPLaser. StopAll halts its running shot and its effects.
        m_MainParts[2].GetComponent<SPLaser>().StopAll();
        Enemy209_onShootDoneEvent();
        _enableShot = false;
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
