using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds two escort fighters to the owner, one on each side, rebuilt from scratch whenever the part
/// is set up or changed.
/// </summary>
public class SubPart : CharacterPart
{
	private bool IsStart = true;
	private List<Character> m_SubFighters = new List<Character>();

	public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = false)
	{
		// The part type must be set before base.init, because base.init looks up m_PartInfo by
		// m_PartType.
		m_PartType = PartType.SUB;
		base.init(id, level, rank, value1, value2, owner, isFixedPosition);
		UpdateSubFighter();
	}

	public override void ChangePart(int id, int level, int rank, float value1, float value2)
	{
		base.ChangePart(id, level, rank, value1, value2);
		UpdateSubFighter();
	}

	/// <summary>
	/// Destroys any existing escorts and spawns two new ones, so calling it repeatedly never stacks
	/// extra fighters.
	/// </summary>
	private void UpdateSubFighter()
	{
		int count = m_SubFighters.Count;
		for (int i = 0; i < count; i++)
		{
			Character character = m_SubFighters[i];
			// Reset runs before Destroy so the character can release its own state while its
			// object still exists.
			character.Reset();
			Object.Destroy(character.gameObject);
		}
		m_SubFighters.Clear();
		string name = "SubFighter_" + m_ID;
		PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(m_ID, PartType.SUB);
		GameObject prefabByName = SpriteManager.Instance.GetPrefabByName(name);
		// Half the gap between the escorts: they sit at x offsets -1.5 and +1.5 from the player.
		float num = 1.5f;
		Vector3 b = new Vector3(0f - num, 0f, 0f);
		int side = -1;
		bool flag = false;
		// Only the first build snaps the escorts into formation; later rebuilds spawn below the
		// owner and then fly into place.
		if (IsStart)
		{
			IsStart = false;
			flag = true;
		}
		MachineRankConfig machineRankConfig = GameManager.Instance.GetGameData().GetMachineRankConfig(m_Rank);
		int rankChangedValue = GameManager.Instance.GetGameData().GetRankChangedValue(m_Rank);
		CharacterInfo subFighter = GameManager.Instance.GetGameData().GetSubFighter(m_PartInfo.subFighterID);
		string spineNameByRank = GameManager.Instance.GetGameData().GetSpineNameByRank(m_Rank);
		// Index 0 is the left escort (side -1) and index 1 is the right one (side 1, set at the
		// end of each pass).
		for (int i = 0; i < 2; i++)
		{
			GameObject gameObject = Object.Instantiate(prefabByName, Vector3.zero, Quaternion.identity);
			gameObject.name = "Sub " + i;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.position = base.m_Owner.transform.position - new Vector3(0f, 1f, 0f);
			Character component = gameObject.GetComponent<Character>();
			component.RegisterInScene();
			component.InitCharacterInfo(subFighter);
			PartInfo[] array = new PartInfo[subFighter.weapons.Count];
			int count2 = subFighter.weapons.Count;
			for (int j = 0; j < count2; j++)
			{
				PartInfo partInfo2 = GameManager.Instance.GetGameData().GetPartInfo(subFighter.weapons[j], PartType.MAIN);
				array[j] = partInfo2;
			}
			component.IsSub = true;
			component.m_Owner = base.m_Owner;
			component.SetEnemyType(m_Owner.GetEnemyType());
			component.Side = side;
			component.InitWeaponPart(array, m_Level);
			component.m_Image.SetSpineSkin(spineNameByRank);
			int specialGauge = 100;
			int damage = GameManager.Instance.GetGameData().GetPowerInfo(m_Level).SubDamage;
			float speed = subFighter.speed;
			float speedMax = subFighter.maxSpeed;
			float moveAcceleration = subFighter.acceleration;
			component.InitSpecification(specialGauge, damage, speed, speedMax, moveAcceleration, m_Level);
			// Two separate bonuses are stacked: the owner's escort-damage bonus and the bonus for
			// the part's rank.
			component.AddIncreaseDamage((int)m_Owner.GetIncreaseSubShipDamage());
			component.AddIncreaseDamage(rankChangedValue);
			if (flag)
			{
				// For i=0 the offset is (-1.5, -0.5) and for i=1 it is (-1.5+3, -0.5) = (1.5,
				// -0.5).
				Vector3 position = GameManager.Instance.GetPlayer().m_Fighter.transform.position + b + new Vector3(num * 2f * (float)i, -0.5f);
				component.transform.position = position;
			}
			component.FollowTarget(GameManager.Instance.GetPlayer().m_Fighter.transform, b + new Vector3(num * 2f * (float)i, -0.5f));
			// A negative x scale mirrors the left escort's image, and the whole image is drawn at
			// 80% size.
			component.SetImageLocalScale(new Vector3((float)side * 0.8f, 0.8f, 0.8f));
			component.InitWeaponBulletInfo();
			m_SubFighters.Add(component);
			side = 1;
		}
	}

	/// <summary>
	/// Returns the live list, so callers see each rebuild as it happens.
	/// </summary>
	public List<Character> GetSubFighter()
	{
		return m_SubFighters;
	}
}
