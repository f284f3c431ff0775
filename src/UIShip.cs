using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A ship drawn in the ship preview of the map details. While shown it keeps firing preview
// bullets upward with the bullet sprite of the selected ship.
public class UIShip : MonoBehaviour
{
    public PopupMapDetails m_PopupMapDetails;
    public string m_PoolName = "UIBullet";
    public float m_FireRate = 0.25f;
    public float m_BulletSpeed = 12f;
    // Bullets further than this above the ship go back to the pool.
    public float m_Range = 10f;

    private List<GameObject> m_Bullets = new List<GameObject>();
    private float m_FireTime;

    void Update()
    {
        m_FireTime -= Time.deltaTime;
        if (m_FireTime <= 0f && SimplePool.IsHasPool(m_PoolName))
        {
            m_FireTime = m_FireRate;
            Fire();
        }
        for (int i = m_Bullets.Count - 1; i >= 0; i--)
        {
            GameObject bullet = m_Bullets[i];
            bullet.transform.position += Vector3.up * m_BulletSpeed * Time.deltaTime;
            if (bullet.transform.position.y - transform.position.y > m_Range)
            {
                m_Bullets.RemoveAt(i);
                SimplePool.Despawn(bullet);
            }
        }
    }

    protected virtual Sprite GetBulletSprite()
    {
        return m_PopupMapDetails.m_SelectedBulletSprite;
    }

    void Fire()
    {
        GameObject bullet = SimplePool.Spawn(m_PoolName, transform.position, Quaternion.identity);
        bullet.transform.SetParent(transform.parent, true);
        Image image = bullet.GetComponent<Image>();
        if (image != null)
        {
            image.sprite = GetBulletSprite();
        }
        m_Bullets.Add(bullet);
    }

    public void ClearBullet()
    {
        for (int i = 0; i < m_Bullets.Count; i++)
        {
            SimplePool.Despawn(m_Bullets[i]);
        }
        m_Bullets.Clear();
    }

    void OnDisable()
    {
        ClearBullet();
    }
}
