// Stand-in for the engine's ParticleSystem (UnityEngine): play state and the colour settings the code writes; no particles are simulated.
namespace UnityEngine
{
    // A particle system always comes with its renderer.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        private bool m_ColorOverLifetimeEnabled;
        private MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(new Gradient());

        /// <summary>
        /// Holds a colour or a gradient but has no mode here; the engine's struct also records
        /// which of its modes is in use.
        /// </summary>
        public struct MinMaxGradient
        {
            private Color m_Color;
            private Gradient m_Gradient;

            public MinMaxGradient(Color color)
            {
                m_Color = color;
                m_Gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                m_Color = Color.white;
                m_Gradient = gradient;
            }

            public Color color
            {
                get { return m_Color; }
                set { m_Color = value; }
            }

            public Gradient gradient
            {
                get { return m_Gradient; }
                set { m_Gradient = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient(gradient);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxGradient startColor
            {
                get { return m_System.m_StartColor; }
                set { m_System.m_StartColor = value; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem m_System;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_ColorOverLifetimeEnabled; }
                set { m_System.m_ColorOverLifetimeEnabled = value; }
            }

            public MinMaxGradient color
            {
                get { return m_System.m_ColorOverLifetime; }
                set { m_System.m_ColorOverLifetime = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule(this); }
        }

        /// <summary>
        /// Replaces the whole start setting with a plain colour, so any gradient set through main
        /// is dropped.
        /// </summary>
        public Color startColor
        {
            get { return m_StartColor.color; }
            set { m_StartColor = new MinMaxGradient(value); }
        }

        public bool isPlaying
        {
            // Stays true until Stop is called; the engine's system also stops on its own once a
            // non-looping run and its particles are over.
            get { return m_Playing; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Affected(withChildren))
            {
                ps.m_Playing = true;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Affected(withChildren))
            {
                ps.m_Playing = false;
            }
        }

        private ParticleSystem[] Affected(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
