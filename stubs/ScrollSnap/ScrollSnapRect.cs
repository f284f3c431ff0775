// Stand-in for the UI ScrollSnapRect component (paged scroll view): keeps its starting page and snap callback; nothing scrolls here.
using System;
using UnityEngine;

public class ScrollSnapRect : MonoBehaviour
{
    public int startingPage = 0;
    public Action<int> m_SnapCallback;
}
