/*
 * Drives a stationary tower enemy that turns a separate gun transform toward the player each frame
 * and fires its first weapon part after a short prefire. Firing depends only on the cooldown flag
 * and on the tower being within 9 of the camera's y; IsHoldingFire is not checked. Part 0's
 * shoot-done event, subscribed in Start, stops the prefire effect that ShotBehaviour starts.
 */
using UnityEngine;
using System.Collections;

public class Enemy185 : Enemy
{
    public Transform _Gun;

    private int _type;
    private float _TimeAttack1 = 3;
    private bool _enableShot = true;

    private void Awake()
    {
        base.Init();
        IsAI = true;
        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    private void Start()
    {
        // Part 0's attack speed becomes the wait after each shot.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
         m_MainParts[0].onShootDoneEvent += delegate
        {
            m_MainParts[0].StopPrefireEffect();
        };
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
    }

    public override void OnRunning()
    {
        base.OnRunning();
        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        Vector3 direction = AIController.Instance.GetPlayerPosition() - _Gun.transform.position;
        direction.z = 0;
        m_Direction = direction.normalized;
        // The arguments go down first, then the aim, and the gun's local z rotation takes the
        // negated angle. m_Direction keeps the normalized aim.
        float angle = Utilss.AngleBetweenVectors(Vector3.down, direction.normalized);
        _Gun.transform.localEulerAngles = new Vector3(0, 0, -angle);
    }
    public override void OnWeaponRunning()
    {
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
        // Int Range(0, 1) excludes its upper bound, so _type is always 0 and only part 0 is used.
        _type = Random.Range(0, 1);
        float _TimeAttack = _TimeAttack1;
        // The flag stays cleared through the 0.3 prefire and the cooldown.
        _enableShot = false;
        m_MainParts[_type].PlayPrefireEffect();
        // Part 0 shows its prefire for 0.3 before it fires.
        yield return Yielders.Get(0.3f);
        m_MainParts[_type].Fire();
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }

    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
}
