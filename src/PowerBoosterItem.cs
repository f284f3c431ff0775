/*
 * Represents a booster pickup that drifts down at 3 units per second unless absorbed and shows a
 * sprite chosen by its power ID. Setup clears any absorb state left from a pooled use, and Destroy
 * removes the item from the booster list before the base cleanup.
 */
using UnityEngine;

public class PowerBoosterItem : IngameItem {
	public int m_PowerID = 1;

	private void Awake() {
		Init();
	}

	public override void Init() {
		base.Init();
		m_ItemType = ItemType.POWER_BOOSTER;
	}

	public override void OnRunning() {
		base.OnRunning();
		if (GameManager.Instance.IsPauseGame()) {
			return;
		}

		if (!IsAbsorbing) {
			transform.position += moveToTarget(transform.position + new Vector3(0, -1f), 3);
		}
	}

	public void Setup(int _powerID) {
		m_PowerID = _powerID;
		m_AbsorbTarget = null;
		IsAbsorbing = false;
		UpdateImage();	
	}

	protected override void UpdateImage() {
		base.UpdateImage();
		string spriteName = string.Empty;
		// Only power IDs 1 and 2 have a sprite name; any other ID keeps the current sprite.
		if (m_PowerID == 1) {
			spriteName = "B";
		} else if (m_PowerID == 2) {
			spriteName = "SS";
		}
		var sprite = SpriteManager.Instance.GetSpriteByName(spriteName);
		if (sprite != null) {
			m_SpriteRenderer.sprite = sprite;
		}
	}

	public override void Destroy() {
		ItemManager.Instance.RemoveActiveBooster(this);
		base.Destroy();
	}
}
