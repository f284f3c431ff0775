/*
 * Shows the title screen and, on the first tap, loads the next scene behind a timed loading bar
 * and a fade. OnStart picks the target scene from a first-run flag in PlayerPrefs, LoadScreen
 * loads it without activating it, and the activeSceneChanged handler finishes setup in the new
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelStartMenu : UICanvas
{
    public Image _FadeImage;
	public GameObject GrMain;
	public GameObject GrLoad;
	public Image BarLoading;
    /// <summary>
    /// Set on the first mouse press so later presses do not start a second load.
    /// </summary>
    bool _isTap;
    AsyncOperation async;
    string m_NextScene = "MainMenu";
    
	void Awake()
    {
		Init(false);
    }

    void Start()
    {
        SoundManager.Instance.PlayMenuBG();
        GameManager.Instance.LoadTimeCurrent();
        ProfileManager.Instance.GetMyProfile().GetDateTimeSellPieceDevice();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !_isTap)
        {
            _isTap = true;
            OnStart();
        }
    }

    void OnStart()
    {
        GrMain.SetActive(false);
        GrLoad.SetActive(true);
        // On a first run the flag is saved, the game goes to the level scene, and part 1 of each
        // slot is selected.
        if (PlayerPrefs.GetInt("key_first_time", 0) == 0)
        {
            PlayerPrefs.SetInt("key_first_time", 1);
            m_NextScene = "Level_Scene";
            ProfileManager.Instance.SelectMainPart(1);
            ProfileManager.Instance.SelectShieldPart(1);
            ProfileManager.Instance.SelectSubPart(1);
        }
        else
        {
            m_NextScene = "MainMenu";
        }
        
        StartCoroutine(LoadScreen());
    }

    IEnumerator LoadScreen()
    {
        // Subscribed before the load starts, so the switch to the new scene is caught.
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        async =  SceneManager.LoadSceneAsync(m_NextScene, LoadSceneMode.Single);
        Color c = _FadeImage.color;
        // Holding activation lets the bar and the fade finish before the scene switches.
        async.allowSceneActivation = false;
        float _loadProgress = 0;
        // Fills the bar in 0.02 steps, about 51 waits, whatever the real load progress is.
        while(_loadProgress <= 1)
        {
            _loadProgress += 0.02f;
            BarLoading.fillAmount = _loadProgress;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        SpineTextureManager.Instance.LoadPermanentMaterial();
        if (m_NextScene.Contains("Level"))
        {
            SpineTextureManager.Instance.LoadBackgroundMaterialByName(1);
        }
        // With activation held, Unity stops load progress at 0.9, so this waits until loading is
        // done.
        while (async.progress < 0.9f)
        {
            yield return null;
        }

        _FadeImage.gameObject.SetActive(true);
        // Raises alpha by 0.05 per wait until it reaches 1, then lets the scene activate.
        while (c.a < 1)
        {
            c = _FadeImage.color;
            _FadeImage.color = new Color(c.r, c.g, c.b, c.a + 0.05f);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        async.allowSceneActivation = true;
    }

    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        // Removes itself so the setup runs only once, on the first scene change.
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        GUIManager.Instance.FindMainCanvas();
        if (m_NextScene == "MainMenu")
        {
            GUIManager.Instance.ShowUIPanel(UIID.MAIN_MENU);
            GUIManager.Instance.ShowUIPanel(UIID.MAIN_QUEST);
            EventManager.TriggerEvent("UpdateMainQuestContent");
            GameManager.Instance.SetSceneName("MainMenu");
        }
        if (m_NextScene == "Level_Scene")
        {
            SoundManager.Instance.StopAllBackgroundSound();
            GameManager.Instance.SetSceneName("Level_1");
        }
    }

    public void OnLeaderBoard()
    {

    }
    public void OnSettings()
    {

    }
}
