/*
 * Routes a Character's transform phase: entering calls OnStartTransform, each execute calls
 * OnTransforming, and exiting calls OnExitTransform. No messages are handled.
 */
using UnityEngine;

public class CharacterTransformState : State<Character>
{
    private static CharacterTransformState m_Instance = null;

    public static CharacterTransformState Instance
    {
        get
        {
            // A single shared instance, built the first time it is asked for.
            if (m_Instance == null)
                m_Instance = new CharacterTransformState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartTransform ();
    }

    public override void Execute(Character go)
    {
        go.OnTransforming ();
    }

    public override void Exit(Character go)
    {
        go.OnExitTransform ();
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
