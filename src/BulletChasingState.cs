/*
 * Singleton Bullet state that hands target chasing to the bullet: Enter calls OnStartChase once,
 * and each Execute calls OnChasing.
 */
using UnityEngine;

public class BulletChasingState : State<Bullet>
{
    // +++ SINGLETON

    private static BulletChasingState m_Instance = null;

    public BulletChasingState() { }

    public static BulletChasingState Instance
    {
        get
        {
            // The instance is created on first access; the public constructor still allows other
            // instances.
            if (m_Instance == null)
                m_Instance = new BulletChasingState();
            return m_Instance;
        }
    }

    // --- SINGLETON

    // +++ STATE

    public override void Enter(Bullet go)
    {
        go.OnStartChase();
    }

    public override void Execute(Bullet go)
    {
        go.OnChasing();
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
