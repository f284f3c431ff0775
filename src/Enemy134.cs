/*
 * Tower enemy that only sets its AI flag, type and target.
 */
using UnityEngine;

public class Enemy134 : Enemy {
	
	void Awake () {
		Init ();
		IsAI = true;
		m_EnemyType = EnemyType.TOWER;
		m_TargetType = IngameType.MAIN_FIGHTER;
	}
}
