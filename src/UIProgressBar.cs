/*
 * Fill and text are set by separate calls, so a caller updates both to keep them matching.
 */
using UnityEngine;
using UnityEngine.UI;

// A filled bar with its "collected/target" text.
public class UIProgressBar : MonoBehaviour
{
    public Image m_ImageFill;
    public Text m_LabelProgress;

    public void SetProgress(float progress)
    {
        // Out-of-range values are clamped, so 1.3 shows a full bar.
        m_ImageFill.fillAmount = Mathf.Clamp01(progress);
    }

    public void SetTextProgress(string progress)
    {
        m_LabelProgress.text = progress;
    }
}
