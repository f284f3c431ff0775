// Stand-in for MirzaBeig.VFX.ParticleSystems: a component that plays, stops and scales the particle systems under it.
using UnityEngine;

namespace MirzaBeig.VFX
{
    public class ParticleSystems : MonoBehaviour
    {
        private float m_Scale = 1f;

        public void play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.Play(false);
            }
        }

        public void stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.Stop(false);
            }
        }

        public void scaleParticle(float scale)
        {
            m_Scale = scale;
        }
    }
}
