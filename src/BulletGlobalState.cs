/*
 * Singleton Bullet state whose only work is calling the bullet's OnRunning on each Execute; Enter,
 * Exit and messages do nothing.
 */
using UnityEngine;

public class BulletGlobalState : State<Bullet>
{
    // +++ SINGLETON

    private static BulletGlobalState m_Instance = null;

    public BulletGlobalState() { }

    public static BulletGlobalState Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new BulletGlobalState();
            return m_Instance;
        }
    }

    // --- SINGLETON

    // +++ STATE

    public override void Enter(Bullet go)
    {
    }

    public override void Execute(Bullet go)
    {
        go.OnRunning();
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
