/*
 * Defines a medium enemy that follows a randomly chosen DOTween path and turns its whole body to
 * aim. Battlecry doubles the turn speed set in Awake, samples one serialized path into points,
 * hands them to OnMovePathSetup along with the camera's y, and enters the appear state. While
 * facing the player, the body turns at m_RotateSpeed degrees per second toward GetFireDirection,
 * but only once every main part has finished shooting. Fire adds the shoot animation to the base
 * firing.
 */
using UnityEngine;
using DG.Tweening;
public class Enemy117 : Enemy
{
    public DOTweenPath[] paths;

    bool IsFacing = true;
    
    #region -------------- function of entity system --------------

    private void Awake()
    {
        Init();

        IsAI = true;

        m_EnemyType = EnemyType.MEDIUM;

        m_TargetType = IngameType.MAIN_FIGHTER;

        FollowCamera(true);

        // This is 60 degrees per second until Battlecry raises it to 120.
        m_RotateSpeed = 60f;
    }

    #endregion


    #region -------------- methods of parent class --------------

    public override void Battlecry()
    {
        base.Battlecry();

        m_RotateSpeed = 120f;

        FollowCamera(true);

        SetMovePath(true);

        // Setup Move Path
        float camPosY = GameManager.Instance.GetMainCamera().transform.position.y;

        // Random path
        int index = UnityEngine.Random.Range(0, paths.Length);

        // Reinstantiate model path
        Transform pathTrans = Instantiate(paths[index].transform, Vector3.zero + paths[index].transform.localPosition, Quaternion.identity);

        // DOTween's PathGetDrawPoints takes the number of subdivisions per segment, here 10.
        Vector3[] pathPoints = pathTrans.GetComponent<DOTweenPath>().GetTween().PathGetDrawPoints(10);

        Destroy(pathTrans.gameObject);

        this.OnMovePathSetup(camPosY, pathPoints, false);

        this.GetFSM().ChangeState(CharacterAppearState.Instance);

        RotateSameTime(180);
    }

    public override void OnStartDead()
    {
        base.OnStartDead();

        GameManager.Instance.GetCameraController().Shake(0.075f);
    }

    public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
    {
        base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);
    }

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
    }

    public override void OnRunning()
    {
        base.OnRunning();
    }

    public override void Fire()
    {
        base.Fire();
        
        m_Image.PlayAnimation("shoot");
    }

    void OnFiringBackGun()
    {
    }

    public override void OnFacingGunToPlayer()
    {
        if (!IsFacing) return;

        // If any part is still mid-shot, the body keeps its heading this frame.
        for (int i = 0; i < m_MainParts.Count; i++)
        {
            if (!m_MainParts[i].IsFinishedShoot)
            {
                return;
            }
        }

        Vector3 newFireDirection = GetFireDirection().normalized;
        // The current heading is up rotated by -z, the inverse of how the new heading is written
        // back at the end.
        Vector3 currentFireDirection = Utilss.RotateVector(Vector3.up, -transform.localEulerAngles.z);

        float differenceAngle = Utilss.AngleBetweenVectors(currentFireDirection, newFireDirection);

        // Differences of a degree or less are ignored, which keeps the body from jittering around
        // its target.
        if (Mathf.Abs(differenceAngle) <= 1f)
        {
            return;
        }

        bool isRight = false;

        // Differences below 180 turn one way and larger ones the other.
        if (differenceAngle < 180)
        {
            isRight = true;
        }

        float rotateAngle = 0;
        if (differenceAngle != 0)
        {
            rotateAngle = m_RotateSpeed * Time.deltaTime;
            // Clamping to differenceAngle stops overshoot. For example, at 120 degrees per second
            // and deltaTime 0.016, the step is 1.92, but a remaining difference of 1.5 clamps it
            // to 1.5.
            rotateAngle = Mathf.Clamp(rotateAngle, 0, differenceAngle);

            if (isRight)
            {
                currentFireDirection = Utilss.RotateVector(currentFireDirection, rotateAngle);
            }
            else
            {
                currentFireDirection = Utilss.RotateVector(currentFireDirection, -rotateAngle);
            }
        }

        // The new heading is turned back into a z rotation with the same negated sign used to read
        // it.
        float angle = Utilss.AngleBetweenVectors(Vector3.up, currentFireDirection);

        transform.localEulerAngles = new Vector3(0f, 0f, -angle);
    }
    #endregion
}
