using UnityEngine;
using UnityEngine.Events;

// Pooled projectile. A shot pattern takes it from SpriteManager, registers it, configures it
// (SetBulletInfo, InitBullet and the Set* calls) and then starts one movement: FireTowardTarget,
// ChaseToTarget, OnMoveRotate, ShotWave, OnPaintSetup, OnBulletMovePathSetup or a main-ship setup.
// Each movement is a shared State<Bullet> that calls the matching hooks here; the global state calls
// OnRunning every frame. The bullet hits the first live IngameObject of its target type that it
// touches (on the collider's own object), then goes back to the pool.
public class Bullet : IngameObject
{
    public int m_Damage;
    public float m_MaxSpeed;
    // Scale of the end effect put where the bullet hits.
    [HideInInspector]
    public float m_Size = 1f;
    // A clearing bullet destroys the other side's bullets it touches instead of dealing damage.
    [HideInInspector]
    public bool IsClearBullet;

    public SpriteRenderer m_SpriteRenderer;
    public ParticleSystem m_GlowParticle;

    protected float m_Speed;
    protected float m_MinSpeed;
    protected float m_Accel;
    // Degrees per second a steering bullet may turn; zero or less turns at once.
    protected float m_AccelTurn;
    protected int m_Side;
    protected int m_CriticalChance;
    protected BulletType m_BulletType;
    protected IngameType m_TargetType;
    protected BulletInfo m_BulletInfo;
    protected BuffInfo m_BuffInfo;
    protected BulletShape m_BulletShape;
    protected BulletExplosionColor m_ExplosionColor;
    protected string m_EndEffectName;
    protected float m_AoeDamage;
    protected bool IsRotate;
    protected bool IsShakeCam;
    protected bool IsFollowCamera;
    protected bool IsDeactive = true;
    protected UnityAction m_ImpactCallback;

    protected Vector3 m_Direction = Vector3.up;
    protected StateMachine<Bullet> m_StateMachine;

    protected Transform m_ChasingTarget;
    protected IngameObject m_ChasingObject;
    protected float m_MaxLifeTime2;
    protected bool IsLifeTimeOver;
    protected float m_StateTime;

    private float m_SetupAngle;
    private float m_WaveSpeed;
    private float m_WaveRange;
    private Vector3 m_MoveRotateDirection;
    private Vector3 m_MoveRotateRange;
    private float m_FollowStartTime;
    private float m_FollowEndTime;
    private Vector3[] m_PathPositions;
    private Vector3 m_PathOffset;
    private int m_PathIndex;

    private const float ROTATE_SPEED = 720f;
    private const float OUT_OF_PLAY_DISTANCE = 20f;
    private const float AOE_RANGE = 1.5f;

    protected virtual void Awake()
    {
        Init();
        m_StateMachine = new StateMachine<Bullet>(this);
        m_StateMachine.SetCurrentState(BulletWaitingState.Instance);
        m_StateMachine.SetGlobalState(BulletGlobalState.Instance);
    }

    // The bullet leaves play after the state update, so OnRunning overrides never run on a bullet
    // that is already back in the pool.
    private void Update()
    {
        if (IsDeactive)
        {
            return;
        }
        m_StateMachine.Update();
        if (IsDeactive)
        {
            return;
        }
        if (IsLifeTimeOver)
        {
            PutEndEffect();
            Execute();
            return;
        }
        Vector3 diff = transform.position - GameManager.Instance.GetMainCamera().transform.position;
        diff.z = 0;
        if (diff.magnitude > OUT_OF_PLAY_DISTANCE)
        {
            Execute();
        }
    }

    #region Setup
    public virtual void InitBullet(int damage, float speed, float maxSpeed, float minSpeed, float accel, BulletType bt, IngameType targetType, string spriteName, int side = 0, int criticalChance = 0)
    {
        m_Damage = damage;
        m_Speed = speed;
        m_MaxSpeed = maxSpeed;
        m_MinSpeed = minSpeed;
        m_Accel = accel;
        m_BulletType = bt;
        m_TargetType = targetType;
        m_Side = side;
        m_CriticalChance = criticalChance;
        SetSprite(spriteName);
        IsDeactive = false;
    }

    public void SetBulletInfo(BulletInfo bif)
    {
        m_BulletInfo = bif;
        m_AccelTurn = bif.bulletAccelTurn;
    }

