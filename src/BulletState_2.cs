/*
 * Bullet behaviour states for a generic state machine. Each state forwards to a pair of Bullet
 * methods: Enter calls the bullet's start hook and Execute calls its running hook, while Exit does
 * nothing and OnMessage returns false for every telegram. Each state is a lazily created
 * singleton, so all bullets share one instance and the movement logic itself lives in Bullet.
 */
using UnityEngine;

public class BulletWaveState : State<Bullet>
{
    /// <summary>
    /// Created on first access through Instance and shared by every bullet. The state keeps no
    /// per-bullet data; the bullet is passed in as go on each call.
    /// </summary>
    static BulletWaveState m_Instance = null;
    public BulletWaveState() { }
    public static BulletWaveState Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BulletWaveState();
            }
            // Return a the reference if instance has been create.
            return m_Instance;
        }
    }

    public override void Enter(Bullet go)
    {
        go.OnWaveStart();
    }

    public override void Execute(Bullet go)
    {
        go.OnWaveRunning();
    }

    /// <summary>
    /// Leaving the state does no cleanup here, so any teardown must happen in the bullet's own
    /// hooks.
    /// </summary>
    public override void Exit(Bullet go)
    {

    }

    /// <summary>
    /// Returns false for every telegram, so this state handles no messages.
    /// </summary>
    public override bool OnMessage(Bullet go, Telegram msg)
    {
        return false;
    }
}

/// <summary>
/// Same pattern as BulletWaveState, routed to the bullet's move-rotate hooks.
/// </summary>
public class BulletMoveRotateState : State<Bullet>
{
    static BulletMoveRotateState m_Instance = null;
    public BulletMoveRotateState() { }
    public static BulletMoveRotateState Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BulletMoveRotateState();
            }
            // Return a the reference if instance has been create.
            return m_Instance;
        }
    }

    public override void Enter(Bullet go)
    {
        go.OnMoveRotateStart();
    }

    public override void Execute(Bullet go)
    {
        go.OnMoveRotateRunning();
    }

    public override void Exit(Bullet go)
    {

    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        return false;
    }
}
/// <summary>
/// Same pattern, routed to the bullet's OnBulletMainShip4 hooks.
/// </summary>
public class BulletMainShip4State : State<Bullet>
{
    static BulletMainShip4State m_Instance = null;
    public BulletMainShip4State() { }
    public static BulletMainShip4State Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BulletMainShip4State();
            }
            // Return a the reference if instance has been create.
            return m_Instance;
        }
    }

    public override void Enter(Bullet go)
    {
        go.OnBulletMainShip4Start();
    }

    public override void Execute(Bullet go)
    {
        go.OnBulletMainShip4Running();
    }

    public override void Exit(Bullet go)
    {

    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        return false;
    }
}
/// <summary>
/// Same pattern, routed to the bullet's OnBulletMainShip5 hooks.
/// </summary>
public class BulletMainShip5State : State<Bullet>
{
    static BulletMainShip5State m_Instance = null;
    public BulletMainShip5State() { }
    public static BulletMainShip5State Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BulletMainShip5State();
            }
            // Return a the reference if instance has been create.
            return m_Instance;
        }
    }

    public override void Enter(Bullet go)
    {
        go.OnBulletMainShip5Start();
    }

    public override void Execute(Bullet go)
    {
        go.OnBulletMainShip5Running();
    }

    public override void Exit(Bullet go)
    {

    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        return false;
    }
}

/// <summary>
/// Same pattern, routed to the bullet's path-following hooks.
/// </summary>
public class BulletMoveByPath : State<Bullet>
{
    static BulletMoveByPath m_Instance = null;
    public BulletMoveByPath() { }
    public static BulletMoveByPath Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BulletMoveByPath();
            }
            // Return a the reference if instance has been create.
            return m_Instance;
        }
    }

    public override void Enter(Bullet go)
    {
        go.OnBulletMovePathStart();
    }

    public override void Execute(Bullet go)
    {
        go.OnBulletMovePathRunning();
    }

    public override void Exit(Bullet go)
    {

    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        return false;
    }
}

/// <summary>
/// Same pattern, routed to the bullet's half-chase hooks.
/// </summary>
public class BulletHalfChaseState : State<Bullet>
{
    static BulletHalfChaseState m_Instance = null;
    public BulletHalfChaseState() { }
    public static BulletHalfChaseState Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BulletHalfChaseState();
            }
            // Return a the reference if instance has been create.
            return m_Instance;
        }
    }

    public override void Enter(Bullet go)
    {
        go.OnStartHalfChase();
    }

    public override void Execute(Bullet go)
    {
        go.OnHalfChasing();
    }

    public override void Exit(Bullet go)
    {

    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        return false;
    }
}
/// <summary>
/// Same pattern, used for paint children; the angle given to OnPaintSetup is set before this
/// state's hooks run.
/// </summary>
public class BulletPaintState : State<Bullet>
{
    static BulletPaintState m_Instance = null;
    public BulletPaintState() { }
    public static BulletPaintState Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new BulletPaintState();
            }
            // Return a the reference if instance has been create.
            return m_Instance;
        }
    }

    public override void Enter(Bullet go)
    {
        go.OnPaintStart();
    }

    public override void Execute(Bullet go)
    {
        go.OnPaintRunning();
    }

    public override void Exit(Bullet go)
    {

    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        return false;
    }
}
