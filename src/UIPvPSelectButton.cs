/*
 * A betting choice button. Setup shows the amount and wires a single click handler that reports
 * the amount and mode. SetActive enables or dims the button.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class UIPvPSelectButton : MonoBehaviour {

	public Text m_LabelBettingPrice;
	public Image m_ImageButton;
	public Button m_ButtonSelect;
	public CanvasGroup m_CanvasGroup;
	BettingMode m_BettingMode;
	int m_BettingAmount;

    public void Setup(int amount, BettingMode bm, UnityEngine.Events.UnityAction<int, BettingMode> onclickEvent)
	{
		m_BettingAmount = amount;
        m_BettingMode = bm;
        m_LabelBettingPrice.text = amount.ToString();
        // Old listeners are cleared so that reusing the button does not stack handlers from
        // earlier Setup calls.
        m_ButtonSelect.onClick.RemoveAllListeners();
        GUIManager.Instance.AddClickEvent(m_ButtonSelect, () => {

            onclickEvent(amount,m_BettingMode);

        });
    }
	
	public void SetActive(bool isActive)
	{
		m_ButtonSelect.interactable = isActive;
		// A CanvasGroup is added on first use when none was assigned. Disabled buttons are drawn
		// at half opacity.
		if(m_CanvasGroup == null)
		{
			m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
		
		if(isActive)
		{
			m_CanvasGroup.alpha = 1;
		}else
		{
			m_CanvasGroup.alpha = 0.5f;
		}
			
	}
}
