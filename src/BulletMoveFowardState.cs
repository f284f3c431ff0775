/*
 * Singleton Bullet state that hands straight movement to the bullet: Enter calls OnStartMoveFoward
 * once, and each Execute calls OnMovingFoward.
 */
using UnityEngine;

public class BulletMoveFowardState : State<Bullet>
{
    // +++ SINGLETON

    private static BulletMoveFowardState m_Instance = null;

    public BulletMoveFowardState() { }

    public static BulletMoveFowardState Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new BulletMoveFowardState();
            return m_Instance;
        }
    }

    // --- SINGLETON

    // +++ STATE

    public override void Enter(Bullet go)
    {
        go.OnStartMoveFoward();
    }

    public override void Execute(Bullet go)
    {
        go.OnMovingFoward();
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
