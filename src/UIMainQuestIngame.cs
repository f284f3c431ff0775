using UnityEngine;
using UnityEngine.UI;

// One main quest as the result popup shows it: description, progress and a done mark.
public class UIMainQuestIngame : MonoBehaviour
{
    public Text m_LabelDescription;
    public Text m_LabelProgress;
    public Image m_ImageProgress;
    public GameObject m_CompletedMark;

    public void Setup(BaseQuest quest)
    {
        m_LabelDescription.text = quest.GetDescription();
        m_LabelProgress.text = quest.GetProgressString();
        m_ImageProgress.fillAmount = Mathf.Clamp01(quest.GetProgress());
        m_CompletedMark.SetActive(quest.IsCompleted());
    }
}
