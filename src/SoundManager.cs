/*
 * Plays the game's background music and one-shot sound effects as a single instance that persists
 * across scene loads. Music and sound on/off states are read from GameManager on every call rather
 * than cached. Background tracks are muted by setting their volume to 0 instead of stopping them,
 * and OnMusicChange reapplies the volume when the "MusicChange" event fires. Effects are played at
 * the main camera's position and are skipped while sound is off or IsLockSound is set.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager m_sInstnace = null;

    public AudioClip[] m_ShootingFxes;
    public AudioClip[] m_ExplosionFxes;
    public AudioClip m_SelectMapFx; 
    public AudioClip m_ButtonClick; 
    public AudioClip m_GetItemFx; 
    public AudioClip m_GetGoldFx; 
    public AudioClip m_GetPowerUpFx; 
    public AudioClip m_LaserLoopFx; 
    public AudioSource m_IngameBG; 
    public AudioSource m_MenuBG; 
    public AudioClip m_GetTopRankingUpFx;
    float lastDropTime;
    float lastWrappedTime;

    /// <summary>
    /// Volume given to both background sources while music is on.
    /// </summary>
    float m_MaxBGVolume = 0.5f;

    float lastTimePlayCandyBlast;

    /// <summary>
    /// When true, effect playback and background pauses are skipped.
    /// </summary>
    bool IsLockSound = false;

    public static SoundManager Instance
    {
        get
        {
            return m_sInstnace;
        }
    }

    bool IsSoundOn
    {
        get
        {
            // A state of 1 means on; any other value counts as off.
            return GameManager.Instance.GetSoundState() == 1 ? true : false;
        }
    }

    bool IsMusicOn
    {
        get
        {
            return GameManager.Instance.GetMusicState() == 1 ? true : false;
        }
    }

    void Awake()
    {
        // The first instance to wake is kept; any later copy removes itself.
        if (m_sInstnace != null && m_sInstnace != this)
        {
            Destroy(gameObject);
            return;
        }
        m_sInstnace = this;

        // Keeps the surviving instance alive across scene loads so Instance stays valid.
        DontDestroyOnLoad(gameObject);

        EventManager.StartListening("MusicChange", OnMusicChange);
        EventManager.StartListening("SoundChange", OnSoundChange);
    }

    public void OnMusicChange()
    {
        // Adjusts volume only, so tracks keep their playback position while muted.
        if(IsMusicOn)
        {
            m_IngameBG.volume = m_MaxBGVolume;
            m_MenuBG.volume = m_MaxBGVolume;
        }
        else
        {
            m_IngameBG.volume = 0;
            m_MenuBG.volume = 0;
        }
    }

    public void OnSoundChange()
    {
    }

    #region MENU BG	
    public void PlayMenuBG()
    {
        // The track starts even when music is off, at volume 0, so a later OnMusicChange makes it
        // audible without restarting it.
        if (IsMusicOn)
        {
            m_MenuBG.volume = m_MaxBGVolume;
        }
        else
        {
            m_MenuBG.volume = 0;
        }   
        m_MenuBG.Play();
    }

    public void PauseMenuBG()
    {
        // With music off the track is not paused and keeps running at volume 0.
        if (IsMusicOn && !IsLockSound)
        {
            m_MenuBG.Pause();
        }   
    }

    public void StopMenuBG()
    {
        m_MenuBG.Stop();
    }

    #endregion MENU BG

    #region INGAME BG	
    public void PlayIngameBG()
    {
        if (IsMusicOn)
        {
            m_IngameBG.volume = m_MaxBGVolume;
        }
        else
        {
            m_IngameBG.volume = 0;
        }     
        m_IngameBG.Play();
    }

    public void PauseIngameBG()
    {
        if (IsMusicOn && !IsLockSound)
        {
            m_IngameBG.Pause();
        }        
    }

    public void StopIngameBG()
    {
        m_IngameBG.Stop();
    }
    #endregion INGAME BG

    /// <summary>
    /// Stops both tracks; a later Play call starts them from the beginning.
    /// </summary>
    public void StopAllBackgroundSound()
    {
        m_IngameBG.Stop();
        m_MenuBG.Stop();
    }

    public AudioClip GetShootingSoundByFighterID(int fighterID)
    {
        // fighterID is 1-based: ID 1 maps to index 0. IDs of 0 or less give a negative index,
        // which the array access rejects with an exception.
        int index = fighterID - 1;
        if(index < m_ShootingFxes.Length)
        {
            return m_ShootingFxes[index];
        }
        return null;
    }

    public void PlayShootingSound(int fighterID)
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioClip sound = GetShootingSoundByFighterID(fighterID);
            if (sound != null)
            {
                // PlayClipAtPoint creates a temporary source at the camera's position; shots play
                // at half volume.
                AudioSource.PlayClipAtPoint(sound, GameManager.Instance.GetMainCamera().transform.position, 0.5f);
            }           
        }
    }

    public void PlayLaser(Vector3 pos)
    {
    }

    public AudioClip GetExplosionFx(int size)
    {
        // Size is 1-based like fighterID; sizes past the array's end return null and play nothing.
        int index = size - 1;
        if (index < m_ExplosionFxes.Length)
        {
            return m_ExplosionFxes[index];
        }
        return null;
    }
    public void PlayExplosionFx(int size, Vector3 pos)
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioClip sound = GetExplosionFx(size);
            if (sound != null)
            {
                // No volume argument, so explosions play at PlayClipAtPoint's default full volume.
                AudioSource.PlayClipAtPoint(sound, GameManager.Instance.GetMainCamera().transform.position);
            }
        }
    }
    public void PlaySelectMapEffect(Vector3 pos)
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioSource.PlayClipAtPoint(m_SelectMapFx, GameManager.Instance.GetMainCamera().transform.position);
        }
    }

    public void PlayButtonClick(Vector3 pos)
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioSource.PlayClipAtPoint(m_ButtonClick, GameManager.Instance.GetMainCamera().transform.position);
        }
    }

    public void PlayGetItemFx(Vector3 pos)
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioSource.PlayClipAtPoint(m_GetItemFx, GameManager.Instance.GetMainCamera().transform.position);
        }
    }

    public void PlayGetGoldFx(Vector3 pos)
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioSource.PlayClipAtPoint(m_GetGoldFx, GameManager.Instance.GetMainCamera().transform.position);
        }
    }

    public void PlayGetPowerUpFx(Vector3 pos)
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioSource.PlayClipAtPoint(m_GetPowerUpFx, GameManager.Instance.GetMainCamera().transform.position);
        }
    }

    public void PlayGetTopRankingUpFx()
    {
        if (IsSoundOn && !IsLockSound)
        {
            AudioSource.PlayClipAtPoint(m_GetTopRankingUpFx, GameManager.Instance.GetMainCamera().transform.position);
        }
    }
}
