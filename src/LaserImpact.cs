/*
 * Tints the impact glow with the bullet colour that game data gives for the player's current
 * main-part milestone.
 */
using MirzaBeig.VFX;
using UnityEngine;

public class LaserImpact : MonoBehaviour {
    public ParticleSystem m_GlowParticle;

	public void Setup () {
        int index = ProfileManager.Instance.GetMyProfile().GetCurrentPartMilestone(PartType.MAIN);
        Color laserColor = GameManager.Instance.GetGameData().GetBulletColor(index);

        // The module is a handle, so setting startColor on this copy changes the particle system
        // itself.
        ParticleSystem.MainModule main = m_GlowParticle.main;
        main.startColor = new ParticleSystem.MinMaxGradient(laserColor);
    }
}
