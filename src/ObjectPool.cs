using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Reuses copies of a prefab: a copy that has gone inactive is handed out again.</summary>
public class ObjectPool : Singleton<ObjectPool>
{
	private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static void PoolCheck()
	{
		if (Instance != null) Instance.CheckInstance();
	}

	public static GameObject GetGameObject(GameObject prefab)
	{
		List<GameObject> pool;
		if (!Instance.pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			Instance.pools.Add(prefab, pool);
		}
		pool.RemoveAll(obj => obj == null);
		var copy = pool.FirstOrDefault(obj => !obj.activeSelf);
		if (copy == null)
		{
			copy = Instantiate(prefab, Instance.transform);
			pool.Add(copy);
		}
		copy.SetActive(true);
		return copy;
	}

	/// <summary>Destroys every pooled copy, one a frame.</summary>
	public IEnumerator IAllRemove()
	{
		var copies = pools.Values.SelectMany(pool => pool).ToList();
		pools.Clear();
		foreach (var copy in copies)
		{
			if (copy == null) continue;
			Destroy(copy);
			yield return null;
		}
	}
}
