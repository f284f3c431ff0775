using UnityEngine;

// A pooled visual effect put by GameManager.PutEffect. SetColor tints its particles; after
// m_LifeTime seconds it goes back to its pool.
public class Effect : MonoBehaviour
{
    public ParticleSystem[] m_Particles = new ParticleSystem[0];
    public float m_LifeTime = 1f;

    private float m_TimeLeft;

    private void OnEnable()
    {
        m_TimeLeft = m_LifeTime;
    }

    private void Update()
    {
        m_TimeLeft -= Time.deltaTime;
        if (m_TimeLeft <= 0)
        {
            SpriteManager.Instance.DespawnPool(gameObject);
        }
    }

    public void SetColor(Color color)
    {
        for (int i = 0; i < m_Particles.Length; i++)
        {
            m_Particles[i].startColor = color;
        }
    }
}
