/*
 * Turns the chosen difficulty into a point value: the enum value plus one.
 */
using UnityEngine;

public class EndlessConfig : MonoBehaviour
{
    public DifficultMode m_DificultMode;
    public int GetPoint()
    {
        return (int)m_DificultMode + 1;
    }
}
