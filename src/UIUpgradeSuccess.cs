/*
 * Blends an icon between sprites through the _MixRatio material property; ExecuteInEditMode makes
 * Update push m_MixRatio to the material in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIUpgradeSuccess : MonoBehaviour {

    public float m_MixRatio;
    public Image m_ImageIcon;

    public Sprite m_OldSprite;
    public Sprite m_NewSprite;

    public void Setup(Sprite oldSprite, Sprite newSprite) {
        m_ImageIcon.sprite = oldSprite;
        m_OldSprite = oldSprite;
        m_NewSprite = newSprite;

    }

    // Update is called once per frame
    void Update() {
        if (m_ImageIcon != null) {
            m_ImageIcon.material.SetFloat("_MixRatio", m_MixRatio);
        }
    }

    /// <summary>
    /// Swaps to the stored new sprite, or keeps the current one when none was set.
    /// </summary>
    public void OnChangeImage() {
        if (m_NewSprite != null) {
            m_ImageIcon.sprite = m_NewSprite;
        }
    }
}
