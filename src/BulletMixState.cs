/*
 * Singleton Bullet state that hands mixed firing to the bullet: Enter calls OnStartFireMix once,
 * and each Execute calls OnFireMixing.
 */
using UnityEngine;

public class BulletMixState : State<Bullet>
{
    // +++ SINGLETON

    private static BulletMixState m_Instance = null;

    public BulletMixState() { }

    public static BulletMixState Instance
    {
        get
        {
            // The instance is created on first access; the public constructor still allows other
            // instances.
            if (m_Instance == null)
                m_Instance = new BulletMixState();
            return m_Instance;
        }
    }

    // --- SINGLETON

    // +++ STATE

    public override void Enter(Bullet go)
    {
        go.OnStartFireMix();
    }

    public override void Execute(Bullet go)
    {
        go.OnFireMixing();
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
