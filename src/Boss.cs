/*
 * An enemy boss with a timed death. Init gives it AI control, targets the main fighter, makes it
 * follow the camera, turns off the game's win-detecting collider and collects the explosion spots.
 * OnStartDead records score, profile and PvP rewards, hides the body and starts a chain of
 * staggered explosions. OnDying then flashes the boss every frame until its timer runs out, and at
 * that point turns win detection back on, drops items and returns the object to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss : Enemy
{
    public GameObject m_BossBody;

    public Transform m_ExplosionPositionParent;

    protected List<Transform> m_ExplosionPositions = new List<Transform>();

    protected bool _IsDie;

    protected float m_DyingTime = 2f;

    public override void Init()
    {
        base.Init();

        IsAI = true;
        m_EnemyType = EnemyType.BOSS;
        m_TargetType = IngameType.MAIN_FIGHTER;
        FollowCamera(true);

        // Win detection stays off while the boss is alive; OnDying turns it back on one unit below
        // the camera.
        GameManager.Instance.SetActiveWinDetectingCollider(false);

        // Looping over a Transform visits its direct children, so each child of the explosion
        // parent becomes one explosion spot.
        foreach (Transform pos in m_ExplosionPositionParent)
        {
            m_ExplosionPositions.Add(pos);
        }
    }

    protected virtual void FlashAll()
    {
        if (m_Image != null)
            m_Image.Flash();
        int count = m_MainParts.Count;
        for (int i = 0; i < count; i++)
        {
            m_MainParts[i].Flash();
        }
    }

    public override void OnStartDead()
    {
        _IsDie = true;

        if (m_BossBody != null)
        {
            m_BossBody.SetActive(false);
        }

        PhotonEndlessPvPManager.Instance.UpdatePvpMatchPoint(m_BaseMaxHp);
        ProfileManager.Instance.GetMyProfile().IncreaseKilledBoss(1);

        GameManager.Instance.AddScoresByHP(m_MaxHp);
        ProfileManager.Instance.NotifIngameQuest(MissionTargetID.DESTROY_ALL, string.Empty);

        m_EnragePoint = 3;
        // Replaces the 2-second default, so the flashing lasts 4 seconds of frame time.
        m_DyingTime = 4f;

        StartCoroutine(OnExploding());
    }

    public override void OnDying()
    {
        // Once the timer reaches zero this block no longer runs, so the cleanup below happens only
        // once.
        if(m_DyingTime > 0f)
        {
            m_DyingTime -= Time.deltaTime;
            FlashAll();

            if (m_DyingTime <= 0f)
            {
                Vector3 tempPos = GameManager.Instance.GetMainCamera().transform.position + new Vector3(0, -1, 0);
                GameManager.Instance.ActiveWinDetectingCollider(tempPos);

                GameManager.Instance.PutEffect("Explosion_7", transform.position);

                OnDrop();

                Reset();
                SpriteManager.Instance.DespawnPool(gameObject);
            }
        }        
    }

    IEnumerator OnExploding()
    {
        for (var i = 0; i < m_ExplosionPositions.Count; i++)
        {
            GameManager.Instance.PutEffect("Explosion_8", m_ExplosionPositions[i].position);
            // Pauses a random 0.1 to 0.3 seconds between explosions.
            yield return Yielders.Get(Random.Range(0.1f, 0.3f));
        }
    }

    public override void OnDrop()
    {
        GameManager.Instance.DeadDropItem(this, transform.position, 30, true);
    }
}
