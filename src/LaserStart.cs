/*
 * Colours the laser's start effect to match the player's current main-part milestone, and starts
 * or stops its particles. Setup looks up one bullet colour. It then rewrites the
 * colour-over-lifetime gradient of each assigned particle system so particles begin white and
 * shift to that colour, keeping each system's existing alpha keys. PlayStartEffect and
 * StopStartEffect pass straight through to the grouped ParticleSystems component.
 */
using MirzaBeig.VFX;
using UnityEngine;

public class LaserStart : MonoBehaviour {
    public ParticleSystems m_AllParticles;
    public ParticleSystem m_MainParticle;
    public ParticleSystem m_Ring;
    public ParticleSystem m_Particles;
    public ParticleSystem m_OffShoot;

    public void Setup()
    {
        int index = ProfileManager.Instance.GetMyProfile().GetCurrentPartMilestone(PartType.MAIN);
        Color laserColor = GameManager.Instance.GetGameData().GetBulletColor(index);

        // Unity's null check skips any system left unassigned or already destroyed.
        if(m_Ring)
        {
            ParticleSystem.ColorOverLifetimeModule colorModule = m_Ring.colorOverLifetime;
            colorModule.enabled = true;
            Gradient grad = new Gradient();
            grad.alphaKeys = colorModule.color.gradient.alphaKeys;
            // Two colour keys: white at birth, blending linearly to the laser colour at the end of
            // the lifetime.
            grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f), new GradientColorKey(laserColor, 1.0f) }, colorModule.color.gradient.alphaKeys);

            colorModule.color = grad;
        }

        if (m_Particles) {
            ParticleSystem.ColorOverLifetimeModule colorModule = m_Particles.colorOverLifetime;
            colorModule.enabled = true;
            Gradient grad = new Gradient();
            grad.alphaKeys = colorModule.color.gradient.alphaKeys;
            grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f), new GradientColorKey(laserColor, 1.0f) }, colorModule.color.gradient.alphaKeys);

            colorModule.color = grad;
        }

        if (m_OffShoot) {
            ParticleSystem.ColorOverLifetimeModule colorModule = m_OffShoot.colorOverLifetime;
            colorModule.enabled = true;
            Gradient grad = new Gradient();
            grad.alphaKeys = colorModule.color.gradient.alphaKeys;
            // The offshoot stays white for the first 35% of its lifetime, then blends toward the
            // laser colour.
            grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0.35f), new GradientColorKey(laserColor, 1.0f) }, colorModule.color.gradient.alphaKeys);

            colorModule.color = grad;
        }

        if (m_MainParticle) {
            ParticleSystem.ColorOverLifetimeModule colorModule = m_MainParticle.colorOverLifetime;
            colorModule.enabled = true;
            Gradient grad = new Gradient();
            grad.alphaKeys = colorModule.color.gradient.alphaKeys;

            // White holds until 10% of lifetime, blends to the laser colour by 25%, then stays
            // that colour.
            grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f), new GradientColorKey(Color.white, 0.1f), new GradientColorKey(laserColor, 0.25f), new GradientColorKey(laserColor, 1.0f) }, colorModule.color.gradient.alphaKeys);


            colorModule.color = grad;
            // Passing false starts only the main system, not its children.
            m_MainParticle.Play(false);
        }
    }

    public void PlayStartEffect()
    {
        m_AllParticles.play();
    }

    public void StopStartEffect()
    {
        m_AllParticles.stop();
    }
}
