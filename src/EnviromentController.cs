/*
 * Owns the scrolling level background and the cloud particles. Awake registers it with
 * GameManager. Start builds a world background in campaign and trial modes, or the map-1
 * background in endless, PvP and boss-event modes. Update scrolls it each frame unless the game is
 * paused or m_IsActiveEnviroment is off. The endless PvP spawner also calls SetupWorldMap to
 * change worlds mid-match.
 */
using System;
using DG.Tweening;
using UnityEngine;
using MirzaBeig.VFX;

public class EnviromentController : MonoBehaviour 
{
	public ParticleSystem m_CloudParticleSystem;

	public BackgroundController m_BackgroundController;

    /// <summary>
    /// Passed to the background every frame from Update.
    /// </summary>
    private float m_BackgroundSpeed = -0.1f;


    public ParticleSystems m_ChangingCloud;
   public bool m_IsActiveEnviroment = true;

    

    void Awake()
    {
        // Registered in Awake, which Unity runs before any Start in the loaded scene, so other
        // components can fetch this instance from their Start.
        GameManager.Instance.SetEnviromentController(this);
    }

    // Use this for initialization
    void Start()
    {
        if (UnityEngine.Random.Range(0, 2) == 1)
        {

        }

        int level = GameManager.Instance.GetCurrentLevel();

        // Five levels per world: levels 1-5 give world 1, 6-10 world 2, 11 world 3.
        int world = (level - 1) / 5 + 1;
               PlayMode mode = ProfileManager.Instance.GetCurrentPlayMode();
        switch (mode)
        {
            case PlayMode.PM_CAMPAIGN:
            case PlayMode.PM_TRIAL:
                SetupWorldMap(world);
                break;
            case PlayMode.PM_ENDLESS:
                SetupEndlessMap();
                break;
            case PlayMode.PM_PVP:
                SetupEndlessMap();
                break;
            case PlayMode.PM_BOSS_EVENT:
                SetupEndlessMap();
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.IsPauseGame()) return;
        if (!m_IsActiveEnviroment) return;
        m_BackgroundController.OnBackgroundMoving(m_BackgroundSpeed);
    }




    /// <summary>
    /// Replaces the current background with the given world's prefab and puts that world's cloud
    /// texture on the particle renderer; only worlds 1 to 10 build a new prefab.
    /// </summary>
    public void SetupWorldMap(int _world)
    {
        if (m_BackgroundController != null)
            Destroy(m_BackgroundController.gameObject);

        m_IsActiveEnviroment = true;

        switch (_world)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                {
                    GameObject mapPrefab = SpriteManager.Instance.GetMapPrefab(_world);
                    GameObject newSate = (GameObject)Instantiate(mapPrefab, Vector3.zero, Quaternion.identity, transform);
                    newSate.transform.localScale = new Vector3(1f, 1f, 1f);
                    // Shifted 100 in local X, then its world Z is set to 100 while world X and Y
                    // are kept.
                    newSate.transform.localPosition = new Vector3(100, 0, 0f);
                    Vector3 p = newSate.transform.position;
                    p.z = 100;
                    newSate.transform.position = p;
                    m_BackgroundController = newSate.GetComponent<BackgroundController>();
                    Texture2D cloud = SpriteManager.Instance.GetCloudTexture(_world);

                    m_CloudParticleSystem.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", cloud);

                }
                break;
        }


        {
            // The colour scheme is keyed on the current level, not on _world: levels 1-6 use
            // scheme 0, 7 uses 1, 8 and 9 use 2, 10 uses 3, any other level 0.
            int bgID = GameManager.Instance.GetCurrentLevel();
            int bgId2 = 0;
            Color cloudColor = Color.white;
            m_CloudParticleSystem.gameObject.SetActive(true);
            switch (bgID)
            {
                case 1:
                    bgId2 = 0;
                    break;
                case 2:
                    bgId2 = 0;
                    break;
                case 3:
                    bgId2 = 0;
                    break;
                case 4:
                    bgId2 = 0;
                    break;
                case 5:
                    bgId2 = 0;
                    break;
                case 6:
                    bgId2 = 0;
                    break;
                case 7:
                    bgId2 = 1;
                    break;
                case 8:
                    bgId2 = 2;
                    break;
                case 9:
                    bgId2 = 2;
                    break;
                case 10:
                    bgId2 = 3;
                    break;
            }
                m_BackgroundController.InitColor(bgId2);

            cloudColor = m_BackgroundController.GetCloudColor(bgId2);

            // Level 3 keeps white clouds whatever the scheme returns.
            if (bgID == 3)
            {
                cloudColor = Color.white;
            }

            m_CloudParticleSystem.GetComponent<ParticleSystemRenderer>().material.SetColor("_EmisColor", cloudColor);
        }


        


    }

    /// <summary>
    /// Endless modes always use map prefab and cloud texture 1, placed at the local origin with
    /// world Z 100.
    /// </summary>
    public void SetupEndlessMap()
    {
        int rand = 1;
        GameObject mapPrefab = SpriteManager.Instance.GetMapPrefab(rand);
        GameObject newSate = (GameObject)Instantiate(mapPrefab, Vector3.zero, Quaternion.identity, transform);
        newSate.transform.localScale = new Vector3(1f, 1f, 1f);
        newSate.transform.localPosition = new Vector3(0, 0, 0f);
        Vector3 p = newSate.transform.position;
        p.z = 100;
        newSate.transform.position = p;
        m_BackgroundController = newSate.GetComponent<BackgroundController>();
        Texture2D cloud = SpriteManager.Instance.GetCloudTexture(rand);
        m_CloudParticleSystem.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", cloud);
    }

    public void CreateRain()
    {
        GameObject mapPrefab = SpriteManager.Instance.m_RainEffectPrefab;
        if (mapPrefab != null)
        {
            GameObject newObj = (GameObject)Instantiate(mapPrefab, Vector3.zero, Quaternion.identity, transform);
            newObj.transform.SetParent(transform);
            newObj.transform.localScale = new Vector3(1f, 1f, 1f);
            newObj.transform.localPosition = new Vector3(0f, 0f, 100f);
            // Rain is tilted -45 degrees about Z and set at local Z 100.
            newObj.transform.localEulerAngles = new Vector3(0f, 0f, -45f);
        }
    }





    /// <summary>
    /// Plays the cloud transition effect.
    /// </summary>
    public void ChangeMap(){
        m_ChangingCloud.play();
    }

}
