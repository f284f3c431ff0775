/*
 * A state whose only work is calling the Character's OnRunning on each execute; entry, exit and
 * messages do nothing.
 */
using UnityEngine;

public class CharacterGlobalState : State<Character>
{
	private static CharacterGlobalState m_Instance = null;

	public static CharacterGlobalState Instance
	{
		get
		{
			// Created on first access and reused afterwards.
			if (m_Instance == null)
			{
				m_Instance = new CharacterGlobalState();
			}
			return m_Instance;
		}
	}

	public override void Enter(Character go)
	{
	}

	public override void Execute(Character go)
	{
		go.OnRunning();
	}

	public override void Exit(Character go)
	{
	}

	public override bool OnMessage(Character go, Telegram msg)
	{
		return false;
	}
}
