using UnityEngine;
using UnityEngine.UI;

// The look of one pre-booster button in the map details. State -1: none owned, only the add sign
// shows; 0: owned and not used, the amount shows; 1: chosen for the next game, the check shows.
public class UIPreBooster : MonoBehaviour
{
    public Text m_LabelAmount;
    public GameObject m_AmountView;
    public GameObject m_AddIcon;
    public GameObject m_CheckMark;

    public void SetState(int state)
    {
        m_AddIcon.SetActive(state == -1);
        m_AmountView.SetActive(state == 0);
        m_CheckMark.SetActive(state == 1);
    }

    public void SetAmount(int amount)
    {
        m_LabelAmount.text = amount.ToString();
    }
}
