/*
 * Colours and fills a health bar from a 0–100 percentage, blending between two adjacent colours of
 * a five-colour ramp within each quarter.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHpBar : MonoBehaviour {

    public Image m_Background;
    public Image m_ProgresBar;

    public Color m_Color1;
    public Color m_Color2;
    public Color m_Color3;
    public Color m_Color4;
    public Color m_Color5;

    private Color m_MaxColor;
    private Color m_MinColor;

    private float num = 1;

    public void SetCurrentHpBar(float percentage)
    {
        int v_turn = 100;
        if (percentage <= 100f && percentage > 75f)
        {
            m_MaxColor = m_Color1;
            m_MinColor = m_Color2;
            v_turn = 75;
        }
        else if (percentage <= 75f && percentage > 50f)
        {
            m_MaxColor = m_Color2;
            m_MinColor = m_Color3;
            v_turn = 50;
        }
        else if (percentage <= 50f && percentage > 25f)
        {
            m_MaxColor = m_Color3;
            m_MinColor = m_Color4;
            v_turn = 25;
        }
        else
        {
            m_MaxColor = m_Color4;
            m_MinColor = m_Color5;
            v_turn = 0;
        }

        // Example: at 60 the band is 50–75, so lerp_per is (60 - 50) / 25 = 0.4, giving a colour
        // 40% of the way from m_Color3 to m_Color2, and fillAmount is 0.6.
        float lerp_per = (percentage - v_turn) / 25f;
        float fill_amount_per = percentage / 100f;

        // Color.Lerp clamps t to 0–1, so values outside 0–100 fall into the lowest band and end at
        // one of its two colours.
        Color v_lerpColor = Color.Lerp(m_MinColor, m_MaxColor, lerp_per);

        m_Background.color = v_lerpColor;
        m_ProgresBar.color = v_lerpColor;
        m_ProgresBar.fillAmount = fill_amount_per;
    }
}
