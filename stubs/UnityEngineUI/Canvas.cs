// Stand-in for the engine's Canvas and CanvasGroup (UnityEngine, UI module): sorting and group alpha kept as state.
namespace UnityEngine
{
    /// <summary>
    /// The sorting values are only stored; the engine's Canvas also re-sorts what it draws when
    /// they change.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private int m_SortingLayerID;
        [SerializeField]
        private bool m_OverrideSorting;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }
}
