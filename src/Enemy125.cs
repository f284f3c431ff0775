/*
 * Medium enemy that cannot be hit until its shield part is destroyed; the shield's destroy event
 * re-enables the body collider. Battlecry picks a random DOTween path and samples it into points
 * for path movement. It then either flies in first (appear state) or moves along the path at once.
 * Fire shoots the center gun first, and base.Fire runs only after that gun finishes. The center
 * gun's shot-done handler resumes path movement and reloads the two side guns, which fire along
 * fixed directions 30 degrees either side of straight down.
 */
using System;
using DG.Tweening;
using MirzaBeig.VFX;
using UnityEngine;

public class Enemy125 : Enemy
{
    public WeaponEnemy125 m_LeftGun;
    public WeaponEnemy125 m_RightGun;
    public WeaponEnemy125 m_CenterGun;
    public WeaponEnemyShield m_Shield;

    public DOTweenPath[] paths;

    /// <summary>
    /// Set the first time the ship drops below camera y + 11 during an appearance, so the slower
    /// approach values are applied only once.
    /// </summary>
    private bool _IsChangeSpeed;
    private void Awake()
    {
        Init();
        IsAI = true;
        m_EnemyType = EnemyType.MEDIUM;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }

    public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
    {
        base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);
        m_Shield.init(31, level, 1, 0, 0, this);
        m_Shield.SetSize(2);

        m_Shield.onDestroyEvent += () =>
        {
            OnBreakShield();
        };

        // The hull stays unhittable until OnBreakShield runs.
        this.m_Collider.enabled = false;
    }

    private void OnBreakShield()
    {
        this.m_Collider.enabled = true;
    }
    
    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level); 
        
        m_LeftGun.SetFixedFireDirection(Utilss.RotateVector(Vector3.down, 30));
        m_RightGun.SetFixedFireDirection(Utilss.RotateVector(Vector3.down, -30));
        m_CenterGun.onShootDoneEvent += () =>
        {
            GetFSM().ChangeState(CharacterMovePathState.Instance);
            m_LeftGun.Reload();
            m_RightGun.Reload();
        };
    }
    
    public override void Battlecry()
    {
        base.Battlecry();
        
        m_RotateSpeed = 60;
        
        FollowCamera(true);

        SetMovePath(true);

        // The camera's y position is what is passed as MoveSpeed.
        float MoveSpeed = GameManager.Instance.GetMainCamera().transform.position.y;

        int rand = UnityEngine.Random.Range(0, paths.Length);
        // A temporary copy exists only so its tween can be sampled; it is destroyed as soon as the
        // points are read.
        Transform _tranff = Instantiate(paths[rand].transform,Vector3.zero + paths[rand].transform.localPosition,Quaternion.identity);
        Vector3[] ss = _tranff.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);
        Destroy(_tranff.gameObject);

        OnMovePathSetup(MoveSpeed,ss,false);
        
        this.transform.localEulerAngles = new Vector3(0,0,180);

        // Shield health is half the max HP with integer division: 101 max HP gives 50.
        m_Shield.ActiveStandalone(m_MaxHp/2);

        // Int Random.Range excludes its upper bound, so this is 0 or 1 and both entries have even
        // odds.
        if (UnityEngine.Random.Range(0, 2) == 0)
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
        
        // Both x bounds are ints, so x is -3 to 2; y is a float from 2.5 to 6.
        m_AppearingOffsetPos = new Vector3(
            UnityEngine.Random.Range(-3, 3),
            UnityEngine.Random.Range(2.5f, 6f),0);
        _IsChangeSpeed = false;

    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 mainCamPos = GameManager.Instance.GetMainCamera().transform.position;
        // Switches once to a slow start (speed 3, acceleration 1) with a max speed of 5, 6 or 7,
        // since the int Range excludes 8.
        if (this.transform.position.y < mainCamPos.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;
            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = UnityEngine.Random.Range(5, 8);
        }

        // The target follows the camera each frame, so the ship chases a moving point.
        m_MovingTargetPos = (mainCamPos + m_AppearingOffsetPos);
        m_MovingTargetPos.z = 0;

        Vector3 moveDistance = moveToTarget(m_MovingTargetPos);
        this.transform.position += moveDistance;
        // Vector3 == treats vectors within a tiny distance as equal. On arrival, base motion
        // values return, firing is allowed and path movement starts.
        if (m_MovingTargetPos == this.transform.position)
        {
            this.IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;

            GetFSM().ChangeState(CharacterMovePathState.Instance);
        }
    }
    
    public override void OnStartDead()
    {
        base.OnStartDead();
        GameManager.Instance.GetCameraController().Shake(0.075f);
    }

    public override void Fire()
    {
        if (m_CenterGun.IsReadyToShoot())
        {
            m_CenterGun.Fire();
        }
        else
        {
            // While the center gun's shot is still running, the side guns (via base.Fire) wait.
            if (!m_CenterGun.IsFinishedShoot)
                return;

            base.Fire();
        }
    }
}
