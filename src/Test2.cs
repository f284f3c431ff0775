/*
 * Moves toward m_Target at 2 units per second each frame and logs its own name when a 2D trigger
 * is entered.
 */
using UnityEngine;

public class Test2 : MonoBehaviour
{
    public Transform m_Target;
    void Update()
    {
        Vector3 dist = m_Target.position - transform.position;
        transform.position += dist.normalized * 2 * Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("Impact " + gameObject.name);
    }
}
