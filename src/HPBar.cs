/*
 * Shrinks an HP bar sprite from its left edge to show a value from 0 to 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour
{
    public SpriteRenderer m_CurrentHpBar;
    public float m_CurrentPercent = 100f;

    public void SetCurrentPercentHP(float per)
    {
        m_CurrentPercent = per;
        float fraction = per / 100f;
        float spriteWidth = 0.32f;
        float emptyX = (0f - spriteWidth) / 2f;
        float fullX = 0f;
        // Example: 50 gives fraction 0.5 and x = -0.16 + 0.16 × 0.5 = -0.08 at half width, so a
        // 0.32-wide sprite with a centred pivot keeps its left edge at -0.16.
        float x = emptyX + (fullX - emptyX) * fraction;
        m_CurrentHpBar.transform.localPosition = new Vector3(x, 0f, 0f);
        m_CurrentHpBar.transform.localScale = new Vector3(fraction, 1f, 1f);
    }
}
