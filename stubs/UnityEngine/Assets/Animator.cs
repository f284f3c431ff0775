// Stand-in for the engine's Animator (UnityEngine): records triggers and layer weights; no animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            m_LayerWeights[layerIndex] = weight;
        }
    }
}
