// The scene table's part for PvP: the lobby panel of the main menu, the EndlessPvPMode scene and
// the waves its spawner draws from.
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    // The PvP waves: one a world (the world is read from the name), each an enemy in the fighter's
    // line of fire.
    static readonly object[][] PvPWave =
    {
        new object[] { 101, "Enemy101", 1, 0f, new[] { new Vector3(0f, 0f, 0f) } },
    };

    static void PvPTable()
    {
        Sizes["PhotonGUIManager.m_UIPvPSelectButtons"] = 4;
        Sizes["PhotonGUIManager.m_UIPvPSelectCreateRoomButtons"] = 4;
        Sizes["PhotonGUIManager.ListPlayerUI_1v1_Random"] = 2;
        Sizes["PhotonGUIManager.ListPlayerUI_1v3_Random"] = 4;
        Sizes["PhotonGUIManager.ListPlayerUI_Manual_Create"] = 2;
        Sizes["PhotonGUIManager.ListPlayerUI_Manual_Join"] = 2;
        Sizes["PhotonGUIManager.RankIconSprite"] = 15;
        Sizes["PhotonGUIManager.IconProfitBetPriceSprite"] = 2;
        Sizes["PopupRankingBoard.RankIconList"] = 15;
        Sizes["PopupRankingBoard._SpriteStateCurrentRankingTab"] = 2;
        Sizes["PopupRankingBoard._SpriteStateGlobalRankingTab"] = 2;
        Sizes["PvPScoreBoard.listPlayerScore"] = 2;
        Sizes["PvPScoreBoard.listPvP1V1"] = 2;
        Sizes["PvPScoreBoard.listPvP1V3"] = 4;
        foreach (string icons in new[] { "ship1Icons", "ship2Icons", "ship3Icons", "ship4Icons", "ship5Icons", "tinyShipIcons" })
        {
            Sizes["PvPScoreBoard." + icons] = 10;
        }
        FieldComponents["PopupRankingBoard._btOpenCurrentRankingTab"] = TabButton;
        FieldComponents["PopupRankingBoard._btOpenGlobalRankingTab"] = TabButton;
        ChildComponents["PhotonGUIManager.ConnectingObject"] = typeof(UnityEngine.UI.Text);
        FieldPrefabs["PopupRankingBoard.PlayerInfoPrefab"] = typeof(RankingPlayerItem);
        SceneManager.SceneTable["EndlessPvPMode"] = () =>
        {
            // A campaign level's scene without its map: the waves come from the PvP spawner.
            PlayScene();
            Root(typeof(MapGroup));
            Root(typeof(PhotonEndlessPvPManager));
            Root(typeof(PvPScoreBoard));
            EndlessPvPSpawner spawner = Root(typeof(EndlessPvPSpawner)).GetComponent<EndlessPvPSpawner>();
            spawner.m_NormalGroup = new GameObject[8];
            for (int i = 0; i < spawner.m_NormalGroup.Length; i++)
            {
                GameObject wave = SceneBuilder.CreatePrefab("Wave_W" + (i + 1), typeof(EndlessWave));
                Spawners(wave, PvPWave);
                spawner.m_NormalGroup[i] = wave;
            }
        };
    }
}
