/*
 * Runs a meteorite enemy. Setup stores an angle and a scale, and Battlecry passes them to
 * OnMeteoriteSetup before the base battle cry and the switch to the meteorite state. While
 * running, the tail objects are shown only while the meteorite is inside the camera's vertical
 * view.
 */
using UnityEngine;
using DG.Tweening;

public class Meteorite : Enemy
{
    public float _Angle = 0f;
    public GameObject[] m_Tails;
    public float _ScaleSize = 1f;

    /// <summary>
    /// Must be called before Battlecry, which reads both values.
    /// </summary>
    public void Setup(float Angle, float ScaleSize)
    {
        _Angle = Angle;
        _ScaleSize = ScaleSize;
    }

    #region UNITY
    void Awake()
    {
        // Setup enemy 
        Init();
        m_EnemyType = EnemyType.METEORITE;
        m_TargetType = IngameType.MAIN_FIGHTER;

        GetFSM().ChangeState(MeteoriteState.Instance);
    }
    #endregion 
    public override void Battlecry()
    {
        OnMeteoriteSetup(_Angle, _ScaleSize);

        base.Battlecry();
        GetFSM().ChangeState(MeteoriteState.Instance);
    }

    #region RUNNING

    public override void OnRunning()
    {
        base.OnRunning();

        Vector3 enemyPos = transform.position;
        Vector2 posVision = GameManager.Instance.GetMainCamera().WorldToViewportPoint(enemyPos);
        // A viewport y strictly between 0 and 1 means the meteorite is on screen vertically. The x
        // position is not checked.
        if (posVision.y < 1f && posVision.y > 0f)
            ShowTails(true);
        else
            ShowTails(false);
    }
    #endregion

    public void ShowTails(bool isShow)
    {
        for (int i = 0; i < m_Tails.Length; i++)
        {
            m_Tails[i].SetActive(isShow);
        }
    }
    public override void Dead()
    {
        base.Dead();
    }
}