    // The buff goes to the character the bullet hits.
    public void ApplyEffect(BuffInfo bif)
    {
        m_BuffInfo = bif;
    }

    // A rotating bullet spins its image instead of facing its direction.
    public void SetRotate(bool isRotate)
    {
        IsRotate = isRotate;
    }

    public void SetEndEffect(string effectName)
    {
        m_EndEffectName = effectName;
    }

    public void SetExplosionColor(BulletExplosionColor bec)
    {
        m_ExplosionColor = bec;
    }

    public void SetShakeCamBullet(bool isShake)
    {
        IsShakeCam = isShake;
    }

    public void SetGlowParticleColor(Color color)
    {
        if (m_GlowParticle != null)
        {
            m_GlowParticle.startColor = color;
        }
    }

    public virtual void SetBulletShape(BulletShape bs)
    {
        m_BulletShape = bs;
    }

    // Flat damage dealt to every other target within AOE_RANGE of the hit.
    public void SetAoeDamage(float aoeDamage)
    {
        m_AoeDamage = aoeDamage;
    }

    public void SetImpactCallback(UnityAction callback)
    {
        m_ImpactCallback = callback;
    }

    public void SetSide(int side)
    {
        m_Side = side;
    }

    public void SetSize(float size)
    {
        transform.localScale = new Vector3(size, size, 1);
    }

    public void SetSprite(string spriteName)
    {
        if (m_SpriteRenderer == null || string.IsNullOrEmpty(spriteName))
        {
            return;
        }
        Sprite sp = SpriteManager.Instance.GetSpriteByName(spriteName);
        if (sp != null)
        {
            m_SpriteRenderer.sprite = sp;
        }
    }

    public void SetSortingOrder(string layerName)
    {
        if (m_SpriteRenderer != null)
        {
            m_SpriteRenderer.sortingLayerName = layerName;
        }
    }

    public void SetBullet12Color(int level)
    {
        Bullet12ColorController colorController = GetComponent<Bullet12ColorController>();
        if (colorController != null)
        {
            colorController.SetBulletLevel(level);
        }
    }

    public void SetMaxSpeed(float maxSpeed)
    {
        m_MaxSpeed = maxSpeed;
    }

    // The bullet bursts after this many seconds, wherever it is.
    public void SetMaxLifeTime2(float time)
    {
        m_MaxLifeTime2 = time;
    }

    // A following bullet also moves with the scrolling camera.
    public void FollowCamera(bool isFollow)
    {
        IsFollowCamera = isFollow;
    }
    #endregion

    #region Starting a movement
    // Straight toward the point; a CHASER bullet homes on the nearest target from there.
    public void FireTowardTarget(Vector3 target)
    {
        Vector3 diff = target - transform.position;
        diff.z = 0;
        m_Direction = diff.normalized;
        if (m_BulletType == BulletType.CHASER)
        {
            ChaseToTarget(null);
        }
        else
        {
            m_StateMachine.ChangeState(BulletMoveFowardState.Instance);
        }
    }

    // With no target the nearest live object of the target type is chased.
    public void ChaseToTarget(Transform target)
    {
        m_ChasingTarget = target;
        m_ChasingObject = target != null ? target.GetComponent<IngameObject>() : null;
        m_StateMachine.ChangeState(BulletChasingState.Instance);
    }

    // Flies along direction bent by range; between the two follow times it turns toward the
    // nearest target, afterwards it keeps its heading.
    public void OnMoveRotate(Vector3 direction, Vector3 range)
    {
        m_MoveRotateDirection = direction;
        m_MoveRotateRange = range;
        m_StateMachine.ChangeState(BulletMoveRotateState.Instance);
    }

    public void SetFollowMoveRotate(float timeStart, float timeEnd)
    {
        m_FollowStartTime = timeStart;
        m_FollowEndTime = timeEnd;
    }

    // The heading swings around angle by half of waveRangeSize each way.
    public void ShotWave(float angle, float waveSpeed, float waveRangeSize)
    {
        m_SetupAngle = angle;
        m_WaveSpeed = waveSpeed;
        m_WaveRange = waveRangeSize;
        m_StateMachine.ChangeState(BulletWaveState.Instance);
    }

