using UnityEngine;

public class Castest : MonoBehaviour {

	public LayerMask m_LayerMask;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Casts straight up for 50 units every frame and logs every collider on the mask, not just
		// the first.
		Vector3 sc = Vector3.up;
		sc.z = 0;
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, sc, 50f, m_LayerMask);

		for (int i = 0; i<hits.Length ; i++)
		{
			Debug.Log("Name " + hits[i].collider.gameObject.name);
		}
	}
}
