/*
 * Controls a medium enemy that hovers while following the camera. Every running frame it eases its
 * sprite to face the player, and it fires part 0 on a fixed cycle once IsReadyToShoot passes.
 * InitWeaponPart reloads the cycle time and re-enables shooting, so enemies spawned with a fresh
 * weapon setup can fire at once.
 */
using System.Collections;
using UnityEngine;

public class Enemy145 : Enemy {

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
        // InitWeaponPart sets the same value again with the part's attack speed.
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
        m_MainParts[0].onShootDoneEvent += () => {
        };
        // Re-armed here, so a pooled instance that died mid-volley starts ready to shoot again.
        _enableShot = true;
    }
    public override void Battlecry()
    {
        base.Battlecry();
        FollowCamera(true);
        GetFSM().ChangeState(CharacterHoverState.Instance);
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
    public override void OnRunning()
    {
        base.OnRunning();
        // Only the image rotates. The movement set by the hover state is unaffected.
        RotateGun();
    }
    private void RotateGun()
    {
        Vector3 _pos = AIController.Instance.GetPlayerPosition();

        Vector3 direction = _pos - m_Image.transform.position;
        // The angle is measured from straight down toward the player's position.
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector2.down);
        // A factor of 5 × deltaTime turns faster than a factor of 2. At 60 fps each frame covers
        // about 8% of the remaining angle.
        m_Image.transform.rotation = Quaternion.Slerp(m_Image.transform.rotation, Quaternion.Euler(Vector3.forward * angle), 5 * Time.deltaTime);
    }
    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        m_MainParts[0].Fire();
        // A volley repeats every 0.5 s plus part 0's attack speed.
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }
}
