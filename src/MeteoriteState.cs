/*
 * Routes meteorite behaviour: entering calls OnMeteoriteStart, and each execute calls
 * OnMeteoriteRunning. Exit does nothing and messages are left unhandled.
 */
using UnityEngine;

public class MeteoriteState : State<Character>
{
    private static MeteoriteState m_Instance = null;

    public static MeteoriteState Instance
    {
        get
        {
            // Created on first use and shared by every Character.
            if (m_Instance == null)
                m_Instance = new MeteoriteState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnMeteoriteStart ();
    }

    public override void Execute(Character go)
    {
        go.OnMeteoriteRunning ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
