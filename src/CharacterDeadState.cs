/*
 * The death state: entering calls OnStartDead once, and each execute calls OnDying, where Boss
 * runs its countdown and cleanup.
 */
using UnityEngine;

public class CharacterDeadState : State<Character>
{
    private static CharacterDeadState m_Instance = null;

    public static CharacterDeadState Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new CharacterDeadState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartDead ();
    }

    public override void Execute(Character go)
    {
        go.OnDying ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        // Every message is reported as unhandled while in this state.
        return false;
    }
}