    public void OnPaintSetup(float angle)
    {
        m_SetupAngle = angle;
        m_StateMachine.ChangeState(BulletPaintState.Instance);
    }

    // The path is moved so that it starts where the bullet is.
    public void OnBulletMovePathSetup(Vector3[] positions)
    {
        m_PathPositions = positions;
        m_StateMachine.ChangeState(BulletMoveByPath.Instance);
    }

    public void OnBulletMainShip4Setup(float angle)
    {
        m_SetupAngle = angle;
        m_StateMachine.ChangeState(BulletMainShip4State.Instance);
    }

    public void OnBulletMainShip5Setup(float angle)
    {
        m_SetupAngle = angle;
        m_StateMachine.ChangeState(BulletMainShip5State.Instance);
    }
    #endregion

    #region State hooks
    public virtual void OnRunning()
    {
        float dt = Time.deltaTime;
        if (IsFollowCamera)
        {
            transform.position += GameManager.Instance.GetCameraController().GetMovement();
        }
        if (IsRotate)
        {
            transform.Rotate(0, 0, ROTATE_SPEED * dt);
        }
        if (m_MaxLifeTime2 > 0)
        {
            m_MaxLifeTime2 -= dt;
            IsLifeTimeOver = m_MaxLifeTime2 <= 0;
        }
    }

    public virtual void OnStartMoveFoward()
    {
        UpdateFacing();
    }

    public virtual void OnMovingFoward()
    {
        MoveForward();
    }

    public virtual void OnStartChase()
    {
        if (m_ChasingTarget == null)
        {
            FindChasingTarget();
        }
        UpdateFacing();
    }

    public virtual void OnChasing()
    {
        if (!IsChasingTargetAlive())
        {
            FindChasingTarget();
        }
        if (m_ChasingTarget != null)
        {
            TurnToward(m_ChasingTarget.position - transform.position, m_AccelTurn);
        }
        MoveForward();
    }

    // Chases only while the target is ahead; once passed, it flies straight on.
    public virtual void OnStartHalfChase()
    {
        FindChasingTarget();
        UpdateFacing();
    }

    public virtual void OnHalfChasing()
    {
        if (IsChasingTargetAlive())
        {
            Vector3 toTarget = m_ChasingTarget.position - transform.position;
            if (Vector3.Dot(toTarget, m_Direction) > 0)
            {
                TurnToward(toTarget, m_AccelTurn);
            }
            else
            {
                m_ChasingTarget = null;
            }
        }
        MoveForward();
    }

    // Keeps turning at the turn rate, so the path is an arc.
    public virtual void OnStartArcMove()
    {
        UpdateFacing();
    }

    public virtual void OnArcMoving()
    {
        m_Direction = Utilss.RotateVector(m_Direction, m_AccelTurn * Time.deltaTime);
        MoveForward();
    }

    // Bounces off the camera's left and right borders.
    public virtual void OnStartBouncingType()
    {
        UpdateFacing();
    }

    public virtual void OnDoingBouncingType()
    {
        CameraController cc = GameManager.Instance.GetCameraController();
        Vector3 pos = transform.position;
        if ((pos.x < cc.m_LeftBorder.position.x && m_Direction.x < 0) || (pos.x > cc.m_RightBorder.position.x && m_Direction.x > 0))
        {
            m_Direction.x = -m_Direction.x;
        }
        MoveForward();
    }

    // Straight until the follow start time, then chasing.
    public virtual void OnStartFireMix()
    {
        m_StateTime = 0;
        UpdateFacing();
    }

    public virtual void OnFireMixing()
    {
        m_StateTime += Time.deltaTime;
        if (m_StateTime >= m_FollowStartTime)
        {
            ChaseToTarget(null);
            return;
        }
        MoveForward();
    }

    public virtual void OnWaveStart()
    {
        m_StateTime = 0;
        StartAlong(m_SetupAngle);
    }

    // The phase advances waveSpeed x 10 degrees per second.
    public virtual void OnWaveRunning()
    {
        m_StateTime += Time.deltaTime;
        float angle = m_SetupAngle + Mathf.Sin(m_StateTime * m_WaveSpeed * 10f * Mathf.Deg2Rad) * m_WaveRange / 2f;
        m_Direction = Utilss.RotateVector(Vector3.up, angle);
        UpdateFacing();
        MoveForward();
    }

