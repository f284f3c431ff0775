/*
 * Singleton Bullet state that hands bouncing behaviour to the bullet: Enter calls
 * OnStartBouncingType once, and each Execute calls OnDoingBouncingType.
 */
using UnityEngine;

public class BulletBouncingType : State<Bullet>
{
    // +++ SINGLETON

    private static BulletBouncingType m_Instance = null;

    public BulletBouncingType() { }

    public static BulletBouncingType Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new BulletBouncingType();
            return m_Instance;
        }
    }

    // --- SINGLETON

    // +++ STATE

    public override void Enter(Bullet go)
    {
        go.OnStartBouncingType();
    }

    public override void Execute(Bullet go)
    {
        go.OnDoingBouncingType();
    }

    public override void Exit(Bullet go)
    {
    }

    public override bool OnMessage(Bullet go, Telegram msg)
    {
        // No case is defined, so every telegram is reported as unhandled by returning false.
        switch (msg.msg)
        {
            default:
                break;
        }
        return false;
    }

    // --- STATE
}
