/*
 * The idle state: entering calls OnStartWait, and each execute calls OnWaiting. Three messages
 * move a waiting Character into motion.
 */
using UnityEngine;

public class CharacterWaitState : State<Character>
{
	private static CharacterWaitState m_Instance = null;

	public static CharacterWaitState Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new CharacterWaitState();
			}
			return m_Instance;
		}
	}

	public override void Enter(Character go)
	{
		go.OnStartWait();
	}

	public override void Execute(Character go)
	{
		go.OnWaiting();
	}

	public override void Exit(Character go)
	{
	}

	public override bool OnMessage(Character go, Telegram msg)
	{
		// Returns true only for move, chase and follow; any other message returns false. For chase
		// and follow, ExtraObject is cast to Transform, which throws if it holds some other type.
		switch (msg.Msg)
		{
		case MessageTypes.Msg_MoveToTarget:
			go.MoveToTarget(msg.ExtraVector);
			return true;
		case MessageTypes.Msg_Chase:
			go.ChaseToTarget((Transform)msg.ExtraObject);
			return true;
		case MessageTypes.Msg_Follow:
			go.FollowTarget((Transform)msg.ExtraObject, msg.ExtraVector);
			return true;
		default:
			return false;
		}
	}
}
