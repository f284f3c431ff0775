/*
 * Runs a stationary turret enemy from its own Update rather than from the state-machine weapon
 * hook. Whenever the player's fighter is within 19 units, it fires parts 0 and 1 on a repeating
 * timer and turns its body toward the player. Events from part 0 switch the top Spine animation
 * between "shoot" and "move".
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class Enemy137 : Enemy {

    /// <summary>
    /// This transform is rotated toward the player. The object itself does not rotate.
    /// </summary>
    public Transform _body;
    public SkeletonAnimation _TopAnimation;

    [SerializeField]
    float _TimeAttack1 = 3f;
    [SerializeField]
    float _FireRate = 2f;
    /// <summary>
    /// Blocks a new volley while one is in progress.
    /// </summary>
    bool _enableShot = true;
    float _delay = 1f;
    void Awake()
    {
        Init();
        IsAI = true;
        m_TargetType = IngameType.MAIN_FIGHTER;
    }
    void Start()
    {
        _TimeAttack1 = m_MainParts[0].GetAttackSpeed();
        // Part 0's shooting start and end events drive the top animation, which loops in both
        // states.
        m_MainParts[0].onStartShootEvent += Enemy137_onStartShootEvent;
        m_MainParts[0].onShootDoneEvent += Enemy137_onShootDoneEvent;
        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
    }

    private void Enemy137_onShootDoneEvent()
    {
        _TopAnimation.AnimationName = "move";
        _TopAnimation.loop = true;
    }

    private void Enemy137_onStartShootEvent()
    {
        _TopAnimation.AnimationName = "shoot";
        _TopAnimation.loop = true;
    }

    public override void Fire()
    {
    }

    void Update()
    {
        Transform target = GameManager.Instance.GetPlayer().m_Fighter.transform;
        float distant = (transform.position - target.position).magnitude;
        // This early return also skips RotateBody, so the body only turns while the player is in
        // range.
        if (distant > 19f)
            return;

        if (_enableShot)
        {
            StartCoroutine(ShotBehaviour());
        }
        RotateBody();
    }
    private void RotateBody()
    {
        Vector3 _pos = AIController.Instance.GetPlayerPosition();

        Vector3 direction = _pos - _body.position;
        // The target angle is measured from straight down to the direction of the player.
        float angle = Utilss.AngleBetweenVectors(direction.normalized, Vector2.down);
        // A Slerp factor of 2 × deltaTime eases the turn over several frames instead of snapping.
        // At 60 fps each frame covers about 3% of the remaining angle.
        _body.rotation = Quaternion.Slerp(_body.rotation, Quaternion.Euler(0,0, angle), 2 * Time.deltaTime);
    }

    IEnumerator ShotBehaviour()
    {
        _enableShot = false;
        yield return Yielders.Get(_delay);
        m_MainParts[0].Fire();
        m_MainParts[1].Fire();
        // Example: with attack speed 3 and a fire rate of 2, a volley starts every 1 + 3 + 2 = 6
        // s.
        yield return Yielders.Get(_TimeAttack1 + _FireRate);
        _enableShot = true;
    }
    public override void Dead()
    {
        // The flag is reset before death so that a reused instance can start shooting again.
        _enableShot = true;
        base.Dead();
        StopCoroutine(ShotBehaviour());
    }
}
