// The scene table's entries for the daily quests, achievements and main quests.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void QuestsTable()
    {
        // The quest popup's rows come from a row prefab; its achievement tab lists a copy of one
        // achievement row per achievement.
        FieldPrefabs["PopupQuest.m_UIDailyQuestPrefab"] = typeof(UIDailyQuest);
        ChildComponents["PopupQuest.m_PanelAchievement"] = typeof(PopupAchievement);
        FieldPrefabs["PopupAchievement._AchievementChil"] = typeof(AchievementItem);
        Sizes["PopupQuest.m_CompletedMarks"] = 3;
        Sizes["PopupQuest.m_Milestones"] = 3;
        // Each main quest row has a progress bar of its own.
        ChildComponents["UIMainQuest.m_UIProgressBar"] = typeof(UIProgressBar);
        // A claimed row's Reset clip ends by showing the next main quest.
        ClipEvents["UIMainQuest.Reset"] = "OnReset";
        // A claimed main quest's reward flies to its counter as pooled icons.
        Prefabs["Reward"] = new[] { typeof(SpriteRenderer), typeof(Flyer) };
        Prefabs["FxReward"] = new Type[0];
    }

    // The main menu holds the pools of the reward icons.
    static void RewardPools()
    {
        SimplePool.Preload(PrefabFor("Reward"), 15, "Reward");
        SimplePool.Preload(PrefabFor("FxReward"), 1, "FxReward");
    }
}
