/*
 * Shows a boss ranking of the players in the current room. Each time the popup is enabled, it
 * copies the room's player list, drops players with no country, orders the rest by score from
 * highest to lowest, keeps the top ten and spawns one row for each under the parent object. A
 * separate row shows the local player. The spawned rows are destroyed when the popup is disabled.
 * Closing scales the content down, then clears the shared rank list and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PopupBossRank : UICanvas
{
	public bool isTop = false;
	public GameObject BossRankItem;
	public GameObject parent;
	public BossRankingPlayerItem m_BossRank;
	public List<PhotonPlayer> customList;

	[SerializeField]
	Text SelfNameText, SelfDamageDealed, SelfTopRankText;
	void Awake()
	{

		Init(false); // Mandatory
	}

	private void OnDisable()
	{

		foreach (Transform child in parent.GetComponentsInChildren<Transform>())
		{
			// GetComponentsInChildren includes the parent's own transform, so it is skipped to
			// keep the container.
			if (child.gameObject == parent)
			{
				continue;
			}
			Destroy(child.gameObject);
		}
	}

	private void OnEnable()
	{
		isTop = false;

		LoadData();
	}

	// Use this for initialization
	void Start()
	{
	}
	public void LoadData()
	{

		customList = new List<PhotonPlayer>(PhotonNetwork.playerList);
		for (int i = 0; i < customList.Count; i++)
		{
			if (string.IsNullOrEmpty(customList[i].GetPlayerCountry()))
			{
				customList.RemoveAt(i);
				// Stepping back after a removal rechecks the item that moved into this index.
				i--;
			}
		}
		Sort(customList);
		if (customList.Count > 10)
		{
			customList = customList.GetRange(0, 10);
		}
		for (int i = 0; i < customList.Count; i++)
		{
			if (customList[i].UserId == PhotonNetwork.player.UserId)
			{
				// Marks the local player as shown in the top ten; if not, the fallback below shows
				// them with "..." as their rank.
				isTop = true;
				m_BossRank.Setup((i + 1).ToString(), customList[i].GetPvp_name(), customList[i].GetScore().ToString(), FlagManager.Instance.GetCountryFlag(customList[i].GetPlayerCountry()));
			}

			GameObject child = Instantiate(BossRankItem, new Vector3(1, 1, 1), Quaternion.identity);
			child.transform.SetParent(parent.transform);
			child.transform.localScale = new Vector3(1, 1, 1);
			BossRankingPlayerItem item = child.GetComponent<BossRankingPlayerItem>();
			item.Setup((i + 1).ToString(), customList[i].GetPvp_name(), customList[i].GetScore().ToString(), FlagManager.Instance.GetCountryFlag(customList[i].GetPlayerCountry()));
		}
		if (!isTop)
		{
			m_BossRank.Setup("...", PhotonNetwork.player.GetPvp_name(), PhotonNetwork.player.GetScore().ToString(), FlagManager.Instance.GetMyContryFlag());
		}
	}

	public override void OnClose()
	{
		m_Content.DOScale(new Vector3(0, 0, 1), 0.25f).OnComplete(() =>
		{
			FirebaseDB.Instance.rankList.Clear();
			base.OnClose();

		});
	}

	/// <summary>
	/// Sorts in place by swapping, highest score first. For example, scores 3,5,4 become 5,3,4 when
	/// i is 0, then 5,4,3 when i is 1.
	/// </summary>
	void Sort(List<PhotonPlayer> data)
	{
		for (int i = 0; i < data.Count; i++)
		{
			for (int j = i; j < data.Count; j++)
			{
				if (data[j].GetScore() > data[i].GetScore())
				{
					PhotonPlayer t = data[i];
					data[i] = data[j];
					data[j] = t;
				}
			}
		}
	}

	int CompareCondition(GameRankUserJson itemA, GameRankUserJson itemB)
	{
		if (itemA.StarCollected > itemB.StarCollected)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
}
