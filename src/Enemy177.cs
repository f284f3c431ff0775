/*
 * Drives a medium enemy that follows the camera, runs one randomly chosen path, and fires two
 * weapon parts together on a cooldown taken from the first part. Battlecry samples the path, then
 * either enters the path state directly or passes through an appear phase with fire held. Each
 * shot plays the shoot animation, and part 0's shoot-done event returns the image to idle.
 * OnAppearing steers toward a camera-relative point and switches to the path state once the enemy
 * is there, restoring base movement values.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class Enemy177 : Enemy
{
    public DOTweenPath[] paths;

    private bool _IsChangeSpeed;
    /// <summary>
    /// Cooldown between volleys. Start overwrites it with part 0's attack speed, and that value
    /// also governs part 1.
    /// </summary>
    private float _TimeAttack = 3;
    private bool _enableShot = true;
    private void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
        FollowCamera(true);
        GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    private void Start()
    {
        _TimeAttack = m_MainParts[0].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        SetMovePath(true);
        // When part 0 reports its shot done, the image goes back to idle from the shoot animation
        // that ShotBehaviour started.
        m_MainParts[0].onShootDoneEvent += delegate
        {
            this.GetImageController().PlayAnimation("idle");
        };

        float cameraPosisionY = GameManager.Instance.GetMainCamera().transform.position.y - 0;
        int ran = UnityEngine.Random.Range(0, paths.Length);
        // A temporary copy of the chosen path prefab exists only so its tween's draw points can be
        // read at resolution 10; it is then destroyed.
        Transform path = Instantiate<Transform>(paths[ran].transform, Vector3.zero + paths[ran].transform.localPosition, Quaternion.identity);
        Vector3[] pathDots = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(path.gameObject);

        OnMovePathSetup(cameraPosisionY, pathDots, false);
        FollowCamera(true);
        this.transform.localScale = new Vector3(0.9f,0.9f,1);
        // Int Range(0, 2) gives 0 or 1. A 0 holds fire and runs the appear phase; a 1 goes
        // straight onto the path.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            IsHoldingFire = true;
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
            GetFSM().ChangeState(CharacterMovePathState.Instance);
    }

    // =============== STATE =========================
    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // The x offset is an int from -3 to 2, and the y offset is a float from 3 to 6 above the
        // camera.
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(3f, 6f), 0);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;

        // This runs once per appear phase, on first dropping below camera y + 11: speed 3,
        // acceleration 1, max speed 6, 7 or 8.
        if (this.transform.position.y < cameraPos.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = UnityEngine.Random.Range(6, 9);
        }

        m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 direction = moveToTarget(m_MovingTargetPos);

        this.transform.position += direction;

        // change state when reach target 
        if (m_MovingTargetPos == this.transform.position)
        {
            // Reaching the camera-relative target releases fire and restores base speed, max speed
            // and acceleration.
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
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
        // Both parts stay silent while fire is held or while the enemy is more than 8.7 above the
        // camera.
        if (this.transform.position.y > cam.position.y + 8.7f)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }
    IEnumerator ShotBehaviour()
    {
        // The flag stays cleared through the prefire and the cooldown, so OnWeaponRunning starts
        // no overlapping volley in that time.
        _enableShot = false;
        m_MainParts[0].PlayPrefireEffect();
        m_MainParts[1].PlayPrefireEffect();
        yield return Yielders.Get(0.2f);
        // Both parts show their prefire for 0.2. Then the shoot animation starts and both parts
        // fire in the same frame.
        this.GetImageController().PlayAnimation("shoot");
        m_MainParts[0].StopPrefireEffect();
        m_MainParts[0].Fire();
        m_MainParts[1].StopPrefireEffect();
        m_MainParts[1].Fire();
        
        yield return Yielders.Get(_TimeAttack);
        _enableShot = true;
    }
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    public override void Dead()
    {
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
