using UnityEngine;

/// <summary>
/// A shared state that runs the follow-player hooks. It ignores messages, and nothing runs on exit.
/// </summary>
public class FollowPlayerState : State<Character>
{
    private static FollowPlayerState m_Instance = null;

    public static FollowPlayerState Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new FollowPlayerState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnFollowPlayerStart ();
    }

    public override void Execute(Character go)
    {
        go.OnFollowPlayerRunning ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        return false;
    }
}
