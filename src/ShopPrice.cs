/*
 * Holds a price array and a diamond price array for one level; the diamond array is set
 * separately.
 */
using UnityEngine;

public class ShopPrice {
    public int m_ID;
    public int m_Level;
    public int[] m_Price;
    public int[] m_DiamondPrice;

    public void init(int _Level, int[] _Price)
    {
        // Stores the array reference, so later changes by the caller show here too.
        m_Level = _Level;
        m_Price = _Price;
    }

    public void SetDiamondPrice( int[] _diamondPrice)
    {
        m_DiamondPrice = _diamondPrice;
    }
}
