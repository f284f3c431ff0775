// Stand-in for the cross-promotion ads plugin (CrossAdPlugin): a floating ad that is only marked shown or hidden.
namespace CrossAdPlugin
{
    public class CrossAdsManager
    {
        private static CrossAdsManager m_Instance;
        private bool m_FloatAdsShown;

        public static CrossAdsManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new CrossAdsManager();
                }
                return m_Instance;
            }
        }

        public void ShowFloatAds()
        {
            m_FloatAdsShown = true;
        }

        public void HideFloatAds()
        {
            m_FloatAdsShown = false;
        }
    }
}
