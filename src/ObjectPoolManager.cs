using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of inactive copies for each prefab. Copies destroyed with their scene read as null and are
/// dropped.
/// </summary>
public static class ObjectPoolManager
{
	private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	private static Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();

	private static List<GameObject> Pool(GameObject prefab)
	{
		if (!pools.ContainsKey(prefab))
			pools[prefab] = new List<GameObject>();
		pools[prefab].RemoveAll(copy => copy == null);
		return pools[prefab];
	}

	/// <summary>
	/// Reuses a waiting copy, placed and activated, or instantiates a new one.
	/// </summary>
	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> pool = Pool(prefab);
		if (pool.Count == 0)
		{
			GameObject copy = (GameObject)Object.Instantiate(prefab, position, rotation);
			prefabOfCopy[copy] = prefab;
			return copy;
		}
		GameObject pooled = pool[pool.Count - 1];
		pool.RemoveAt(pool.Count - 1);
		pooled.transform.position = position;
		pooled.transform.rotation = rotation;
		pooled.SetActive(true);
		return pooled;
	}

	/// <summary>
	/// True when no copy waits, so that the next CreatePooled makes a new one.
	/// </summary>
	public static bool PoolIsEmpty(GameObject prefab)
	{
		return Pool(prefab).Count == 0;
	}

	public static void DestroyPooled(GameObject obj)
	{
		obj.SetActive(false);
		Pool(prefabOfCopy[obj]).Add(obj);
	}

	public static void RescaleObjectsInPool(GameObject prefab, Vector3 scale)
	{
		foreach (GameObject copy in Pool(prefab))
		{
			copy.transform.localScale = scale;
		}
	}
}
