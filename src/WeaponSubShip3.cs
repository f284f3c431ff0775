/*
 * A lightning sub-weapon that draws thunder lines from the gun to enemies and keeps them attached
 * while a lightning shot runs. Without skill 6 it aims one line at one weakest enemy in range.
 * With the skill, init adds two line copies so up to three lines chain from enemy to enemy. Fire
 * picks the targets and hands them to the shoot pattern, OnRunning redraws the lines every tick
 * while casting, and the pattern's done callback stops casting and moves every line to the fixed
 * segment (2000,2000)–(2500,2500).
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponSubShip3 : MainPart
{
    /// <summary>
    /// The template line. It is always index 0 of m_LightningLineList and is the only line used
    /// without skill 6.
    /// </summary>
    public ThunderEffect m_LightningLine;
    public MainPart m_EndPointPart;
    SPLightningShoot m_SPLightningShoot;
    bool IsCastingToTarget = false;
    IngameObject m_CastingTarget;
    /// <summary>
    /// The last known end point of the single line, so the bolt keeps pointing at where its target
    /// died.
    /// </summary>
    Transform m_CastingPoint;
    LayerMask m_LaserMaskLayer = -1;
    private Skill m_Skill;

    /// <summary>
    /// Enemies already picked in the current Fire. They are passed to the search so a chain never
    /// hits the same enemy twice.
    /// </summary>
    List<IngameObject> m_ExceptList = new List<IngameObject>();
    /// <summary>
    /// This list, m_LightningLineList and m_TargetList are index-aligned: entry i of each describes
    /// the same link of the chain.
    /// </summary>
    List<Transform> m_CastingPoints = new List<Transform>();
    List<IngameObject> m_TargetList = new List<IngameObject>();
    List<ThunderEffect> m_LightningLineList = new List<ThunderEffect>();
    List<int> m_TargetIDList = new List<int>();

    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        m_SPLightningShoot = (SPLightningShoot)m_ShootPattern;
        m_SPLightningShoot.onStartShootCallback += SPLightningShootStartCallback;
        m_SPLightningShoot.onShotDoneCallback += SPLightningShootDoneCallback;
        m_LightningLine.Setup(new Vector3(2000, 2000), new Vector3(2500, 2500));
        m_CastingPoint = new GameObject().transform;

        m_Skill = ProfileManager.Instance.GetMyProfile().GetSkillByID(6);
        m_LightningLineList.Clear();
        m_LightningLineList.Add(m_LightningLine);
        m_CastingPoints.Add(m_CastingPoint);

        if (m_Skill != null)
        {
            // Skill 6 adds two more line copies, parented to this weapon, and two more casting
            // points, giving three links.
            for (int i = 0; i < 2; i++)
            {
                GameObject lightning = GameObject.Instantiate(m_LightningLine.gameObject, Vector3.zero, Quaternion.identity);
                lightning.transform.SetParent(transform);
                lightning.transform.position = transform.position;
                var thunder = lightning.GetComponent<ThunderEffect>();
                m_LightningLineList.Add(thunder);
                m_CastingPoints.Add(new GameObject().transform);
            }
        }
    }

    void SPLightningShootDoneCallback()
    {
        StopCasting();
    }

    void SPLightningShootStartCallback()
    {
        // Without the skill the lines are left alone. With it, every line, including the copies,
        // is switched active.
        if (m_Skill == null)
            return;
        int castingCount = m_LightningLineList.Count;
        for (int i = 0; i < castingCount; i++)
        {
            ThunderEffect _thunder = m_LightningLineList[i];
            _thunder.gameObject.SetActive(true);
        }
    }

    public override void Fire()
    {
        m_ExceptList.Clear();
        if (m_Skill == null)
        {
            IngameObject randomTarget = IngameEntityManager.Instance.GetRandomWeakestObjectInRanger(transform, IngameType.ENEMY, 15, m_ExceptList);
            if (randomTarget != null)
            {
                StartCasting(randomTarget);
                m_SPLightningShoot.ClearTargets();
                m_SPLightningShoot.AddTarget(randomTarget);
                base.Fire();
            }
        }
        else
        {
            m_TargetList.Clear();
            m_TargetIDList.Clear();
            Transform _lastEnemy = transform;

            //clear myShoot target
            m_SPLightningShoot.ClearTargets();

            // The search range for each hop starts at 15 and drops by 4 after every target found,
            // so the hops search within 15, 11 and 7.
            float sqrRange = 15;
            //get 3 random target
            while (m_TargetList.Count < 3)
            {
                // Each hop searches around the previously chosen enemy rather than the gun, which
                // is what chains the targets.
                IngameObject randomTarget = IngameEntityManager.Instance.GetRandomWeakestObjectInRanger(_lastEnemy, IngameType.ENEMY, sqrRange, m_ExceptList);
                if (randomTarget != null)
                {
                    _lastEnemy = randomTarget.transform;
                    m_TargetList.Add(randomTarget);
                    m_TargetIDList.Add(randomTarget.ID());
                    m_ExceptList.Add(randomTarget);
                    //add myshoot target
                    m_SPLightningShoot.AddTarget(randomTarget);
                }
                else
                {
                    // Stops when no further enemy is found. The list may then hold fewer than
                    // three targets, or none, and casting and base.Fire still run.
                    break;
                }
                sqrRange -= 4;
            }

            StartCasting(m_TargetList);
            base.Fire();
        }
    }

    protected override void OnRunning()
    {
        base.OnRunning();
        if (IsCastingToTarget)
            OnCastingToTarget();
    }

    public void StartCasting(IngameObject io)
    {
        IsCastingToTarget = true;
        m_CastingTarget = io;
    }

    public void StartCasting(List<IngameObject> castingList)
    {
        // Only parks the lines past the list's length. Lines for real targets are placed by
        // OnCastingToTarget on later ticks, which reads m_TargetList rather than this argument.
        int castingCount = m_LightningLineList.Count;
        for (int i = 0; i < castingCount; i++)
        {
            if (i < castingList.Count)
                continue;
            var _ioCasting = m_LightningLineList[i];
            _ioCasting.Setup(new Vector3(2000, 2000), new Vector3(2500, 2500));
        }

        IsCastingToTarget = true;
    }

    public void StopCasting()
    {
        int castingCount = m_LightningLineList.Count;
        for (int i = 0; i < castingCount; i++)
        {
            ThunderEffect _io = m_LightningLineList[i];
            _io.Setup(new Vector3(2000, 2000), new Vector3(2500, 2500));
        }
        IsCastingToTarget = false;
        m_CastingTarget = null;
        m_TargetList.Clear();
        m_TargetIDList.Clear();
    }

    void OnCastingToTarget()
    {
        if (m_Skill == null)
        {
            // The target is already gone, so the line keeps drawing to the last recorded point.
            if (m_CastingTarget == null)
            {

                m_LightningLine.Setup(GetGunPos(), m_CastingPoint.position);
                return;
            }
            else if (m_CastingTarget != null && m_CastingTarget.IsDead())
            {
                // A target that has just died gets one last draw. Its position is saved and the
                // target is cleared, so later ticks hold the bolt there.
                m_LightningLine.Setup(GetGunPos(), m_CastingTarget.transform.position);
                m_CastingPoint.position = m_CastingTarget.transform.position;
                m_CastingTarget = null;
                return;
            }
            m_CastingPoint.position = m_CastingTarget.transform.position;
            m_LightningLine.Setup(GetGunPos(), m_CastingTarget.transform.position);
        }
        else
        {
            if (m_TargetList.Count == 0)
                return;
            // Walks the chain in order, with each link starting where the previous one ended,
            // beginning at the gun. For example, targets A and B with B dead draw gun→A and A→B;
            // then B's point is saved and its slot set to null.
            int i = 0;
            Vector3 tempStartPosition = GetGunPos();
            while (i < m_TargetList.Count)
            {
                IngameObject target = m_TargetList[i];
                if (target == null)
                {
                    m_LightningLineList[i].Setup(tempStartPosition, m_CastingPoints[i].position);
                    tempStartPosition = m_CastingPoints[i].position;
                    i++;
                }
                else if (target != null && target.IsDead())
                {
                    m_LightningLineList[i].Setup(tempStartPosition, target.transform.position);
                    m_CastingPoints[i].position = target.transform.position;
                    tempStartPosition = target.transform.position;
                    m_TargetList[i] = null;
                    i++;
                }
                else
                {
                    m_CastingPoints[i].position = target.transform.position;
                    m_LightningLineList[i].Setup(tempStartPosition, target.transform.position);
                    tempStartPosition = target.transform.position;
                    i++;
                }
            }
        }
    }
}
