// The boss event's scene: a play scene with the event's boss map, the event screen that joins the
// boss room and the operator's console that opens it; the boss prefab with its weapon parts.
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
        SceneManager.SceneTable["BossEventMode"] = () =>
        {
            Transform canvas = PlayScene();
            UnityEngine.Object.Instantiate(Map(BossMap));
            SceneBuilder.Create("PhotonGUIBossEventManager", canvas, typeof(RectTransform), typeof(PhotonGUIBossEventManager));
            Root(typeof(FirebaseServerManager));
            // The operator's console hands out a gift every 30 seconds.
            Root(typeof(PhotonBossServerManager)).GetComponent<PhotonBossServerManager>().giftTimeRate = 30;
        };
    }
}
