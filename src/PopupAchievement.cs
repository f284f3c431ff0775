/*
 * Builds a list of achievement rows under a group transform and animates them in whenever the
 * popup is enabled. Setup reads the achievements, creates the rows on its first call only, hides
 * every row at zero scale and fills each row; OnEnable then grows the rows back one after another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using DG.Tweening;
using UnityEngine.UI;

public class PopupAchievement : MonoBehaviour
{
	public Transform _AchievementGroup;
	public Transform _AchievementChil;
	private List<Achievement> achs;

	bool _IsInstance = false;
	public void Setup()
	{
		achs = ProfileManager.Instance.AchievementManager.GetAchievements();
		// Rows are created once and reused on later calls, so the row count stays at the
		// achievement count seen on the first call.
		if (!_IsInstance)
		{
			_IsInstance = true;
			for (int x = 0; x < achs.Count; x++)
			{
				Transform child = Instantiate(_AchievementChil) as Transform;
				child.SetParent(_AchievementGroup);
				child.transform.localScale = new Vector3(1, 1, 1);
				RectTransform _reChild = child.GetComponent<RectTransform>();
				_reChild.anchoredPosition3D = new Vector3(0, 0, 0);

			}

		}
		for (int x = 0; x < _AchievementGroup.childCount; x++)
		{
			_AchievementGroup.GetChild(x).transform.localScale = Vector3.zero;
		}
		LoadAchievement();
	}

	void OnEnable()
	{
		Setup();
		for (int x = 0; x < _AchievementGroup.childCount; x++)
		{
			Transform child = _AchievementGroup.GetChild(x).transform;
			// Each row starts 0.05 s after the one before it, so the row at x=3 begins growing at
			// 0.15 s.
			child.DOScale(1f, 0.3f).SetDelay(0.05f * x);


		}
	}

	void LoadAchievement()
	{
		for (int x = 0; x < achs.Count; x++)
		{
			AchievementItem item = _AchievementGroup.GetChild(x).GetComponent<AchievementItem>();

			item.SetAchievement(x + 1);
		}
		for (int x = 0; x < achs.Count; x++)
		{
			AchievementItem item = _AchievementGroup.GetChild(x).GetComponent<AchievementItem>();
			item.CheckAchievement();
		}
	}
}
