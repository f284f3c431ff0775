/*
 * Singleton Bullet state that hands arc movement to the bullet: Enter calls OnStartArcMove once,
 * and each Execute calls OnArcMoving.
 */
using UnityEngine;

public class BulletArcMoveState : State<Bullet>
{
    // +++ SINGLETON

    private static BulletArcMoveState m_Instance = null;

    public BulletArcMoveState() { }

    public static BulletArcMoveState Instance
    {
        get
        {
            // The instance is created on first access; the public constructor still allows other
            // instances.
            if (m_Instance == null)
                m_Instance = new BulletArcMoveState();
            return m_Instance;
        }
    }

    // --- SINGLETON

    // +++ STATE

    public override void Enter(Bullet go)
    {
        go.OnStartArcMove();
    }

    public override void Execute(Bullet go)
    {
        go.OnArcMoving();
    }

    public override void Exit(Bullet go)
    {
    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        switch (msg.msg)
        {
            default:
                break;
        }
        return false;
    }

    // --- STATE
}
