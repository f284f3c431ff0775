/*
 * Routes orbit movement: entering calls OnStartMoveByOrbits, and each execute calls
 * OnMovingByOrbits. Exit does nothing and messages are left unhandled.
 */
using UnityEngine;

public class CharacterMoveByOrbits : State<Character>
{
    private static CharacterMoveByOrbits m_Instance = null;

    public static CharacterMoveByOrbits Instance
    {
        get
        {
            // Created on first use and shared by every Character.
            if (m_Instance == null)
                m_Instance = new CharacterMoveByOrbits ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartMoveByOrbits ();
    }

    public override void Execute(Character go)
    {
        go.OnMovingByOrbits ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
