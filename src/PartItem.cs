/*
 * Represents a dropped fighter part that drifts down at 1.5 units per second unless it is being
 * absorbed. SetPart stores the machine ID and the part type, then rebuilds the image: the type
 * picks the sprite prefix, the single border shown, the sorting order and which particle system
 * plays. Awake gathers the child sprite renderers of each border once, for reuse across pool
 * cycles. Hitting a border wall destroys the part, and a lost SHIP part also sets a 30 drop
 * cooldown for the main weapon.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartItem : IngameItem {
	public PartType m_PartType;
	public Transform m_AuraItem;
	public ParticleSystem m_SparkParticle;
	public ParticleSystem m_GlowParticle;
	public GameObject m_BorderShipItem;
	public GameObject m_BorderSubShip;
	public GameObject m_BorderPowerCore;
	public Sprite[] m_PowerCoreCircleSprites;

	private List<SpriteRenderer> m_BorderShipSpriteRenderers = new List<SpriteRenderer>();
	private List<SpriteRenderer> m_BorderSubShipSpriteRenderers = new List<SpriteRenderer>();
	private List<SpriteRenderer> m_PowerCoreCircles = new List<SpriteRenderer>();
	public int m_MachineID;

	/// <summary>
	/// Init runs first so the item type is set before the border children are read.
	/// </summary>
	void Awake() {
		Init();

		foreach (Transform child in m_BorderShipItem.transform) {
			var sr = child.GetComponent<SpriteRenderer>();
			m_BorderShipSpriteRenderers.Add(sr);
		}

		foreach (Transform child in m_BorderSubShip.transform) {
			var sr = child.GetComponent<SpriteRenderer>();
			m_BorderSubShipSpriteRenderers.Add(sr);
		}

		foreach (Transform child in m_BorderPowerCore.transform) {
			var sr = child.GetComponent<SpriteRenderer>();
			m_PowerCoreCircles.Add(sr);
		}
	}

	public override void Init() {
		base.Init();
		m_ItemType = ItemType.FIGHER_PART;
	}

	public void SetPart(int partID, PartType pt) {
		m_MachineID = partID;
		m_PartType = pt;
		UpdateImage();
	}

	public override void OnRunning() {
		base.OnRunning();
		if (!IsAbsorbing) {
			transform.position += moveToTarget(transform.position + new Vector3(0, -1f), 1.5f);
		}
	}

	/// <summary>
	/// Every border is hidden and the aura is reset first, so a pooled part never shows the look of
	/// its previous type.
	/// </summary>
	protected override void UpdateImage() {
		base.UpdateImage();
		m_AuraItem.localPosition = new Vector3(0f, 0f, 0f);
		string spriteName = string.Empty;
		m_BorderShipItem.gameObject.SetActive(false);
		m_BorderSubShip.gameObject.SetActive(false);
		m_BorderPowerCore.gameObject.SetActive(false);
		Color auraColor = GameManager.Instance.GetGameData().GetAuraItemColor(1);
		if (m_PartType == PartType.SHIP) {
			spriteName = "M" + m_MachineID;
			auraColor = GameManager.Instance.GetGameData().GetAuraItemColor(1);
			m_BorderShipItem.gameObject.SetActive(true);
			m_SpriteRenderer.sortingOrder = 11;
			m_GlowParticle.gameObject.SetActive(false);
			m_SparkParticle.gameObject.SetActive(true);
		} 
		else if (m_PartType == PartType.COREPOWER) {
			spriteName = "S" + m_MachineID;
			auraColor = GameManager.Instance.GetGameData().GetAuraItemColor(m_MachineID);
			var countCircles = m_PowerCoreCircles.Count;
			for (int i = 0; i < countCircles; i++) {
				// Machine IDs start at 1 here: ID 3 uses m_PowerCoreCircleSprites[2] for every
				// circle.
				m_PowerCoreCircles[i].sprite = m_PowerCoreCircleSprites[m_MachineID - 1];
			}
			m_GlowParticle.gameObject.SetActive(true);
			m_SparkParticle.gameObject.SetActive(false);
			m_BorderPowerCore.gameObject.SetActive(true);
			m_SpriteRenderer.sortingOrder = 8;
		} 
		else if (m_PartType == PartType.SUB) {
			spriteName = "F" + m_MachineID;
			m_AuraItem.localPosition = new Vector3(0, 0.13f, 0);
			auraColor = GameManager.Instance.GetGameData().GetAuraItemColor(1);
			m_BorderSubShip.gameObject.SetActive(true);
			m_SpriteRenderer.sortingOrder = 6;
			m_GlowParticle.gameObject.SetActive(false);
			m_SparkParticle.gameObject.SetActive(true);
		} 

		// The glow colour is set for all types, using colour 1 unless the part is COREPOWER.
		ParticleSystem.MainModule main = m_GlowParticle.main;
		main.startColor = new ParticleSystem.MinMaxGradient(auraColor);

		var sprite = SpriteManager.Instance.GetSpriteByName(spriteName);
		// When no sprite matches the name, the previous sprite stays.
		if (sprite != null) {
			m_SpriteRenderer.sprite = sprite;
		}
	}

	public void SetPartID(int id) {
		m_MachineID = id;
	}

	public int GetMachineID() {
		return m_MachineID;
	}

	public void SetPartType(PartType pt) {
		m_PartType = pt;
	}

	public PartType GetPartType() {
		return m_PartType;
	}

	/// <summary>
	/// The part is taken out of the parts list before the base Destroy removes it from the active
	/// set and despawns it.
	/// </summary>
	public override void Destroy() {
		ItemManager.Instance.RemoveActivePartItem(this);
		base.Destroy();
	}

	void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.CompareTag("BorderWall")) {
			switch (m_PartType) {
			case PartType.SHIP:
				GameManager.Instance.SetDropMainWeaponCooldown(30);
				break;
			}
			Destroy();
		}
	} 
}
