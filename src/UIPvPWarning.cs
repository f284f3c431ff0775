/*
 * Shows a PvP warning for a win or a loss, and each frame copies the cooldown text from
 * PhotonEndlessPvPManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPvPWarning : MonoBehaviour {

    public Text m_TextWarning;
    public Text m_TextCooldownTime;

    public void Setup(bool isWin)
    {
        if (isWin)
        {
            m_TextWarning.text = "Opponent has 30s to beat you";
        }
        else
        {
            m_TextWarning.text = "You has 30s to beat opponent";
        }
    }

    private void Update()
    {
        // Polls the cooldown text every frame while this object is active.
        m_TextCooldownTime.text = PhotonEndlessPvPManager.Instance.GetCooldownTime();
    }
}
