using System.Collections.Generic;
using UnityEngine;

// Content of a vertical scroll view: stacks its active children from the top, one under another,
// and sizes itself to hold them. Children in the ignore list are left out of the layout.
public class UIScrollContent : MonoBehaviour
{
    public float m_Spacing = 10f;
    public float m_PaddingTop = 0f;

    private List<GameObject> m_IgnoreList = new List<GameObject>();

    public void AddIgnoreList(GameObject go)
    {
        if (!m_IgnoreList.Contains(go))
        {
            m_IgnoreList.Add(go);
        }
    }

    void LateUpdate()
    {
        float y = -m_PaddingTop;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf || m_IgnoreList.Contains(child.gameObject))
            {
                continue;
            }
            RectTransform rect = child as RectTransform;
            float height = rect != null ? rect.sizeDelta.y : 0f;
            child.localPosition = new Vector3(child.localPosition.x, y - height * 0.5f, child.localPosition.z);
            y -= height + m_Spacing;
        }
        RectTransform content = transform as RectTransform;
        if (content != null)
        {
            content.sizeDelta = new Vector2(content.sizeDelta.x, -y);
        }
    }
}
