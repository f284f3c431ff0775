using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// In-game side of the boss event. Hits on the boss only add to totalDamageTakenTemp; once a second
// that damage is taken off the room's shared BossHP and added to the player's score, and the
// boss's HP bar follows the room. The fight is won when the room's boss is dead.
public class PhotonBossEventManager : MonoBehaviour
{
    private static PhotonBossEventManager instance;

    // Damage dealt since the last send.
    public int totalDamageTakenTemp;
    public float m_SendInterval = 1f;

    private Boss9 m_Boss;
    private float m_SendTime;
    private bool m_IsBossDead;

    public static PhotonBossEventManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("PhotonBossEventManager").AddComponent<PhotonBossEventManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        PhotonNetwork.OnEventCall += OnEventCall;
    }

    void OnDisable()
    {
        PhotonNetwork.OnEventCall -= OnEventCall;
    }

    public void SetBossInfo(Boss9 boss)
    {
        m_Boss = boss;
        m_IsBossDead = false;
        UpdateBoss();
    }

    void Update()
    {
        m_SendTime -= Time.deltaTime;
        if (m_SendTime > 0f)
        {
            return;
        }
        m_SendTime = m_SendInterval;
        SendDamage();
        UpdateBoss();
    }

    void SendDamage()
    {
        if (totalDamageTakenTemp <= 0 || !PhotonNetwork.inRoom)
        {
            return;
        }
        int damage = totalDamageTakenTemp;
        totalDamageTakenTemp = 0;
        long bossHP = GetRoomValue(PhotonGUIBossEventManager.BossHP) - damage;
        PhotonNetwork.room.SetCustomProperties(new Hashtable() { { PhotonGUIBossEventManager.BossHP, bossHP } });
        PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "score", PhotonNetwork.player.GetScore() + damage } });
    }

    void UpdateBoss()
    {
        if (m_Boss == null || !PhotonNetwork.inRoom)
        {
            return;
        }
        long maxHP = GetRoomValue(PhotonGUIBossEventManager.BossHPDefault);
        long bossHP = GetRoomValue(PhotonGUIBossEventManager.BossHP);
        if (maxHP > 0)
        {
            m_Boss.SetHPBar(Mathf.Clamp01((float)bossHP / maxHP));
        }
        if (maxHP > 0 && bossHP <= 0)
        {
            OnBossDead();
        }
    }

    // Room values may be stored as text or as numbers.
    long GetRoomValue(string key)
    {
        object value;
        if (PhotonNetwork.room.CustomProperties.TryGetValue(key, out value) && value != null)
        {
            long result;
            if (long.TryParse(value.ToString(), out result))
            {
                return result;
            }
        }
        return 0;
    }

    void OnEventCall(byte eventCode, object content, int senderId)
    {
        if (eventCode == (byte)ClientManager.EventsTransCode.DEAD_EVENT)
        {
            OnBossDead();
        }
    }

    void OnBossDead()
    {
        if (m_IsBossDead || m_Boss == null)
        {
            return;
        }
        m_IsBossDead = true;
        if (!GameManager.Instance.IsWon && !GameManager.Instance.IsLoss)
        {
            GameManager.Instance.Win();
        }
    }
}
