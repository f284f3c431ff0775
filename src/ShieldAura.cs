/*
 * Recolours every listed particle system so that particles start white and reach the given colour
 * within the first 5% of their lifetime.
 */
using MirzaBeig.VFX;
using UnityEngine;

public class ShieldAura : MonoBehaviour {
    public ParticleSystem[] m_Particles;

    public void UpdateColor(Color c)
    {
        for(int i=0;i<m_Particles.Length;i++)
        {
            ParticleSystem.ColorOverLifetimeModule colorModule = m_Particles[i].colorOverLifetime;
            colorModule.enabled = true;
            Gradient grad = new Gradient();
            grad.alphaKeys = colorModule.color.gradient.alphaKeys;
            // The existing alpha keys are reused, so only the colour changes, not the fade.
            grad.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f), new GradientColorKey(c, 0.05f) }, colorModule.color.gradient.alphaKeys);

            colorModule.color = grad;
        }
    }
}
