/*
 * Each frame moves M1 right and M2 left at 2 units per second.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public Transform M1;
    public Transform M2;
    void Update()
    {
        float speed = 2;
        M1.position += new Vector3(speed * Time.deltaTime, 0);
        M2.position += new Vector3(-speed * Time.deltaTime, 0);
    }
}
