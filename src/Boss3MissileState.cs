/*
 * Singleton state for Boss3's missile phase: Enter, Execute and Exit forward to
 * OnStartMissileState, OnShootingMissileState and OnExitMissileState. The casts require the owner
 * to be a Boss3, and messages are never handled.
 */
using UnityEngine;

public class Boss3MissileState : State<Character>
{
    private static Boss3MissileState m_Instance = null;

    /// <summary>
    /// Created lazily on first access and shared by every owner.
    /// </summary>
    public static Boss3MissileState Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new Boss3MissileState();
            }
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        Boss3 enemy = (Boss3)go;
        enemy.OnStartMissileState();
    }

    public override void Execute(Character go)
    {
        Boss3 enemy = (Boss3)go;
        enemy.OnShootingMissileState();
    }

    public override void Exit(Character go)
    {
        Boss3 enemy = (Boss3)go;
        enemy.OnExitMissileState();
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
