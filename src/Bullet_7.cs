/*
 * A Bullet whose look and size can change. SetBulletShape swaps the particle texture by the
 * shape's enum value, and SetScaleSize scales the collider radius and the particles together.
 */
using UnityEngine;

public class Bullet_7 : Bullet
{
    public Texture2D[] m_ShapeTexture2Ds;
    public ParticleSystemRenderer m_ShapeParticleRenderer;

    public MirzaBeig.VFX.ParticleSystems m_Particles;
    public CircleCollider2D m_CircleCollider;

    float m_PrimeColliderRadius;

    protected override void Awake()
    {
        base.Awake();

        // Captured once, so every SetScaleSize scales from this original radius; scale 2 followed
        // by scale 1 restores the original instead of compounding.
        this.m_PrimeColliderRadius = this.m_CircleCollider.radius;
    }

    public override void SetBulletShape(BulletShape bs)
    {
        base.SetBulletShape(bs);

        // The texture array must be ordered to match the BulletShape values.
        this.m_ShapeParticleRenderer.material.SetTexture("_MainTex", this.m_ShapeTexture2Ds[(int)bs]);
    }

    public void SetScaleSize(float scale)
    {
        this.m_CircleCollider.radius = this.m_PrimeColliderRadius * scale;
        this.m_Particles.scaleParticle(scale);
    }
}
