// Stand-in for the engine's Animator (UnityEngine): records triggers and layer weights; a clip that the scene table says ends in an event calls its handler a second later.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The host's clips that end in an event: by "Type.Trigger" (the type alone for the clip that
        // plays when the object is enabled), the handler that the event calls on the component of
        // that type on the animator's object.
        public static Dictionary<string, string> ClipEvents = new Dictionary<string, string>();
        const float ClipLength = 1f;

        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
            Play("." + name);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            m_LayerWeights[layerIndex] = weight;
        }

        // The clip of a trigger ("." and its name), or "" for the one the enabled object plays.
        internal void Play(string clip)
        {
            foreach (MonoBehaviour target in gameObject.GetComponents<MonoBehaviour>())
            {
                string handler;
                if (ClipEvents.TryGetValue(target.GetType().Name + clip, out handler))
                {
                    target.Invoke(handler, ClipLength);
                }
            }
        }
    }
}
