using System.Collections.Generic;
using UnityEngine;

// Weighted random pick: an item with weight w is drawn with chance w / total. Weights of zero or
// less are never drawn; an empty table gives the default value.
public class ChanceTable<T>
{
    private List<T> m_Items = new List<T>();
    private List<int> m_Weights = new List<int>();
    private int m_TotalWeight;

    public void addItem(T item, int weight)
    {
        if (weight < 0)
        {
            weight = 0;
        }
        m_Items.Add(item);
        m_Weights.Add(weight);
        m_TotalWeight += weight;
    }

    public void clearTable()
    {
        m_Items.Clear();
        m_Weights.Clear();
        m_TotalWeight = 0;
    }

    public T GetRandomItem()
    {
        if (m_TotalWeight <= 0)
        {
            return default(T);
        }
        int roll = Random.Range(0, m_TotalWeight);
        for (int i = 0; i < m_Items.Count; i++)
        {
            if (roll < m_Weights[i])
            {
                return m_Items[i];
            }
            roll -= m_Weights[i];
        }
        return m_Items[m_Items.Count - 1];
    }
}
