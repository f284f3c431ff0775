/*
 * Keeps a registry of the items now in play: a set of all active items and separate lists of
 * booster and part items, each kept up to date by the items' own add and remove calls. The set
 * ignores duplicate adds, while the lists keep duplicates and Remove deletes only the first match.
 * Awake points the static Instance at the scene object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour {
	#region PublicVars
	public HashSet<IngameItem> m_IngameActiveItems = new HashSet<IngameItem>();
	public List<IngameItem> m_ActiveBoosterItems = new List<IngameItem>();
	public List<PartItem> m_ActivePartItems = new List<PartItem>();

	public static ItemManager Instance {
		get {
			if (m_Instance == null) {
				m_Instance = new ItemManager();
			}
			return m_Instance;
		}
	}
	#endregion

	#region PrivateVars
	private static ItemManager m_Instance;
	#endregion

	#region InModuleFunctions
	private void Awake() {
		m_Instance = this;
	}

	/// <summary>
	/// Reports whether any active booster has power ID 2. It reads the PowerBoosterItem component
	/// of each listed item.
	/// </summary>
	public bool IsHasSuperBoosterItem() {
		var countActiveItems = m_ActiveBoosterItems.Count;
		for (int i = 0; i < countActiveItems; i++) {
			var powerItem = m_ActiveBoosterItems[i].gameObject.GetComponent<PowerBoosterItem>();
			if (powerItem.m_PowerID == 2) {
				return true;
			}
		}
		return false;
	}

	public void AddActiveBooster(IngameItem ii) {
		m_ActiveBoosterItems.Add(ii);
	}

	public void RemoveActiveBooster(IngameItem ii) {
		m_ActiveBoosterItems.Remove(ii);
	}

	public void AddActiveItem(IngameItem ii) {
		m_IngameActiveItems.Add(ii);
	}

	public void RemoveActiveItem(IngameItem ii) {
		m_IngameActiveItems.Remove(ii);
	}

	public void AddActivePartItem(PartItem ii) {
		m_ActivePartItems.Add(ii);
	}

	public void RemoveActivePartItem(PartItem ii) {
		m_ActivePartItems.Remove(ii);
	}

	public List<PartItem> GetActivePartItems() {
		return m_ActivePartItems;
	}
	#endregion
}
