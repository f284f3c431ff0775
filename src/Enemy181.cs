/*
 * Drives a medium enemy that follows the camera along a random path, turns its image toward the
 * player while running, and fires one of several weapon setups chosen at random per shot.
 * Battlecry sets _IsZoom, disables the collider and scales the enemy to 0.7. OnRunning calls Zoom
 * every frame, and weapons stay silent while _IsZoom is true. Battlecry either starts the path at
 * once or enters an appear phase with fire held until a camera-relative point is reached. Each
 * shot waits 0.4 before firing and then a cooldown tied to the chosen setup.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class Enemy181 : Enemy
{
    public DOTweenPath[] paths;

    private bool _IsChangeSpeed;
    /// <summary>
    /// Ranges from 0 to 3. Both 0 and 1 select the paired volley from parts 0 and 1.
    /// </summary>
    private int _type;
    private float _TimeAttack1 = 3;
    private float _TimeAttack2 = 3;
    private float _TimeAttack3 = 3;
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
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        // Cooldowns are read from parts 0, 2 and 3. Part 1 fires only together with part 0, so the
        // pair waits _TimeAttack1.
        _TimeAttack2 = m_MainParts[2].GetAttackSpeed();
        _TimeAttack3 = m_MainParts[3].GetAttackSpeed();
        // Part 2 is the only part given a prefire effect in ShotBehaviour, and its shoot-done
        // event is what turns that effect off.
        m_MainParts[2].onShootDoneEvent += delegate
        {
            m_MainParts[2].StopPrefireEffect();
        };
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        SetMovePath(true);
        float cameraPosisionY = GameManager.Instance.GetMainCamera().transform.position.y;

        int ran = Random.Range(0, paths.Length);
        // The path prefab copy is used only to read its tween's draw points at resolution 10, then
        // destroyed.
        Transform path = Instantiate<Transform>(paths[ran].transform, Vector3.zero + paths[ran].transform.localPosition, Quaternion.identity);
        Vector3[] pathDots = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(path.gameObject);

        OnMovePathSetup(cameraPosisionY, pathDots, false);
        FollowCamera(true);

        // Firing stays blocked while _IsZoom is true, and the collider is disabled here.
        _IsZoom = true;
        m_Collider.enabled = false;
        this.transform.localScale = new Vector3(0.7f,0.7f,1);
        if (Random.Range(0, 2) == 0)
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
        // The x offset is an int from -3 to 2, and y is a float from 3 to 6 above the camera.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(3f, 6f), 0);
        _IsChangeSpeed = false;
    }
    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 cameraPos = GameManager.Instance.GetMainCamera().transform.position;

        // On first passing below camera y + 11, speed becomes 3, acceleration 1 and max speed 6, 7
        // or 8.
        if (this.transform.position.y < cameraPos.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = Random.Range(6, 9);
        }

        m_MovingTargetPos = cameraPos + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 direction = moveToTarget(m_MovingTargetPos);

        this.transform.position += direction;

        // change state when reach target 
        if (m_MovingTargetPos == this.transform.position)
        {
            // Reaching the target releases fire and restores base movement before the path state.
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
        Zoom();
        OnFacingGunToPlayer();
    }
    public override void OnFacingGunToPlayer()
    {
        // The aim vector runs from the image to the player with z dropped. Its normalized form is
        // stored in m_Direction, and its angle from straight down becomes the image's z rotation.
        Vector3 direction = AIController.Instance.GetPlayerPosition() - m_Image.transform.position;
        direction.z = 0;
        m_Direction = direction.normalized;
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector3.down);
         m_Image.transform.localEulerAngles = new Vector3(0,0,angle);
    }
    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        // Firing needs both the appear hold and the zoom flag to be clear, and the enemy must be
        // no more than 8.7 above the camera.
        if (_IsZoom)
            return;

        Transform cam = GameManager.Instance.GetMainCamera().transform;
        if (this.transform.position.y > cam.position.y + 8.7f)
            return;
        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }
    IEnumerator ShotBehaviour()
    {
        // For example, _type 2 plays part 2's prefire, waits 0.4, fires part 2 and waits
        // _TimeAttack2. A _type of 0 or 1 waits 0.4 with no prefire, fires parts 0 and 1, then
        // waits _TimeAttack1.
        _type = Random.Range(0, 4);
        float _TimeAttack = _TimeAttack1;
        if (_type == 2)
            _TimeAttack = _TimeAttack2;
        else if (_type == 3)
            _TimeAttack = _TimeAttack3;
        _enableShot = false;
        if (_type == 2)
            m_MainParts[_type].PlayPrefireEffect();
        yield return Yielders.Get(0.4f);

        if (_type < 2)
        {
            m_MainParts[0].Fire();
            m_MainParts[1].Fire();
        }
        else
            m_MainParts[_type].Fire();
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
