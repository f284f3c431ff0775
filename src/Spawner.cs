/*
 * Base class for enemy spawners that holds shared configuration (amount, speed, rate, detection
 * tag and collider) and defines virtual no-op hooks. Derived spawners override StartSpawn, Spawn,
 * OnWaitingSpawn, Detected and GetTotalAmount. They call OnSpawnDone to fire the optional
 * completion callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class Spawner : MonoBehaviour
{
    public GameObject m_SpawnerObject;
    private int spawnerID;
    /// <summary>
    /// This property wraps spawnerID and is separate from the public m_ID field.
    /// </summary>
    public int SpawnerID { get { return spawnerID; } set { spawnerID = value; } }
    public int m_ID;
    public int m_Level;
    protected bool IsSpawn = false;
    public int m_Amount;
    public SpawnerType m_SpawnerType;
    public bool IsLastEnemySpawner = false;
    public bool HasBooster = false;
    public bool HasSuper = false;

    public float m_Speed;
    public float m_SpawnRate;
    public string m_FindingTag;
    protected IngameType m_DetectingType;
    private float m_CurrentSpawningTime;


    public Collider2D m_DetectingCollider;
    public UnityAction m_SpawnDoneCallback;


    public virtual void StartSpawn() { }
    public virtual void Spawn() { }
    public virtual void OnWaitingSpawn() { }
    public virtual void Detected() { }
    /// <summary>
    /// The base returns 0, so a subclass that does not override this reports no enemies.
    /// </summary>
    public virtual int GetTotalAmount() { return 0; }

    public virtual void OnSpawnDone()
    {
        // The null check lets a spawner finish without a callback being assigned.
        if (m_SpawnDoneCallback != null)
        {
            m_SpawnDoneCallback();
        }
    }
}
