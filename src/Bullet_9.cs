/*
 * A Bullet that shows its particle while in flight; on Reset it hides the particle and clears
 * every trail.
 */
using UnityEngine;

public class Bullet_9 : Bullet
{
    public GameObject m_Particle;

    public TrailRenderer[] m_Tails;

    public override void InitBullet(int damage, float speed, float maxSpeed, float minSpeed, float accel, BulletType bt, IngameType targetType, string spriteName, int side = 0, int criticalChance = 0)
    {
        base.InitBullet(damage, speed, maxSpeed, minSpeed, accel, bt, targetType, spriteName, side, criticalChance);
        this.m_Particle.gameObject.SetActive(true);
    }

    public override void Reset()
    {
        base.Reset();
        this.m_Particle.gameObject.SetActive(false);

        // Clearing drops the trails' old points, so a reused bullet starts without a leftover
        // tail.
        for (int i = 0; i < this.m_Tails.Length; i++)
        {
            this.m_Tails[i].Clear();
        }
    }
}
