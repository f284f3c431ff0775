/*
 * Pools health-bar objects so they are not created and destroyed each time. Init fills a free
 * queue with inactive HpBar prefab instances. PullHpBar takes one from the queue, scales it to the
 * character size and tracks it as in use. PushHpBar returns a bar to the queue. Awake registers
 * this instance with GameManager before Init is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HpBarManager : MonoBehaviour
{
    public Queue<GameObject> m_FreeHpBarList = new Queue<GameObject>();
    public List<GameObject> m_CurrentHpBarList = new List<GameObject>();

    private float m_MinX = 2.5f;
    private float m_MinY = 0.25f;

    private void Awake()
    {
        GameManager.Instance.m_HpBarManager = this;
    }

    public void Init(int amount)
    {
        for (int i=0;i<amount;i++)
        {
            GameObject go = Instantiate(SpriteManager.Instance.GetPrefabByName("HpBar"));
            // This starting scale is always replaced when the bar is pulled.
            go.transform.localScale = new Vector3(2.5f, 0.2f, 1f);
            go.gameObject.SetActive(false);
            m_FreeHpBarList.Enqueue(go);
        }
    }

    public GameObject PullHpBar(CharacterSize cs)
    {
        return PullHpBar((int)cs);
    }

    public GameObject PullHpBar(int size)
    {
        // Dequeue throws an InvalidOperationException when the pool is empty, so Init must have
        // created enough bars beforehand.
        GameObject go = m_FreeHpBarList.Dequeue();
        // Width grows by 0.5 per size step, and size 3 gets an extra 1. Size 2 gives x = 3.5 and y
        // = 0.35, and size 3 gives x = 5 and y = 0.4.
        float x = m_MinX + 0.5f * size;
        if(size == 3)
        {
            x += 1;
        }
        float y = m_MinY + 0.05f * size;
        // Z is set to the same value as the width.
        go.transform.localScale = new Vector3(x, y, x);
        go.SetActive(true);

        m_CurrentHpBarList.Add(go);
        return go;
    }

    public void PushHpBar(GameObject go)
    {
        // The queue accepts whatever is pushed, so a bar pushed twice is later handed out twice.
        m_FreeHpBarList.Enqueue(go);
        go.gameObject.SetActive(false);
        // List.Remove just returns false if the bar is not tracked.
        m_CurrentHpBarList.Remove(go);
    }
}
