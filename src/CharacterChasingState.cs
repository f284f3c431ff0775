/*
 * A shared, stateless state that routes a Character's chase phase: entering calls OnStartChase and
 * each execute calls OnChasing. Exit does nothing and messages are left unhandled.
 */
using UnityEngine;

public class CharacterChasingState : State<Character>
{
    private static CharacterChasingState m_Instance = null;

    public static CharacterChasingState Instance
    {
        get
        {
            // Built on first use; every Character uses this same object.
            if (m_Instance == null)
                m_Instance = new CharacterChasingState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartChase ();
    }

    public override void Execute(Character go)
    {
        go.OnChasing ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
