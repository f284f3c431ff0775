// Stand-in for the engine's UI layout parts (UnityEngine.UI): ScrollRect, LayoutElement and GraphicRaycaster keep their settings and lay out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        private float m_FlexibleWidth = -1f;

        public float flexibleWidth
        {
            get { return m_FlexibleWidth; }
            set { m_FlexibleWidth = value; }
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
