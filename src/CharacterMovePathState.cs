/*
 * Routes path movement: entering calls OnMovePathStart, and each execute calls OnMovePathRunning.
 * Exit does nothing and messages are left unhandled.
 */
using UnityEngine;

public class CharacterMovePathState : State<Character>
{
    private static CharacterMovePathState m_Instance = null;

    public static CharacterMovePathState Instance
    {
        get
        {
            // A single instance, created lazily and shared by every Character.
            if (m_Instance == null)
                m_Instance = new CharacterMovePathState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnMovePathStart ();
    }

    public override void Execute(Character go)
    {
        go.OnMovePathRunning ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
