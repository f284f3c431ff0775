/*
 * Drives a medium enemy that enters on a randomly chosen path and fires two weapon parts in turn.
 * Half the time it first flies to a point set relative to the camera. Battlecry picks the path and
 * the entry mode. OnAppearing steers toward the offset chosen in OnStartAppear and hands over to
 * the path state on arrival. OnWeaponRunning starts ShotBehaviour, and the _enableShot flag lets
 * only one volley run at a time.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class Enemy165 : Enemy
{
    public DOTweenPath[] paths;
    private bool _IsChangeSpeed = false;

    /// <summary>
    /// These are only inspector defaults, because Start replaces both with the parts' attack
    /// speeds, so m_MainParts must hold at least two entries.
    /// </summary>
    [SerializeField]
    private float _TimeAttack1 = 3f;
    [SerializeField]
    private float _TimeAttack2 = 3f;

    private float _FireRate = 2f;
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

    void Start()
    {
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[1].GetAttackSpeed();
    }

    public override void Battlecry()
    {
        base.Battlecry();
        _enableShot = true;
        SetMovePath(true);
        float camYPos = GameManager.Instance.GetMainCamera().transform.position.y;

        int random = Random.Range(0, paths.Length);
        // A temporary copy of the prefab path is spawned only so its tween can be read, and it is
        // destroyed once its draw points are taken.
        Transform path = Instantiate(paths[random].transform, Vector3.zero + paths[random].transform.localPosition, Quaternion.identity) as Transform;
        Vector3[] points = path.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints();
        Destroy(path.gameObject);
        OnMovePathSetup(camYPos, points, false);
        FollowCamera(true);

        // appear
        if (Random.Range(0, 2) == 0)
        {
            GetFSM().ChangeState(CharacterAppearState.Instance);
        }
        else
        {
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();
        // The x offset is an integer from -3 to 2, and the y offset is a float from 2.5 to 6 above
        // the camera.
        m_AppearingOffsetPos = new Vector3(Random.Range(-3, 3), Random.Range(2.5f, 6f), 0);
        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();
        Vector3 camPosition = GameManager.Instance.GetMainCamera().transform.position;
        // This runs once per appearance: on the first frame below 11 units over the camera, speed
        // resets to 3 and max speed to 6, 7 or 8.
        if (transform.position.y < camPosition.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = Random.Range(6, 9);
        }

        m_MovingTargetPos = camPosition + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;
        Vector3 to = moveToTarget(m_MovingTargetPos);
        transform.position += to;

        // Unity's Vector3 equality allows only a tiny tolerance, so the hand-over waits until
        // moveToTarget lands practically on the target.
        if (m_MovingTargetPos == transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire) return;
        Transform cam = GameManager.Instance.GetMainCamera().transform;
        if (transform.position.y > cam.position.y + 8)
        {
            return;
        }
        if (_enableShot) StartCoroutine(ShotBehaviour());

    }

    private IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        // The volley starts after a jitter of 0 to 0.3 s, so a full cycle is the jitter plus both
        // attack speeds, e.g. 0.1 + 1.5 + 2 = 3.6 s.
        yield return Yielders.Get(Random.Range(0f, 0.3f));
        m_MainParts[0].Fire();
        yield return Yielders.Get(_TimeAttack1);
        m_MainParts[1].Fire();
        yield return Yielders.Get(_TimeAttack2);
        _enableShot = true;
    }

    public override void Dead()
    {
        // The flag is cleared before base death handling, so OnWeaponRunning's check fails while
        // it stays false.
        _enableShot = false;
        base.Dead();
    }
}
