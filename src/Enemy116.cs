/*
 * Defines a medium enemy that enters from above the camera, settles at a random offset from it and
 * then fires from three weapon parts in alternation. Battlecry resets the shot state, hooks each
 * part's shoot-done event to return the image to idle and enters the appear state. While running,
 * the image turns toward the player. OnWeaponRunning starts ShotBehaviour whenever _enableShot is
 * true. The coroutine clears that flag before its first yield, so only one shot cycle runs at a
 * time, and it sets the flag again after the chosen cooldown.
 */
using UnityEngine;
using System.Collections;

public class Enemy116 : Enemy
{
    /// <summary>
    /// Lets the appearing slowdown happen only once per appearance. OnStartAppear clears it.
    /// </summary>
    bool _IsChangeSpeed;
    float _TimeAttack1 = 3.0f;
    float _TimeAttack2 = 3.0f;
    bool _enableShot = true;
    /// <summary>
    /// Battlecry also sets this to 1, so the first ShotBehaviour flips it to 0 and fires the paired
    /// parts 0 and 1 first.
    /// </summary>
    int _type = 1;

    #region -------------- function of entity system --------------
    private void Awake()
    {
        Init();

        IsAI = true;

        m_EnemyType = EnemyType.MEDIUM;

        this.GetFSM().ChangeState(CharacterWaitState.Instance);
    }

    private void Start()
    {
        // The cooldowns come from the parts' attack speeds, so m_MainParts needs at least three
        // entries by Start. Part 1's speed is never read; the paired shot waits on part 0's speed.
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        _TimeAttack2 = m_MainParts[2].GetAttackSpeed();
    }
    #endregion


    #region -------------- methods of parent class --------------

    public override void Battlecry()
    {
        base.Battlecry();

        _enableShot = true;
        _type = 1;

        FollowCamera(true);
        m_TargetType = IngameType.MAIN_FIGHTER;

        // Parts 0 and 1 also stop the prefire effect that ShotBehaviour starts for them. Part 2
        // gets no prefire effect here, so its handler only resets the animation.
        m_MainParts[0].onShootDoneEvent += () =>
        {
            m_Image.PlayAnimation("idle");
            m_MainParts[0].StopPrefireEffect();
        };
        m_MainParts[1].onShootDoneEvent += () =>
        {
            m_Image.PlayAnimation("idle");
            m_MainParts[1].StopPrefireEffect();
        };
        m_MainParts[2].onShootDoneEvent += () =>
        {
            m_Image.PlayAnimation("idle");
        };

        this.GetFSM().ChangeState(CharacterAppearState.Instance);
    }

    public override void OnStartAppear()
    {
        base.OnStartAppear();

        // Offset position from camera
        m_AppearingOffsetPos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(3, 7), 0);

        _IsChangeSpeed = false;
    }

    public override void OnAppearing()
    {
        base.OnAppearing();

        Vector3 camPosition = GameManager.Instance.GetMainCamera().transform.position;

        // The first frame the enemy is below camera y + 11, speed drops to 3 with acceleration 1,
        // and max speed is a random integer from 5 to 7.
        if (this.transform.position.y < camPosition.y + 11 && !_IsChangeSpeed)
        {
            _IsChangeSpeed = true;

            m_Speed = 3;
            m_Acceleration = 1;
            m_MaxSpeed = UnityEngine.Random.Range(5, 8);
        }

        // The target is rebuilt every frame from the current camera position, so the enemy follows
        // a moving camera. z is zeroed so arrival can match the enemy's z of 0.
        m_MovingTargetPos = camPosition + m_AppearingOffsetPos;
        m_MovingTargetPos.z = 0;

        Vector3 dir = this.moveToTarget(m_MovingTargetPos);
        this.transform.position += dir;

        // Unity's Vector3 == compares within a small tolerance. On arrival, firing is allowed and
        // the base speeds are restored, but the state is not changed here.
        if (m_MovingTargetPos == this.transform.position)
        {
            IsHoldingFire = false;
            m_Speed = m_BaseSpeed;
            m_MaxSpeed = m_BaseMaxSpeed;
            m_Acceleration = m_BaseAccelerationSpeed;
        }
    }

    public override void OnRunning()
    {
        base.OnRunning();

        RotateGun();
    }

    void RotateGun()
    {
        Vector3 pos = AIController.Instance.GetPlayerPosition();
        // The angle is measured from straight down to the player. The Slerp factor of 5 *
        // deltaTime eases m_Image toward it rather than snapping, and only the image turns, not
        // the transform.
        Vector3 directionToPlayer = pos - m_Image.transform.position;

        float angle = Utilss.AngleBetweenVectors(directionToPlayer.normalized, Vector2.down);
        m_Image.transform.rotation = Quaternion.Slerp(m_Image.transform.rotation, Quaternion.Euler(0, 0, angle), 5 * Time.deltaTime);
    }

    public override void OnWeaponRunning()
    {
        if (IsHoldingFire)
            return;

        Transform camTransform = GameManager.Instance.GetMainCamera().transform;

        // No shot starts while the enemy is more than 8.5 units above the camera's y.
        if (this.transform.position.y > camTransform.position.y + 8.5f)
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
        // This toggles between 0 and 1 on each call, giving the pattern 0, 1, 0, 1 after a
        // Battlecry.
        _type = (_type == 0) ? 1 : 0;

        _enableShot = false;

        m_Image.PlayAnimation("shoot");

        // Type 0 waits part 0's attack speed and type 1 waits part 2's before _enableShot lets the
        // next cycle start.
        float _TimeAttack = _TimeAttack1;
        if (_type == 0)
        {
            _TimeAttack = _TimeAttack1;
            m_MainParts[0].Fire();
            m_MainParts[1].Fire();

            m_MainParts[0].PlayPrefireEffect();
            m_MainParts[1].PlayPrefireEffect();
        }
        else if (_type == 1)
        {
            _TimeAttack = _TimeAttack2;
            m_MainParts[2].Fire();
        }

        yield return Yielders.Get(_TimeAttack);

        _enableShot = true;

    }

    public override void OnStartDead()
    {
        // Clearing the flag first stops OnWeaponRunning from starting another shot cycle during
        // death.
        _enableShot = false;

        StopCoroutine(ShotBehaviour());

        base.OnStartDead();

        GameManager.Instance.GetCameraController().Shake(0.075f);
    }
    #endregion
}
