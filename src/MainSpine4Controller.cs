/*
 * Returns the world positions of the two assigned gun transforms, right and left, so bullets can
 * be spawned at them.
 */
using UnityEngine;

public class MainSpine4Controller : MonoBehaviour {
	public Transform Gun_R;
	public Transform Gun_L;

	public Vector3 GetGunRightPos ()
	{
		return Gun_R.position;
	}

	public Vector3 GetGunLeftPos ()
	{
		return Gun_L.position;
	}
}
