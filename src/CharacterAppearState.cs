/*
 * Drives a Character's appear phase: entering calls OnStartAppear, each execute calls OnAppearing,
 * and exiting calls OnExitAppear. No messages are handled.
 */
using UnityEngine;

public class CharacterAppearState : State<Character>
{
    private static CharacterAppearState m_Instance = null;

    public static CharacterAppearState Instance
    {
        get
        {
            // Created on first access and then shared by every Character, so it holds no
            // per-character data.
            if (m_Instance == null)
                m_Instance = new CharacterAppearState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartAppear ();
    }

    public override void Execute(Character go)
    {
        go.OnAppearing ();
    }

    public override void Exit(Character go)
    {
        go.OnExitAppear ();
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
