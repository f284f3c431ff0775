/*
 * Drives a stationary tower enemy that aims a separate gun transform at the player every frame and
 * fires two weapon parts together on a cooldown. Firing is gated only by the cooldown flag and by
 * the tower being within 9 of the camera's y.
 */
using UnityEngine;
using System.Collections;

public class Enemy186 : Enemy
{
    public Transform _Gun;

    private float _TimeAttack = 3;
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
        // Part 0's attack speed sets the cooldown for the pair; part 1's own value is not read.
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
        OnFacingGunToPlayer();
    }

    public override void OnFacingGunToPlayer()
    {
        Vector3 direction = AIController.Instance.GetPlayerPosition() - _Gun.transform.position;
        direction.z = 0;
        m_Direction = direction.normalized;
        // The gun's local z rotation is the negated angle from straight down to the aim, and
        // m_Direction holds the normalized aim.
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
        // Cleared before firing so OnWeaponRunning starts no new volley until the cooldown ends;
        // Battlecry also sets it back to true.
        _enableShot = false;
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }

    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
}
