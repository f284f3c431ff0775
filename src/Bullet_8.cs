/*
 * A Bullet that flies normally, then after a short random fuse hides its core particle and fires a
 * spiral of Bullet_1 children from its current position. InitBullet arms the fuse, OnRunning ticks
 * it each frame, and Boom starts the spiral coroutine. The coroutine runs _totalWay rounds of
 * _bulletNum children and calls Execute at the end. Children copy this bullet's m_BulletInfo
 * through ConfigBullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet_8 : Bullet
{
    public GameObject m_CoreParticle;
    [SerializeField]
    private float _StartAngle = 0;
    [SerializeField]
    private int _SpiralWayNum = 8;
    [SerializeField]
    private float _BetweenDelay = 0.05f;
    [SerializeField]
    private float _ShiftAngle = -5f;
    private int spiralWayIndex = 0;
    [SerializeField]
    private int _bulletNum = 18;
    [SerializeField]
    private int _totalWay = 1;
    float m_CountdownTime = 2.0f;
    float m_FireRate = 0.2f;
    public override void InitBullet(int damage, float speed, float maxSpeed, float minSpeed, float accel, BulletType bt, IngameType targetType, string spriteName, int side = 0, int criticalChance = 0)
    {
        base.InitBullet(damage, speed, maxSpeed, minSpeed, accel, bt, targetType, spriteName, side, criticalChance);
        // Replaces the 2 s default, so each bullet's fuse lasts 0.3 to 0.75 s from init and fires
        // once when it crosses zero.
        this.m_CountdownTime = UnityEngine.Random.Range(0.3f, 0.75f);
    }

    public override void Reset()
    {
        base.Reset();
        // Turns the core back on after a previous Boom hid it.
        this.m_CoreParticle.SetActive(true);
    }

    public override void OnRunning()
    {
        base.OnRunning();

        OnCooldown();
    }

    void OnCooldown()
    {
        if (this.m_CountdownTime > 0)
        {
            this.m_CountdownTime -= Time.deltaTime;
            if (this.m_CountdownTime <= 0)
            {
                Boom();
            }
        }
    }
    public void Boom()
    {
        this.m_CoreParticle.SetActive(false);
        Shoot();
    }

    public void Shoot()
    {
        StartCoroutine(OnSpiralMultiShoot());
    }

    IEnumerator OnSpiralMultiShoot()
    {
        float spiralWayShiftAngle = 360.0f / _SpiralWayNum;
        // Reset for each burst but not for each round, so a round continues from the arm where the
        // last round stopped; with the defaults, a second round would start at arm 2, 90 degrees.
        spiralWayIndex = 0;

        Vector3 explodePos = transform.position;
        for (int S = 0; S < _totalWay; ++S)
        {
            for (int index = 0; index < _bulletNum; ++index)
            {
                // With the defaults, 8 arms 45 degrees apart fire per group, so 18 bullets form
                // groups of 8, 8 and 2, separated by 0.05 s waits.
                if (_SpiralWayNum <= spiralWayIndex)
                {
                    spiralWayIndex = 0;
                    if (0 < _BetweenDelay)
                    {
                        yield return StartCoroutine(UbhUtil.WaitForSeconds(_BetweenDelay));
                    }
                }

                GameObject bullet = SpriteManager.Instance.SpawnPool("Bullet_1");
                if (null == bullet)
                {
                    // A missing pool bullet ends only the current round; later rounds still try
                    // again.
                    break;
                }
                bullet.transform.position = explodePos;

                // The group number index / _SpiralWayNum turns each group by _ShiftAngle. Index 9
                // is arm 1 of group 1, at 45 - 5 = 40 degrees.
                float angle = _StartAngle + spiralWayShiftAngle * spiralWayIndex + _ShiftAngle * Mathf.Floor(index / _SpiralWayNum);
                Bullet bl = bullet.GetComponent<Bullet>();
                bl.RegisterInScene();
                ConfigBullet(bl);

                Vector3 direction = Utilss.RotateVector(Vector3.up, angle);
                Vector3 pos = explodePos + direction;
                bl.FireTowardTarget(pos);
                ++spiralWayIndex;
            }
            // Pauses between rounds using m_FireRate.
            yield return Yielders.Get(m_FireRate);
        }
        Execute();
    }

    protected void ConfigBullet(Bullet bl)
    {
        float maxSpeed, minSpeed, speed, accel;
        maxSpeed = this.m_BulletInfo.bulletMaxSpeed;
        minSpeed = this.m_BulletInfo.bulletMinSpeed;
        speed = this.m_BulletInfo.bulletSpeed;
        accel = this.m_BulletInfo.bulletAccel;
        // Unlike BulletExplode, children take the sprite named in m_BulletInfo.
        string bulletSpriteName = m_BulletInfo.bulletSpriteName;
        bl.InitBullet(
            m_Damage,
            speed,
            maxSpeed,
            minSpeed,
            accel,
            this.m_BulletInfo.bulletType,
            this.m_BulletInfo.enemyTarget,
            bulletSpriteName,
            0,
            (int)m_BulletInfo.criticalChance);
        bl.ApplyEffect(this.m_BulletInfo.buffInfo);
        bl.SetRotate(this.m_BulletInfo.isRotate);
        bl.SetEndEffect(this.m_BulletInfo.endEffectName);
        bl.SetExplosionColor(this.m_BulletInfo.explosionColor);
        bl.SetShakeCamBullet(this.m_BulletInfo.isShakeCam);
        bl.SetGlowParticleColor(this.m_BulletInfo.glowColor);
        bl.SetBulletShape(this.m_BulletInfo.bulletShape);
        bl.FollowCamera(true);

    }
}
