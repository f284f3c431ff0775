/*
 * Routes horizontal movement: entering calls OnStartHoziontalMove, and each execute calls
 * OnHoziontalMoving. Exit and messages do nothing.
 */
using UnityEngine;

public class CharacterHorizontalState : State<Character>
{
	private static CharacterHorizontalState m_Instance = null;

	public static CharacterHorizontalState Instance
	{
		get
		{
			// Created on first access and shared.
			if (m_Instance == null)
			{
				m_Instance = new CharacterHorizontalState();
			}
			return m_Instance;
		}
	}

	public override void Enter(Character go)
	{
		go.OnStartHoziontalMove();
	}

	public override void Execute(Character go)
	{
		go.OnHoziontalMoving();
	}

	public override void Exit(Character go)
	{
	}

	public override bool OnMessage(Character go, Telegram msg)
	{
		return false;
	}
}
