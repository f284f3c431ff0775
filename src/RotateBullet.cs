/*
 * Spins its transform every frame about rotateVector, in local or world space as chosen.
 */
using UnityEngine;

public class RotateBullet : MonoBehaviour
{

    public enum spaceEnum { Local, World };
    public spaceEnum rotateSpace;
    [Header("Rotate axises by degrees per second")]
    public Vector3 rotateVector = Vector3.up;
    /// <summary>
    /// Multiplies rotateVector, so the default (0, 1, 0) turns 1000 degrees per second about Y.
    /// </summary>
    private float m_RotateSpeed = 1000f;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (rotateSpace == RotateBullet.spaceEnum.Local)
            transform.Rotate(rotateVector * Time.deltaTime * m_RotateSpeed);
        if (rotateSpace == RotateBullet.spaceEnum.World)
            transform.Rotate(rotateVector * Time.deltaTime * m_RotateSpeed, Space.World);
    }
}
