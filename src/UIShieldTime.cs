/*
 * Percentage label for a shield. While it is active it follows its owner's position each frame,
 * and SetActiveShieldTime switches it on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShieldTime : MonoBehaviour {

    public GameObject m_Owner;

    public Text m_ShieldTimeText;

    bool IsShieldTime = false;
    
    public void SetOwner(GameObject owner)
    {
        m_Owner = owner;
    }

	public void SetShieldTimePer(int per)
    {
        m_ShieldTimeText.text = per + "%";
    }

	// Update is called once per frame
	void Update () {
		if(IsShieldTime && m_Owner != null)
        {
            this.transform.position = m_Owner.transform.position;
        }
        
	}

    public void SetActiveShieldTime(bool isActive)
    {
        IsShieldTime = isActive;
        // Turning it off also deactivates the GameObject, which stops Update until it is turned on
        // again.
        this.gameObject.SetActive(IsShieldTime);
    }
}
