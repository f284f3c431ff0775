/*
 * Defines a medium enemy that combines a random DOTween move path with a shot coroutine. Battlecry
 * hooks a prefire-stop handler to each of three parts, samples a random path into OnMovePathSetup
 * and, with even odds, either appears at a camera offset first or starts the move path at once. On
 * arriving at its offset, the appear phase hands over to the move-path state. OnWeaponRunning
 * starts ShotBehaviour whenever _enableShot is true. Each cycle randomly fires either parts 0 and
 * 1 or part 2, then waits that part's attack speed before allowing the next shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class Enemy120 : Enemy
{
    public DOTweenPath[] paths;
    bool _IsChangeSpeed;
    int _type; // 0: side missile, 1: body MachineGun
    /// <summary>
    /// Start overwrites both serialized cooldowns with the parts' attack speeds, so the inspector
    /// values apply only if Start has not run.
    /// </summary>
    [SerializeField]
    float _TimeAttack1 = 3.0f;
    [SerializeField]
    float _TimeAttack2 = 5.0f;
    [SerializeField]
    float _FireRate = 2.0f;

    bool _enableShot = true;

    #region -------------- function of entity system --------------
    private void Awake()
    {
        Init();

        IsAI = true;

        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
        FollowCamera(true);

        this.GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    private void Start()
    {
        // m_MainParts needs at least three entries by Start. The paired shot waits on part 0's
        // speed, not part 1's.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[2].GetAttackSpeed();
    }

    #endregion


    #region -------------- methods of parent class --------------

    public override void Battlecry()
    {
        base.Battlecry();

        // Each part's prefire effect is started in ShotBehaviour and ends when that part reports
        // its shot done.
        m_MainParts[0].onShootDoneEvent += () =>
        {
            m_MainParts[0].StopPrefireEffect();            
        };
        m_MainParts[1].onShootDoneEvent += () =>
        {
            m_MainParts[1].StopPrefireEffect();            
        };
        m_MainParts[2].onShootDoneEvent += () =>
        {
            m_MainParts[2].StopPrefireEffect();            
        };

        _enableShot = true;

        // Setup Move Path
        SetMovePath(true);

        // Setup Move Path
        float camPosY = GameManager.Instance.GetMainCamera().transform.position.y;

        // Random path
        int index = UnityEngine.Random.Range(0, paths.Length);

        // Reinstantiate model path
        Transform pathTrans = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);

        Vector3[] pathPoints = pathTrans.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);

        Destroy(pathTrans.gameObject);

        this.OnMovePathSetup(camPosY, pathPoints, false);

        FollowCamera(true);

        // The integer overload excludes 2, so this is 0 or 1 with equal odds.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            this.GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            this.GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();

        // Offset position from camera
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(2.5f, 6.0f), 0);

        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 camPosition = GameManager.Instance.GetMainCamera().transform.position;

        // The first frame the enemy is below camera y + 11, speed drops to 3 and max speed becomes
        // 5, 6 or 7, once per appearance.
        if (this.transform.position.y < camPosition.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;

            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = UnityEngine.Random.Range(5, 8);
        }

        m_MovingTargetPos = camPosition + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;

        Vector3 dir = this.moveToTarget(m_MovingTargetPos);
        this.transform.position += dir;

        // Unlike Enemy116, arrival restores the base speeds and then switches straight to
        // following the sampled path.
        if (m_MovingTargetPos == this.transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;

            this.GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void Fire()
    {
        base.Fire();

    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        Transform camTransform = GameManager.Instance.GetMainCamera().transform;

        // Shots are held while the enemy is more than 9 units above the camera's y.
        if (this.transform.position.y > camTransform.position.y + 9)
        {
            return;
        }

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
    }

    #endregion


    #region ------------------------ Custome Functions -------------------------

    private IEnumerator ShotBehaviour()
    {
        // The pattern is drawn at random each cycle, so the same pattern can repeat several times
        // in a row.
        _type = UnityEngine.Random.Range(0, 2);

        _enableShot = false;

        float _TimeAttack = _TimeAttack1;
        if (_type == 0) // point 1, 2
        {
            _TimeAttack = _TimeAttack1;

            m_MainParts[0].Fire();
            m_MainParts[1].Fire();

            m_MainParts[0].PlayPrefireEffect();
            m_MainParts[1].PlayPrefireEffect();
        }
        else if (_type == 1) // point 3
        {
            _TimeAttack = _TimeAttack2;

            // The prefire effect starts before firing and is stopped by part 2's shoot-done
            // handler.
            m_MainParts[2].PlayPrefireEffect();

            m_MainParts[2].Fire();
        }

        yield return Yielders.Get(_TimeAttack);

        _enableShot = true;
    }

    public override void OnStartDead()
    {
        // Clearing the flag first stops OnWeaponRunning from starting a new cycle during death.
        _enableShot = false;

        StopCoroutine(ShotBehaviour());

        base.OnStartDead();

        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    #endregion
}
