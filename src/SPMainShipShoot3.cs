/*
 * Fires an instant laser as a 2D raycast 50 units along the fire direction. A normal shot damages
 * only the first collider hit. SetSpecialShoot opens a 0.5-second window, counted down in Update.
 * During that window the ray pierces every hit, deals level-scaled damage and places a blue spark
 * at each hit. Reset closes the window early.
 */
using UnityEngine;

public class SPMainShipShoot3 : ShootPattern
{
	float m_SpecialTime;
	/// <summary>
	/// -1 selects every layer until SetLayerMask is called.
	/// </summary>
	LayerMask m_LaserMaskLayer = -1;

	int m_SpecialShootLevel;
	int m_SpecialShootPerDamage;

	// Update is called once per frame
	void Update ()
	{
		if (m_SpecialTime > 0) {
			// The timer can end slightly below zero; Shoot treats anything at or below 0 as normal
			// fire.
			m_SpecialTime -= Time.deltaTime;
		}
		
	}

	public override void Reset ()
	{
		base.Reset ();
		m_SpecialTime = 0;
	}
	
	public void SetLayerMask (LayerMask lm)
	{
		m_LaserMaskLayer = lm;
	}

	public override void Shoot ()
	{
		if (m_SpecialTime <= 0) {
			LaserFire ();
		} else {
			LaserSpecialFire ();
		}
	}

	private void LaserFire ()
	{
		var direction = GetFireDirection();
		direction.z = 0;
		RaycastHit2D hit = Physics2D.Raycast (transform.position, direction, 50f, (int)m_LaserMaskLayer);
		SoundManager.Instance.PlayLaser (transform.position);
		
		if (hit) {
			// A live IngameObject is hit at the contact point. Otherwise an ITakenDamage on the
			// collider is hit, with the laser origin passed as the position.
			IngameObject ai = hit.collider.transform.GetComponent<IngameObject> ();
			if (ai != null && !ai.IsDead ()) {
				var damage = GetDamage ();
				ai.OnHit (damage, hit.point);
			} else {
				ITakenDamage td = hit.collider.GetComponent <ITakenDamage> ();
				if (td != null) {
					var damage = GetDamage ();
					td.OnHit (damage, transform.position);
				}
			}
		}
	}
	
	private void LaserSpecialFire ()
	{
		RaycastHit2D[] hits;
		var direction = GetFireDirection();
		direction.z = 0;
		// RaycastAll returns every collider along the ray, so the special laser passes through all
		// targets within range.
		hits = Physics2D.RaycastAll (transform.position, direction, 50f, (int)m_LaserMaskLayer);
		if (hits.Length > 0) {
			for (int i = 0; i < hits.Length; i++) {
				RaycastHit2D hit = hits [i];		
				IngameObject ai = hit.collider.transform.GetComponent<IngameObject> ();
				if (ai != null && !ai.IsDead ()) {
					var damage = GetSpecialDamage ();
					(ai as IngameObject).OnHit (damage, hit.point);
					// For effect
					var _LaserHitEffect = GameManager.Instance.PutEffect ("EffectSpark2", hit.transform.position);
					Effect hitEff = _LaserHitEffect.GetComponent<Effect> ();
					Color explosionColor = GameManager.Instance.GetGameData ().GetExplosionColor (BulletExplosionColor.BLUE);
					hitEff.SetColor (explosionColor);
				} else {
					ITakenDamage td = hit.collider.GetComponent <ITakenDamage> ();
					if (td != null) {
						var damage = GetSpecialDamage ();
						td.OnHit (damage, transform.position);
						// For effect
						var _LaserHitEffect = GameManager.Instance.PutEffect ("EffectSpark2", hit.transform.position);
						Effect hitEff = _LaserHitEffect.GetComponent<Effect> ();
						Color explosionColor = GameManager.Instance.GetGameData ().GetExplosionColor (BulletExplosionColor.BLUE);
						hitEff.SetColor (explosionColor);
					}
				}
			}
		}
	}

	public int GetSpecialDamage ()
	{
		var damage = GetDamage ();
		// Integer percentage: 40 damage at level 1 (150) gives 60.
		var sdamge = damage * m_SpecialShootPerDamage / 100;
		return sdamge;
	}
	
	public void UpdateSpecialShootPerDamage ()
	{
		float min = 1.5f;
		float max = 2.5f;
		
		float delta = (max - min) / 5;
		float final = min + (m_SpecialShootLevel - 1) * delta;
		// Gives about 150 at level 1, rising by about 20 per level; the cast truncates.
		m_SpecialShootPerDamage = (int)(final * 100);
	}
	
	public void SetSpecialShoot (bool isSpecial)
	{
		if (isSpecial) {
			// Passing false does nothing. The window ends only when its time runs out or on Reset.
			m_SpecialTime = 0.5f;
		}
	}
	
	public void SetSpecialShootLevel (int level)
	{
		bool changed = false;
		if (m_SpecialShootLevel != level) {
			changed = true;
		}
		m_SpecialShootLevel = level;
		if (changed) {
			UpdateSpecialShootPerDamage ();
		}
	}
	
	public bool IsSpecialShoot ()
	{
		if (m_SpecialTime > 0) {
			return true;
		} else {
			return false;
		}
	}
}
