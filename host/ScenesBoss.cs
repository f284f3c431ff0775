// The boss event: the main menu's boss panel, the event screen that joins the boss room; the
// BossEventMode scene, a play scene with the event's boss map; the boss prefab with its weapon parts;
// and BossConsole, the operator's console that opens the room, run as another device.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    // One spawner: enemy 309 is Boss9, the boss whose parts report their damage to the room.
    static readonly object[][] BossMap =
    {
        new object[] { 309, "Enemy309", 1, 3f, new[] { new Vector3(0f, 0f, 0f) } },
    };

    static void BossTable()
    {
        Prefabs["Enemy309"] = new[] { typeof(Boss9) };
        // Boss9's weapon parts and their shot patterns: eleven parts, as many as it counts down.
        Guns["Boss9._Boss9Weapon1"] = new[] { typeof(Boss9Weapon1), typeof(Boss9ShotPattern1) };
        Guns["Boss9._Boss9Weapons2"] = new[] { typeof(Boss9Weapon2), typeof(JetFightSpace.Boss9ShotPattern2) };
        Guns["Boss9._Boss9Weapon3_1"] = new[] { typeof(Boss9Weapon3), typeof(Boss9ShotPattern3) };
        Guns["Boss9._Boss9Weapon3_2"] = new[] { typeof(Boss9Weapon3_2), typeof(JetFightSpace.Boss9ShotPattern3_2) };
        Guns["Boss9._Boss9Weapons4"] = new[] { typeof(Boss9Weapon4), typeof(JetFightSpace.Boss9ShotPattern4) };
        Sizes["Boss9._Boss9Weapons2"] = 2;
        Sizes["Boss9._Boss9Weapons4"] = 6;
        Sizes["Boss9.paths"] = 1;
        Sizes["DOTweenPath.wps"] = 2;
        Sizes["Boss9ShotPattern3._GunPos"] = 1;
        Sizes["Boss9ShotPattern3._GunDir"] = 1;
        Sizes["Boss9ShotPattern3._PrefireEffect"] = 1;
        ChildComponents["Boss9ShotPattern1._Laser"] = typeof(Boss9LaserTakeDamage);
        Sizes["PhotonGUIBossEventManager.Rewards"] = 3;
        Sizes["PhotonGUIBossEventManager.RewardsLight"] = 3;
        Sizes["PhotonGUIBossEventManager.ClaimAlert"] = 3;
        Sizes["BossRankingPlayerItem.backgrounds"] = 4;
        Sizes["BossRankingPlayerItem.iconRankBackgrounds"] = 3;
        ChildComponents["PhotonGUIBossEventManager.Indicator"] = typeof(UnityEngine.UI.Text);
        FieldPrefabs["PopupBossRank.BossRankItem"] = typeof(BossRankingPlayerItem);
        ChildComponents["PopupBossRank.m_BossRank"] = typeof(BossRankingPlayerItem);
        ModePanels["_PanelBossEvent"] = typeof(PhotonGUIBossEventManager);
        SceneManager.SceneTable["BossEventMode"] = () =>
        {
            PlayScene();
            UnityEngine.Object.Instantiate(Map(BossMap));
        };
        SceneManager.SceneTable["BossConsole"] = () =>
        {
            Root(typeof(FirebaseServerManager));
            // The console hands out a gift every 30 seconds and lists its room in the lobby under
            // the keys the event screen matches on.
            PhotonBossServerManager console = Root(typeof(PhotonBossServerManager)).GetComponent<PhotonBossServerManager>();
            console.giftTimeRate = 30;
            console.customPropertyRoom = new[] { PhotonBossServerManager.EventName, PhotonBossServerManager.EventBossName, PhotonBossServerManager.EventBossType };
        };
    }
}
