/*
 * Routes a Character's follow phase: entering calls OnStartFollow, and each execute calls
 * OnFollowingTarget. Exit does nothing and messages are left unhandled.
 */
using UnityEngine;

public class CharacterFollowState : State<Character>
{
    private static CharacterFollowState m_Instance = null;

    public static CharacterFollowState Instance
    {
        get
        {
            // A single instance, created on first request and shared by all Characters.
            if (m_Instance == null)
                m_Instance = new CharacterFollowState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartFollow ();
    }

    public override void Execute(Character go)
    {
        go.OnFollowingTarget ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
