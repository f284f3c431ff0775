/*
 * Routes a Character's hover phase: entering calls OnStartHover, each execute calls OnHovering,
 * and exiting calls OnExitHover. No messages are handled.
 */
using UnityEngine;


public class CharacterHoverState : State<Character>
{
    private static CharacterHoverState m_Instance = null;

    public static CharacterHoverState Instance
    {
        get
        {
            // A single shared instance, built the first time it is asked for.
            if (m_Instance == null)
                m_Instance = new CharacterHoverState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartHover ();
    }

    public override void Execute(Character go)
    {
        go.OnHovering ();
    }

    public override void Exit(Character go)
    {
        go.OnExitHover ();
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
