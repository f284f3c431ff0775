/*
 * Routes a Character's move-out phase: entering calls OnStartMoveOut, each execute calls
 * OnMovingOut, and exiting calls OnExitMoveOut. No messages are handled.
 */
using UnityEngine;

public class CharacterMoveOutState : State<Character>
{
    private static CharacterMoveOutState m_Instance = null;

    public static CharacterMoveOutState Instance
    {
        get
        {
            // Created the first time it is requested and then reused by all Characters.
            if (m_Instance == null)
                m_Instance = new CharacterMoveOutState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartMoveOut ();
    }

    public override void Execute(Character go)
    {
        go.OnMovingOut ();
    }

    public override void Exit(Character go)
    {
        go.OnExitMoveOut ();
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