    public virtual void OnMoveRotateStart()
    {
        m_StateTime = 0;
        Vector3 dir = m_MoveRotateDirection.normalized + m_MoveRotateRange;
        dir.z = 0;
        m_Direction = dir.normalized;
        UpdateFacing();
    }

    public virtual void OnMoveRotateRunning()
    {
        m_StateTime += Time.deltaTime;
        if (m_StateTime >= m_FollowStartTime && m_StateTime < m_FollowEndTime)
        {
            if (!IsChasingTargetAlive())
            {
                FindChasingTarget();
            }
            if (m_ChasingTarget != null)
            {
                TurnToward(m_ChasingTarget.position - transform.position, m_AccelTurn);
            }
        }
        MoveForward();
    }

    // The fan angle bends back toward straight up at the turn rate.
    public virtual void OnBulletMainShip4Start()
    {
        StartAlong(m_SetupAngle);
    }

    public virtual void OnBulletMainShip4Running()
    {
        if (m_AccelTurn > 0)
        {
            TurnToward(Vector3.up, m_AccelTurn);
        }
        MoveForward();
    }

    // The bullet is spawned small and grows to full size within a fifth of a second.
    public virtual void OnBulletMainShip5Start()
    {
        StartAlong(m_SetupAngle);
    }

    public virtual void OnBulletMainShip5Running()
    {
        transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, 5f * Time.deltaTime);
        MoveForward();
    }

    public virtual void OnBulletMovePathStart()
    {
        m_PathIndex = 1;
        m_PathOffset = transform.position - m_PathPositions[0];
        m_PathOffset.z = 0;
    }

    // At the end of the path the bullet flies on along the last segment.
    public virtual void OnBulletMovePathRunning()
    {
        Accelerate();
        float step = m_Speed * Time.deltaTime;
        while (step > 0 && m_PathIndex < m_PathPositions.Length)
        {
            Vector3 target = m_PathPositions[m_PathIndex] + m_PathOffset;
            target.z = transform.position.z;
            Vector3 diff = target - transform.position;
            float distance = diff.magnitude;
            if (distance > 0)
            {
                m_Direction = diff / distance;
            }
            if (step < distance)
            {
                transform.position += m_Direction * step;
                step = 0;
            }
            else
            {
                transform.position = target;
                step -= distance;
                m_PathIndex++;
            }
        }
        UpdateFacing();
        if (m_PathIndex >= m_PathPositions.Length)
        {
            m_StateMachine.ChangeState(BulletMoveFowardState.Instance);
        }
    }

    public virtual void OnPaintStart()
    {
        StartAlong(m_SetupAngle);
    }

    public virtual void OnPaintRunning()
    {
        MoveForward();
    }
    #endregion

    #region Hit and despawn
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsDeactive)
        {
            return;
        }
        if (IsClearBullet)
        {
            Bullet other = collision.GetComponent<Bullet>();
            if (other != null && other.m_TargetType != m_TargetType)
            {
                other.DestroyByClearBullet();
            }
            return;
        }
        IngameObject target = collision.GetComponent<IngameObject>();
        if (target == null || target is Bullet || target.m_IngameType != m_TargetType || target.IsDead())
        {
            return;
        }
        OnImpact(target);
    }

    // A critical hit, at m_CriticalChance percent, deals double damage.
    protected virtual void OnImpact(IngameObject target)
    {
        int damage = m_Damage;
        if (m_CriticalChance > 0 && Random.Range(0, 100) < m_CriticalChance)
        {
            damage *= 2;
        }
        target.OnHit(damage, transform.position);

        Character character = target as Character;
        if (character != null && m_BuffInfo != null && m_BuffInfo.BuffType != BuffTypeID.NONE)
        {
            character.AddBuff(m_BuffInfo);
        }

        if (m_AoeDamage > 0)
        {
            System.Collections.Generic.List<IngameObject> hits = new System.Collections.Generic.List<IngameObject>();
            hits.Add(target);
            IngameObject other = IngameEntityManager.Instance.GetRandomWeakestObjectInRanger(transform, m_TargetType, AOE_RANGE, hits);
            while (other != null)
            {
                other.OnHit((int)m_AoeDamage, transform.position);
                hits.Add(other);
                other = IngameEntityManager.Instance.GetRandomWeakestObjectInRanger(transform, m_TargetType, AOE_RANGE, hits);
            }
        }

        if (IsShakeCam)
        {
            GameManager.Instance.GetCameraController().Shake(0.075f);
        }
        if (m_ImpactCallback != null)
        {
            m_ImpactCallback();
        }
        PutEndEffect();
        Execute();
    }

    // Sent by clearing effects; only bullets aimed at the player are removed.
    public void DestroyByClearBullet()
    {
        if (IsDeactive || m_TargetType != IngameType.MAIN_FIGHTER)
        {
            return;
        }
        PutEndEffect();
        Execute();
    }

    // An effect name with no prefab behind it puts nothing.
    protected void PutEndEffect()
    {
        if (string.IsNullOrEmpty(m_EndEffectName) || SpriteManager.Instance.GetPrefabByName(m_EndEffectName) == null)
        {
            return;
        }
        GameObject effect = GameManager.Instance.PutEffect(m_EndEffectName, transform.position);
        effect.transform.localScale = new Vector3(m_Size, m_Size, 1);
        Effect eff = effect.GetComponent<Effect>();
        if (eff != null)
        {
            eff.SetColor(GameManager.Instance.GetGameData().GetExplosionColor(m_ExplosionColor));
        }
    }

    // Back to the pool.
    public virtual void Execute()
    {
        Reset();
        SpriteManager.Instance.DespawnPool(gameObject);
    }

    public override void Reset()
    {
        UnregisterInScene();
        IsDeactive = true;
        m_StateMachine.ChangeState(BulletWaitingState.Instance);

        transform.localScale = new Vector3(1, 1, 1);
        transform.localEulerAngles = new Vector3(0, 0, 0);

        m_Size = 1f;
        IsClearBullet = false;
        IsRotate = false;
        IsShakeCam = false;
        IsFollowCamera = false;
        m_AoeDamage = 0;
        m_EndEffectName = null;
        m_ImpactCallback = null;
        m_BuffInfo = null;
        m_ChasingTarget = null;
        m_ChasingObject = null;
        m_MaxLifeTime2 = 0;
        IsLifeTimeOver = false;
        m_FollowStartTime = 0;
        m_FollowEndTime = 0;
        m_PathPositions = null;
    }
    #endregion

    #region Movement helpers
    protected void Accelerate()
    {
        m_Speed = Mathf.Clamp(m_Speed + m_Accel * Time.deltaTime, m_MinSpeed, m_MaxSpeed);
    }

    protected void MoveForward()
    {
        Accelerate();
        transform.position += m_Direction * m_Speed * Time.deltaTime;
    }

    protected void StartAlong(float angle)
    {
        m_Direction = Utilss.RotateVector(Vector3.up, angle);
        UpdateFacing();
    }

    // Up is the bullet's nose; a rotating bullet keeps spinning instead.
    protected void UpdateFacing()
    {
        if (IsRotate)
        {
            return;
        }
        float angle = Utilss.AngleBetweenVectors(Vector3.up, m_Direction);
        transform.localEulerAngles = new Vector3(0, 0, -angle);
    }

    protected void TurnToward(Vector3 desired, float degreesPerSecond)
    {
        desired.z = 0;
        if (desired == Vector3.zero)
        {
            return;
        }
        if (degreesPerSecond <= 0)
        {
            m_Direction = desired.normalized;
        }
        else
        {
            float maxTurn = degreesPerSecond * Time.deltaTime;
            float turn = Mathf.Clamp(Utilss.AngleBetweenVectors(m_Direction, desired), -maxTurn, maxTurn);
            m_Direction = Utilss.RotateVector(m_Direction, turn).normalized;
        }
        UpdateFacing();
    }

    protected void FindChasingTarget()
    {
        m_ChasingObject = IngameEntityManager.Instance.GetNearestObject(transform, m_TargetType);
        m_ChasingTarget = m_ChasingObject != null ? m_ChasingObject.transform : null;
    }

    protected bool IsChasingTargetAlive()
    {
        if (m_ChasingTarget == null || !m_ChasingTarget.gameObject.activeInHierarchy)
        {
            return false;
        }
        return m_ChasingObject == null || !m_ChasingObject.IsDead();
    }
    #endregion
}
