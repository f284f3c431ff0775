/*
 * Routes rotation: entering calls OnStartRotate, each execute calls OnRotating, and exiting calls
 * OnExitRotate. No messages are handled.
 */
using UnityEngine;

public class CharacterRotatingState : State<Character>
{
    private static CharacterRotatingState m_Instance = null;

    public static CharacterRotatingState Instance
    {
        get
        {
            // Created on first access and shared by every Character.
            if (m_Instance == null)
                m_Instance = new CharacterRotatingState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartRotate ();
    }

    public override void Execute(Character go)
    {
        go.OnRotating ();
    }

    public override void Exit(Character go)
    {
        go.OnExitRotate ();
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
