/*
 * Shield part that never shoots. init starts its particles and turns off the explosion effect;
 * Destroy stops them and plays the break effect after the base teardown.
 */
using MirzaBeig.VFX;
using UnityEngine;

public class WeaponEnemyShield : MainPart
{

    public ParticleSystems m_ShieldParticles;
    public ParticleSystems m_ShieldBreakEffect;

    public override void init(int id, int level, int rank, float value1, float value2, Character owner, bool isFixedPosition = true)
    {
        base.init(id, level, rank, value1, value2, owner, isFixedPosition);
        m_ShieldParticles.play();
        this.IsHasExplosionEffect = false;
    }

    public override void Fire()
    {
        
    }

    public override void Destroy()
    {
        base.Destroy();
        m_ShieldParticles.stop();
        m_ShieldBreakEffect.play();
    }
}
