/*
 * Scrolls a mesh's texture offset upward each frame by m_BackgroundSpeed times frame time.
 */
using UnityEngine;


public class BackgroundPlane : MonoBehaviour
{
	public MeshRenderer m_BackgroundMesh;

	public float m_BackgroundSpeed = 10f;

	void Update()
	{
		Vector2 pos = m_BackgroundMesh.material.mainTextureOffset;
		pos.y = pos.y + (Time.deltaTime * m_BackgroundSpeed);
		m_BackgroundMesh.material.mainTextureOffset = pos;
	}
}
