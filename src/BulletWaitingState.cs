/*
 * Singleton Bullet state whose Enter, Execute and Exit are empty, so while a bullet is in it, this
 * state runs no per-update logic.
 */
using UnityEngine;

public class BulletWaitingState : State<Bullet>
{
    // +++ SINGLETON

    private static BulletWaitingState m_Instance = null;

    public BulletWaitingState() { }

    public static BulletWaitingState Instance
    {
        get
        {
            // The instance is created on first access; the public constructor still allows other
            // instances.
            if (m_Instance == null)
                m_Instance = new BulletWaitingState();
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
