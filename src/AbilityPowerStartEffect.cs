/*
 * Plays or stops a set of effect groups together; enabling the component stops them all, so they
 * start only through PlayEffects.
 */
using UnityEngine;

public class AbilityPowerStartEffect : MonoBehaviour
{
    public MirzaBeig.VFX.ParticleSystems[] m_Effects;

    void OnEnable()
    {
        this.StopEffects();
    }

    public void PlayEffects()
    {
        for(int i = 0; i < this.m_Effects.Length; i++)
        {
            this.m_Effects[i].play();
        }
    }

    public void StopEffects()
    {
        for (int i = 0; i < this.m_Effects.Length; i++)
        {
            this.m_Effects[i].stop();
        }
    }
}
