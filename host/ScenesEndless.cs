// The endless modes' scenes: Level_Scene's pieces, an empty map group that the waves go into, and
// the spawner with its wave prefabs. Data only, as in Scenes.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    // An endless wave: one row a spawner, as in a map (the endless spawner sets the level, so it is
    // 0 here). A wave's name carries its world (W1 to W8). The normal wave
    // comes down the ship's line of fire, the hard wave's pair passes by on either side.
    static readonly object[][] EndlessNormalWave =
    {
        new object[] { 101, "Enemy101", 0, 4f, new[] { new Vector3(0f, 0f, 0f) } },
    };

    static readonly object[][] EndlessHardWave =
    {
        new object[] { 101, "Enemy101", 0, 4f, new[] { new Vector3(-2.5f, 0f, 0f), new Vector3(2.5f, 0f, 0f) } },
    };

    // The boss wave: the game's plain Boss class, where the camera's top meets it.
    static readonly object[][] EndlessBossWave =
    {
        new object[] { 301, "Boss", 0, 0f, new[] { new Vector3(0f, 0f, 0f) } },
    };

    static void EndlessTable()
    {
        Popups["m_PopupEndResult"] = Pop(typeof(PopupResult), UIID.RESULT_ENDLESS);
        Sizes["PopupPauseEndless.m_ButtonSoundSprites"] = 2;
        Sizes["PopupPauseEndless.m_ButtonTouchModeSprites"] = 2;
        Sizes["PopupPauseEndless.m_ButtonDragModeSprites"] = 2;
        SceneManager.SceneTable["EndlessMode"] = () =>
        {
            PlayScene();
            Root(typeof(MapGroup));
            EndlessSpawner spawner = Root(typeof(EndlessSpawner)).GetComponent<EndlessSpawner>();
            List<GameObject> normal = new List<GameObject>();
            List<GameObject> hard = new List<GameObject>();
            List<GameObject> bosses = new List<GameObject>();
            for (int world = 1; world <= 8; world++)
            {
                normal.Add(Wave("Normal_W" + world, DifficultMode.NORMAL, EndlessNormalWave));
                hard.Add(Wave("Hard_W" + world, DifficultMode.HARD, EndlessHardWave));
                bosses.Add(Wave("Boss_W" + world, DifficultMode.NORMAL, EndlessBossWave));
            }
            spawner.m_NormalGroup = normal.ToArray();
            spawner.m_HardGroup = hard.ToArray();
            spawner.m_BossWavePrefab = bosses.ToArray();
        };
        SceneManager.SceneTable["EndlessModeEditor"] = () =>
        {
            PlayScene();
            Root(typeof(MapGroup));
            EndlessSpawnerEditor editor = Root(typeof(EndlessSpawnerEditor)).GetComponent<EndlessSpawnerEditor>();
            // The editor's list: three waves, the boss, then waves until the ship falls.
            for (int i = 0; i < 12; i++)
            {
                editor.m_SpawnerGroup.Add(i == 3 ? Wave("Boss_W1", DifficultMode.NORMAL, EndlessBossWave) : Wave("Normal_W1", DifficultMode.NORMAL, EndlessNormalWave));
            }
        };
    }

    // The worlds' backgrounds "BG1" to "BG8", each loaded from the blank file Resources/Mine/Background.
    static object Backgrounds(string field)
    {
        if (field == "m_BackgroundMaterials")
        {
            Material[] materials = new Material[8];
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = new Material("BG" + (i + 1));
            }
            return materials;
        }
        return field == "m_BackgroundTexturePath" ? new[] { "Background", "Background", "Background", "Background", "Background", "Background", "Background", "Background" } : null;
    }

    static GameObject Wave(string name, DifficultMode mode, object[][] rows)
    {
        GameObject wave = SceneBuilder.CreatePrefab(name, typeof(EndlessWave), typeof(EndlessConfig));
        wave.GetComponent<EndlessWave>().m_EndlessWaveType = (EndlessWaveType)mode;
        wave.GetComponent<EndlessConfig>().m_DificultMode = mode;
        Spawners(wave, rows);
        return wave;
    }
}
