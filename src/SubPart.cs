/*
 * A sub part that keeps a pair of escort Characters for its owner. Each init or ChangePart
 * destroys the current escorts and builds two new ones from the prefab named "SubFighter_" plus
 * the part id. Their setup comes from the linked sub-fighter data, the part's level and rank, and
 * the owner's sub-ship damage bonus. Both escorts then follow the player's fighter at fixed
 * offsets on either side, and only the first build also places them there at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubPart : CharacterPart
{
	/// <summary>
	/// True until the first build. That build snaps the escorts into their slots; later builds
	/// start them one unit below the owner and let them move to their slots.
	/// </summary>
	private bool IsStart = true;
	private List<Character> m_SubFighters = new List<Character>();

	public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = false)
	{
		// Set before base.init, because CharacterPart looks up PartInfo by this type.
		m_PartType = PartType.SUB;
		base.init(id, level, rank, value1, value2, owner, isFixedPosition);
		UpdateSubFighter();
	}

	public override void ChangePart(int id, int level, int rank, float value1, float value2)
	{
		base.ChangePart(id, level, rank, value1, value2);
		UpdateSubFighter();
	}

	private void UpdateSubFighter()
	{
		int count = m_SubFighters.Count;
		for (int i = 0; i < count; i++)
		{
			Character character = m_SubFighters[i];
			character.Reset();
			Object.Destroy(character.gameObject);
		}
		// Unity destroys the old objects at the end of the frame, after this list has already been
		// cleared.
		m_SubFighters.Clear();
		string name = "SubFighter_" + m_ID;
		PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(m_ID, PartType.SUB);
		GameObject prefabByName = SpriteManager.Instance.GetPrefabByName(name);
		float halfGap = 1.5f;
		Vector3 leftOffset = new Vector3(0f - halfGap, 0f, 0f);
		int side = -1;
		bool snapIntoPlace = false;
		if (IsStart)
		{
			IsStart = false;
			snapIntoPlace = true;
		}
		MachineRankConfig machineRankConfig = GameManager.Instance.GetGameData().GetMachineRankConfig(m_Rank);
		int rankChangedValue = GameManager.Instance.GetGameData().GetRankChangedValue(m_Rank);
		CharacterInfo subFighter = GameManager.Instance.GetGameData().GetSubFighter(m_PartInfo.subFighterID);
		string spineNameByRank = GameManager.Instance.GetGameData().GetSpineNameByRank(m_Rank);
		// Builds two escorts. i = 0 uses side -1 and offset (-1.5, -0.5), and i = 1 uses side 1
		// and offset (1.5, -0.5), because leftOffset is shifted by 3 × i across the gap.
		for (int i = 0; i < 2; i++)
		{
			GameObject escortObject = Object.Instantiate(prefabByName, Vector3.zero, Quaternion.identity);
			escortObject.name = "Sub " + i;
			escortObject.transform.localScale = new Vector3(1f, 1f, 1f);
			escortObject.transform.position = base.m_Owner.transform.position - new Vector3(0f, 1f, 0f);
			Character escort = escortObject.GetComponent<Character>();
			escort.RegisterInScene();
			escort.InitCharacterInfo(subFighter);
			PartInfo[] weaponInfos = new PartInfo[subFighter.weapons.Count];
			int weaponCount = subFighter.weapons.Count;
			for (int j = 0; j < weaponCount; j++)
			{
				// Each weapon id of the sub-fighter is looked up as a MAIN part.
				PartInfo weaponInfo = GameManager.Instance.GetGameData().GetPartInfo(subFighter.weapons[j], PartType.MAIN);
				weaponInfos[j] = weaponInfo;
			}
			escort.IsSub = true;
			escort.m_Owner = base.m_Owner;
			escort.SetEnemyType(m_Owner.GetEnemyType());
			escort.Side = side;
			escort.InitWeaponPart(weaponInfos, m_Level);
			escort.m_Image.SetSpineSkin(spineNameByRank);
			int specialGauge = 100;
			int damage = GameManager.Instance.GetGameData().GetPowerInfo(m_Level).SubDamage;
			float speed = subFighter.speed;
			float speedMax = subFighter.maxSpeed;
			float moveAcceleration = subFighter.acceleration;
			escort.InitSpecification(specialGauge, damage, speed, speedMax, moveAcceleration, m_Level);
			// The bonus damage adds both the owner's sub-ship increase, truncated to int, and the
			// rank's change value.
			escort.AddIncreaseDamage((int)m_Owner.GetIncreaseSubShipDamage());
			escort.AddIncreaseDamage(rankChangedValue);
			if (snapIntoPlace)
			{
				Vector3 position = GameManager.Instance.GetPlayer().m_Fighter.transform.position + leftOffset + new Vector3(halfGap * 2f * i, -0.5f);
				escort.transform.position = position;
			}
			escort.FollowTarget(GameManager.Instance.GetPlayer().m_Fighter.transform, leftOffset + new Vector3(halfGap * 2f * i, -0.5f));
			// A negative x scale mirrors the left escort's image; both escorts are drawn at 80%
			// size.
			escort.SetImageLocalScale(new Vector3(side * 0.8f, 0.8f, 0.8f));
			escort.InitWeaponBulletInfo();
			m_SubFighters.Add(escort);
			side = 1;
		}
	}

	/// <summary>
	/// Returns the same list object that every rebuild clears and refills, so callers see later
	/// changes.
	/// </summary>
	public List<Character> GetSubFighter()
	{
		return m_SubFighters;
	}
}
