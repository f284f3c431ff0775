// Stand-in for the engine's audio (UnityEngine): AudioClip and AudioSource keep their state and make no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            // This stays true until Pause or Stop; the engine clears it when a non-looping clip
            // ends.
            m_Playing = true;
        }

        public void Pause()
        {
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }
}
