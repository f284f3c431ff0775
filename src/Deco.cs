/*
 * Shows a decoration sprite and caches its world-space size from the sprite bounds.
 */
using UnityEngine;

public class Deco : MonoBehaviour {

    public SpriteRenderer m_SpriteRenderer;
    public int m_DecoID;

    private float m_Width;
    private float m_Heigh;


    public void Setup(Sprite sp)
    {
        m_SpriteRenderer.sprite = sp;

        // A null sprite clears the renderer but keeps the previous size.
        if(sp!=null)
        {
            m_Width = m_SpriteRenderer.sprite.bounds.size.x;
            m_Heigh = m_SpriteRenderer.sprite.bounds.size.y;
        }
    }
}
