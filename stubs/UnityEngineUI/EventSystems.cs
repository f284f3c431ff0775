// Stand-in for the engine's event system (UnityEngine.EventSystems): the UI base behaviour and the current EventSystem with its selected object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems in enabling order; the first one is current.
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        private GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        protected void OnEnable()
        {
            s_Systems.Add(this);
        }

        protected void OnDisable()
        {
            s_Systems.Remove(this);
        }
    }
}
