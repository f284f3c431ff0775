/*
 * Defines a tower enemy built around two heads joined by a lightning line. InitSpecification gives
 * every main part its own pooled HP bar and standalone health equal to the enemy's max HP, then
 * doubles the enemy's own max HP. Destroying any part stops the enemy's fire, which also hides the
 * lightning line, and deactivates that part. The enemy removes itself without dying once both
 * heads drop below the camera's bottom border. SetHeadPoints places the heads from outside.
 */
using UnityEngine;

public class Enemy119 : Enemy
{
    public MainPart m_Head1;
    public MainPart m_Head2;

    public ThunderEffect m_LightningLine;

    #region -------------- functions of entity system --------------
    private void Awake()
    {
        Init();

        IsAI = true;

        m_EnemyType = EnemyType.TOWER;
        m_TargetType = IngameType.MAIN_FIGHTER;

        m_MaxAttackSpeed = 0;
    }
    #endregion


    #region -------------- method -------------

    public override void InitWeaponPart(PartInfo[] partInfos, int level)
    {
        base.InitWeaponPart(partInfos, level);
    }

    public override void InitSpecification(int maxHp, int damage, float speed, float maxSpeed, float accel, int level)
    {
        base.InitSpecification(maxHp, damage, speed, maxSpeed, accel, level);

        for (int i = 0; i < m_MainParts.Count; i++)
        {
            MainPart mp = m_MainParts[i];
            GameObject objHpBar = GameManager.Instance.m_HpBarManager.PullHpBar(CharacterSize.MEDIUM);
            mp.m_HpBar = objHpBar.GetComponent<HPBar>();

            // Parts get m_MaxHp before it is doubled. With a max HP of 100, each part gets 100 and
            // the body gets 200.
            mp.ActiveStandalone(m_MaxHp);

            // mp is declared inside the loop body, so each handler captures its own part.
            mp.onDestroyEvent += () =>
            {
                // Losing any single part stops fire for the whole enemy, and the StopFire override
                // hides the lightning line.
                this.StopFire();

                GameManager.Instance.PutEffect("Explosion_9", mp.transform.position);
                mp.gameObject.SetActive(false);
            };
        }

        m_MaxHp = m_MaxHp * 2;
        m_HP = m_MaxHp;

        m_Head1.gameObject.SetActive(true);
        m_Head2.gameObject.SetActive(true);

        m_LightningLine.gameObject.SetActive(true);
    }

    public override void Battlecry()
    {
        base.Battlecry();

        IsHideOnRadar = true;
    }

    public override bool IsReadyToShoot()
    {
        // This skips any readiness check in the base class.
        return true;
    }

    public override void StopFire()
    {
        base.StopFire();

        m_LightningLine.gameObject.SetActive(false);
    }

    public void SetHeadPoints(Vector3 headPoint1, Vector3 headPoint2)
    {
        m_Head1.transform.position = headPoint1;
        m_Head2.transform.position = headPoint2;
    }

    #endregion

    #region -------------- methods of parent class --------------

    public override void OnStartDead()
    {
        // OnStartDead does not call the base. Match points use the base max HP, while the score
        // uses the doubled m_MaxHp.
        PhotonEndlessPvPManager.Instance.UpdatePvpMatchPoint(this.m_BaseMaxHp);
        GameManager.Instance.AddScoresByHP(m_MaxHp);

        OnDrop();

        Reset();

        SpriteManager.Instance.DespawnPool(gameObject);

        GameManager.Instance.GetCameraController().Shake(0.075f);
    }

    public override void Reset()
    {
        base.Reset();

        m_Head1.UnregisterInScene();
        m_Head2.UnregisterInScene();
    }

    public override void OnRunning()
    {
        base.OnRunning();

        var ccTrans = GameManager.Instance.m_CameraController.m_BottomBorder;
        float camBottom = ccTrans.position.y ;

        // Despawning needs both heads below the border; one head alone is not enough. This path
        // skips OnStartDead, so it gives no score or drop.
        if (m_Head1.transform.position.y < camBottom)
        {
            if (m_Head2.transform.position.y < camBottom)
            {
                Reset();

                SpriteManager.Instance.DespawnPool(gameObject);
            }
        }
    }
    #endregion
}
