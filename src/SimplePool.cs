/*
 * Reuses prefab instances in named pools so objects are recycled instead of created and destroyed
 * over and over. Preload creates a pool under a name and warms it by spawning and then despawning
 * the requested count. Spawn takes an inactive instance or makes a new one tagged with a
 * PoolMember that links back to its pool. Despawn uses that tag to return the object, and destroys
 * objects that have none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class SimplePool {
	private const int DEFAULT_POOL_SIZE = 3;

	static Transform m_sRoot = null;
	static Dictionary<string, Pool> pools;

	static void Init (GameObject prefab = null, int qty = DEFAULT_POOL_SIZE, string name = "") {
		if (pools == null) {
			pools = new Dictionary<string, Pool>();
		}
		// An existing name keeps its first prefab; a repeated Preload only warms the pool further.
		if (prefab != null && !pools.ContainsKey (name)) {
			pools[name] = new Pool (prefab, qty);
		}
	}

	public static void Preload(GameObject prefab, int qty = 1, string name = "default") {
		Init (prefab, qty, name);

		GameObject[] obj = new GameObject[qty];
		for (int i = 0; i < qty; ++i) {
			obj[i] = Spawn(name, Vector3.zero, Quaternion.identity);
		}
		for (int i = 0; i < qty; ++i) {
			Despawn(obj[i]);
		}
	}

	public static GameObject Spawn(string name, Vector3 pos, Quaternion rot) {
		// Throws if no pool was made under this name, since it indexes the table directly.
		return pools [name].Spawn (pos, rot, name);
	}

	public static bool IsHasPool(string name)
	{
		return pools != null && pools.ContainsKey (name);
	}

	public static void Despawn(GameObject obj) {
		PoolMember pm = obj.GetComponent<PoolMember> ();
		if (pm == null) {
			GameObject.Destroy (obj);
		} else {
			pm.myPool.Despawn (obj);
		}
	}

	public static void Release () {
		if (pools == null || pools.Count == 0)
			return;
		foreach (KeyValuePair<string, Pool> pool in pools) {
			pool.Value.Release ();
		}
		pools.Clear ();
	}

	/// <summary>
	/// Destroys only the pool's inactive objects; spawned ones stay in the scene.
	/// </summary>
	public static void Release(string name){
		if (pools.ContainsKey (name)) {
			foreach (KeyValuePair<string, Pool> pool in pools) {
				if (pool.Key == name) {
					pool.Value.Release ();
				}
			}
			pools.Remove (name);
		}
	}

	static Transform GetRootGameObject() {
		if (m_sRoot == null) {
			GameObject obj = new GameObject();
			obj.name = "PoolingRoot";
			m_sRoot = obj.transform;
		}
		return m_sRoot;
	}



	private class Pool {
		int nextId = 1;
		Stack<GameObject> inactive;
		GameObject prefab;

		public Pool(GameObject prefab, int initialQty) {
			this.prefab = prefab;
			inactive = new Stack<GameObject> (initialQty);
		}

		public GameObject Spawn(Vector3 pos, Quaternion rot, string name) {
			GameObject obj;
			if (inactive.Count == 0) {
				obj = GameObject.Instantiate (prefab, pos, rot);
				// New instances are numbered per pool, such as "Coin (1)", then "Coin (2)".
				obj.name = prefab.name + " (" + (nextId++) + ")";
				obj.AddComponent<PoolMember> ().myPool = this;
			} else {
				obj = inactive.Pop ();
				// An entry destroyed elsewhere while parked comes back as null, so it is skipped
				// and the next one is tried.
				if (obj == null) {
					return Spawn (pos, rot, name);
				}
			}
			obj.transform.position = pos;
			obj.transform.rotation = rot;
			obj.SetActive (true);

			return obj;
		}

		public void Despawn(GameObject obj) {
			obj.SetActive (false);

			if (inactive.Count > 0) {
				GameObject popped = inactive.Pop ();
				inactive.Push (popped);
			}

			inactive.Push (obj);
		}

		public void Release() {
			while (inactive.Count > 0) {
				GameObject obj = inactive.Pop ();
				GameObject.Destroy (obj);
			}
			inactive.Clear ();
		}
	}

	private class PoolMember : MonoBehaviour {
		public Pool myPool;
	}
}
