/*
 * Routes plain movement: entering calls OnStartMove, and each execute calls OnMoving. A
 * move-to-target message updates the destination while the Character is already moving.
 */
using UnityEngine;

public class CharacterMoveState : State<Character>
{
    private static CharacterMoveState m_Instance = null;

    public static CharacterMoveState Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new CharacterMoveState ();
            return m_Instance;
        }
    }

    public override void Enter(Character go)
    {
        go.OnStartMove ();
    }

    public override void Execute(Character go)
    {
        go.OnMoving ();
    }

    public override void Exit(Character go)
    {
    }

    public override bool OnMessage(Character go, Telegram msg)
    {
        // Msg_MoveToTarget passes ExtraVector to SetMovingTarget, but the method returns false in
        // every case, including this one.
        switch (msg.Msg) {
		case MessageTypes.Msg_MoveToTarget:
			go.SetMovingTarget (msg.ExtraVector);
			break;
		}

        return false;
    }
}
