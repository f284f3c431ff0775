/*
 * Damages every registered target at once, halving the damage for each next target in list order,
 * then signals completion after one fire-rate wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SPLightningShoot : ShootPattern
{
	public List<ITakenDamage> m_Targets = new List<ITakenDamage>();

	public override void Shoot ()
	{
		OnStartShoot ();
		StartCoroutine (OnLightningShoot ());
		var damage = GetDamage ();
		for (int i = 0; i < m_Targets.Count; ++i) {
			var target = m_Targets [i];
			target.OnHit (damage, transform.position);
			// For example, 100 damage gives 100, 50 and 25 to the first three targets.
			damage /= 2;
		}
	}

	private IEnumerator OnLightningShoot ()
	{
		yield return Yielders.Get (m_FireRate);
		OnShotDone ();
	}

	public void AddTarget (ITakenDamage target)
	{
		m_Targets.Add (target);
	}

	public void ClearTargets ()
	{
		m_Targets.Clear ();
	}
}
