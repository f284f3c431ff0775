/*
 * Fills one row of a boss damage ranking with a name, damage text, flag and rank label, plus an
 * ordinal suffix and rank-specific sprites. Ranks arrive as strings, so only exactly "1", "2" and
 * "3" get the podium styling.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRankingPlayerItem : MonoBehaviour {

	public Image Flag;

	public Image IconRankBackground;

	public Sprite[] backgrounds;

	public Sprite[] iconRankBackgrounds;

	public Text RankNo;

	public Text PlayerName;

	public Text DamageDealed;

	public Image Background;

	void OnEnable()
	{
		// Forces unit scale each time the row becomes active.
		this.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void Setup(string rankNo, string playerName, string DamageDealedStr, Sprite flag) 
	{
		PlayerName.text = playerName;
		DamageDealed.text = DamageDealedStr;
		Flag.sprite = flag;


		// top 3, rd, nd, th
		if (rankNo == "1")
		{
			RankNo.text = rankNo + "ST";
			Background.sprite = backgrounds[0];
			IconRankBackground.sprite = iconRankBackgrounds[0];
		}
		else if (rankNo == "2") {
			RankNo.text = rankNo + "ND";
			Background.sprite = backgrounds[1];
			IconRankBackground.sprite = iconRankBackgrounds[1];
		}
		else if (rankNo == "3") {
			RankNo.text = rankNo + "RD";
			Background.sprite = backgrounds[2];
			IconRankBackground.sprite = iconRankBackgrounds[2];
		}
		else {
			RankNo.text = rankNo + "TH";
			Background.sprite = backgrounds[3];
			IconRankBackground.sprite = iconRankBackgrounds[2];
			IconRankBackground.color = Color.grey;
		}

		
	}
}
