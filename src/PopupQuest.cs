/*
 * Shows a popup with a daily-quest tab and an achievement tab. The daily tab keeps a pool of five
 * quest rows and a progress bar whose x-scale follows the number of completed quests.
 * OnCheckProgressStep, run by an event, moves the bar forward one quest at a time and grants box
 * rewards when it crosses a milestone. Update shows the achievement badge every frame and
 * refreshes the daily tab when the profile reports that a daily reset is due.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupQuest : UICanvas {

	#region IMPLEMENT UICANVAS
	public event CloseEvent _CloseCallback;

	public GameObject m_UIDailyQuestPrefab;
	public RectTransform m_PanelContent;

	public GameObject m_PanelAchievement;
	public GameObject m_PanelDailyQuest;

	public GameObject m_NotifyAchievement;
	public GameObject[] m_CompletedMarks;
	public GameObject[] m_Milestones;

	public Button m_ButtonAchievement;
	public Button m_ButtonDailyQuest;
	public Button m_ButtonBack;

	public Sprite[] m_ButtonSprites;


	List<UIDailyQuest> m_UIDailyQuests = new List<UIDailyQuest>();

	public Transform m_QuestProgress;
	/// <summary>
	/// Bar x-scale for 0 to 5 completed quests; the index is the completed-quest count.
	/// </summary>
	float[] m_ProgressSteps = new float[]
	{
		0,
		0.125f,
		0.25f,
		0.4f,
		0.575f,
		1
	};

	/// <summary>
	/// 1 means the daily quest tab and 2 the achievement tab; UpdateButtonState reads it.
	/// </summary>
	int m_CurrentState = 1;
	int m_CurrentProgressStep = 0;

	void Awake ()
	{
		Init ();
		m_ButtonAchievement.onClick.AddListener (OnOpenAchievement);
		m_ButtonDailyQuest.onClick.AddListener (OnOpenDailyQuest);

		EventManager.StartListening ("OnCheckDailyQuestProgress", OnCheckProgressStep);
		// A daily quest update rebuilds the daily tab and switches to it, even if the achievement
		// tab was open.
		EventManager.StartListening ("UpdateDailyQuest", OnOpenDailyQuest);
	}

	void Start()
	{
		if (GameManager.Instance.GetScenename ().Contains ("MainMenu")) {
			GUIManager.Instance.AddClickEvent (m_ButtonBack, OnBack);
		} else {
			GUIManager.Instance.AddClickEvent (m_ButtonBack, delegate {
				OnBack();
				GUIManager.Instance.UpdateUIMainFunctionIngame();
			});
		}
	}

	public override void OnBack()
	{
		if (_CloseCallback != null) {
			_CloseCallback.Invoke ();
		}

		OnClose();
	}

	/// <summary>
	/// The achievement badge is checked every frame, and the daily tab is rebuilt whenever the
	/// profile says a daily reset is due.
	/// </summary>
	void Update ()
	{
		if (ProfileManager.Instance.AchievementManager.AnyToClaim ()) {
			ShowNotifyAchievement (true);
		} else {
			ShowNotifyAchievement (false);
		}

		if (ProfileManager.Instance.GetMyProfile ().IsGoodToResetDailyQuest ()) {
			ProfileManager.Instance.DailyQuestManager.JudgeDailyQuest ();
			OnOpenDailyQuest ();
		}
	}

	/// <summary>
	/// State 1 opens daily quests; any other value opens achievements.
	/// </summary>
	public void Setup(int state)
	{
		EventManager.TriggerEvent("HideCrossAds");

		m_CurrentState = state;
		if (state == 1) { 
			OnOpenDailyQuest ();
		} else {
			OnOpenAchievement ();
		}
	}

	public void ShowNotifyAchievement(bool isShow)
	{
		m_NotifyAchievement.gameObject.SetActive (isShow);
	}

	/// <summary>
	/// Only rows already created by an earlier OnOpenDailyQuest pop in, each 0.05 s after the one
	/// before it.
	/// </summary>
	void OnEnable()
	{
		for (int i = 0; i < m_UIDailyQuests.Count; i++)
		{
			Transform t = m_UIDailyQuests [i].transform;
			t.localScale = new Vector3 (0, 0, 0);
			t.DOScale (1f, 0.3f).SetDelay (0.05f * i);
		}
	}

	public void OnOpenDailyQuest()
	{
		m_CurrentState = 1;
		m_PanelAchievement.SetActive (false);
		m_PanelDailyQuest.SetActive (true);

		List<BaseQuest> dailyQuests = ProfileManager.Instance.DailyQuestManager.GetDailyQuests();
		// Keeps the pool at five rows, creating them only on the first calls.
		while (m_UIDailyQuests.Count < 5) {
			GameObject UI = GameObject.Instantiate (m_UIDailyQuestPrefab, m_PanelContent);
			UI.transform.localScale = new Vector3 (1, 1, 1);
			UIDailyQuest dailyUI = UI.GetComponent<UIDailyQuest> ();
			m_UIDailyQuests.Add (dailyUI);
		}

		for (int i = 0; i < dailyQuests.Count; i++)
		{
			BaseQuest baseQuest = dailyQuests [i];
			UIDailyQuest dailyUI = m_UIDailyQuests [i];
			dailyUI.Setup (baseQuest);
		}

		// With fewer than five quests the last pooled row is locked; with four quests, rows 0 to 3
		// show quests and row 4 is locked.
		if (dailyQuests.Count < 5) {
			m_UIDailyQuests[m_UIDailyQuests.Count - 1].SetLock();
		}

		UpdateButtonState ();
		UpdateQuestProgress ();
	}

	/// <summary>
	/// Moves the bar and marks straight to the current count without animation and without rewards;
	/// only OnCheckProgressStep grants milestone rewards.
	/// </summary>
	void UpdateQuestProgress()
	{
		m_CurrentProgressStep = ProfileManager.Instance.DailyQuestManager.GetTotalCompletedQuest ();
		m_CurrentProgressStep = GetStepFromQuest (m_CurrentProgressStep);

		int completedStep = GetCompletedStep (m_CurrentProgressStep);
		for (int i = 0; i < m_CompletedMarks.Length; i++)
		{
			if (i < completedStep) {
				m_CompletedMarks [i].SetActive (true);
				m_Milestones [i].SetActive (true);
			} else {
				m_CompletedMarks [i].SetActive (false);
				m_Milestones [i].SetActive (false);
			}
		}

		m_QuestProgress.localScale = new Vector3 (m_ProgressSteps [m_CurrentProgressStep], 1f, 1f);
	}

	/// <summary>
	/// Moves forward one quest per call and calls itself again from the fill callback until the bar
	/// reaches the completed count. For example, going from 1 to 3 completed quests: step 2 crosses
	/// milestone 1 and grants one normal box, step 3 stays at milestone 1 and grants nothing, then
	/// the calls stop.
	/// </summary>
	void OnCheckProgressStep()
	{
		int completedQuest = ProfileManager.Instance.DailyQuestManager.GetTotalCompletedQuest ();
		int step = GetStepFromQuest (completedQuest);

		// Read before the increment, so a milestone counts as crossed only when this single step
		// passes it.
		int previousCompletedStep = GetCompletedStep (m_CurrentProgressStep);
		if (m_CurrentProgressStep < step) {
			m_CurrentProgressStep++;
			FillProgress (m_CurrentProgressStep, delegate {
				int currentCompletedStep = GetCompletedStep (m_CurrentProgressStep);
				if (previousCompletedStep < currentCompletedStep) {
					m_CompletedMarks [currentCompletedStep - 1].SetActive (true);
					m_CompletedMarks [currentCompletedStep - 1].GetComponent<Animator>().SetTrigger("Active");
					m_Milestones [currentCompletedStep - 1].SetActive (true);
					GetRewardFromStreak (currentCompletedStep);
				}
				OnCheckProgressStep ();
			});
		}
	}

	/// <summary>
	/// Milestone 1 gives one normal box, milestone 2 gives two normal boxes, and milestone 3 gives
	/// one epic box; other values give nothing.
	/// </summary>
	void GetRewardFromStreak (int streak)
	{
		switch (streak)
		{
		case 1:
			ProfileManager.Instance.GetMyProfile ().AddStorageNormalBox (1);
			break;
		case 2:
			ProfileManager.Instance.GetMyProfile ().AddStorageNormalBox (2);
			break;
		case 3:
			ProfileManager.Instance.GetMyProfile ().AddStorageEpicBox (1);
			break;
		}
	}

	/// <summary>
	/// Turns the completed-quest count into milestones reached: 2–3 gives 1, 4 gives 2, 5 gives 3,
	/// and any other value gives 0.
	/// </summary>
	int GetCompletedStep (int progress)
	{
		if (progress == 5) {
			return 3;
		}
		if (progress == 4) {
			return 2;
		}
		if (progress <= 3 && progress >= 2) {
			return 1;
		}

		return 0;
	}

	int GetStepFromQuest (int totalQuest)
	{
		return totalQuest;
	}

	/// <summary>
	/// Despite its name, from is the target width for step to. The bar tweens to it over 0.5 s, and
	/// the callback runs after the same delay, about when the tween ends.
	/// </summary>
	void FillProgress (int to, UnityEngine.Events.UnityAction callback)
	{
		float from = m_ProgressSteps[to];
		float t = 0.5f;
		m_QuestProgress.DOScaleX (from, t);
		StartCoroutine (OnFillingProgress (t, callback));
	}

	IEnumerator OnFillingProgress (float time, UnityEngine.Events.UnityAction callback)
	{
		yield return Yielders.Get (time);
		if (callback != null) {
			callback ();
		}
	}

	public void OnOpenAchievement()
	{
		m_CurrentState = 2;
		m_PanelAchievement.SetActive (true);
		m_PanelDailyQuest.SetActive (false);
		UpdateButtonState ();
	}

	void UpdateButtonState()
	{
		if (m_CurrentState == 1) {
			m_ButtonAchievement.interactable = true;
			m_ButtonDailyQuest.interactable = false;
		} else {
			m_ButtonAchievement.interactable = false;
			m_ButtonDailyQuest.interactable = true;
		}
	}

    public override void OnClose ()
    {
		EventManager.TriggerEvent ("OnUpdateAchievementHelper");
        base.OnClose ();
        GUIManager.Instance.RemoveMainPopups ();
    }
    #endregion
}
