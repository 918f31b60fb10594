// Stand-in for the Advanced Pooling System asset: pools clones of the prefab named by each item type (a blank
// placeholder here) and reuses the inactive ones.
using System.Collections.Generic;
using UnityEngine;

public class PoolingSystem : MonoBehaviour
{
	static PoolingSystem _instance;

	readonly Dictionary<string, List<GameObject>> _pools = new Dictionary<string, List<GameObject>>();
	readonly HashSet<GameObject> _pooled = new HashSet<GameObject>();

	public static PoolingSystem Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = new GameObject("PoolingSystem").AddComponent<PoolingSystem>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public GameObject InstantiateAPS(string itemType)
	{
		GameObject item = FindInactive(itemType);
		if (item == null)
			return AddToPool(itemType, Instantiate(Resources.Load<GameObject>(itemType)));
		item.SetActive(true);
		return item;
	}

	public GameObject InstantiateAPS(string itemType, Vector3 pos, Quaternion rot)
	{
		GameObject item = FindInactive(itemType);
		if (item == null)
			return AddToPool(itemType, (GameObject)Instantiate(Resources.Load<GameObject>(itemType), pos, rot));
		item.transform.position = pos;
		item.transform.rotation = rot;
		item.SetActive(true);
		return item;
	}

	/// <summary>Puts a clone back into its pool; false when the object is not pooled.</summary>
	internal bool Release(GameObject item)
	{
		if (!_pooled.Contains(item))
			return false;
		item.SetActive(false);
		return true;
	}

	GameObject FindInactive(string itemType)
	{
		List<GameObject> pool;
		if (!_pools.TryGetValue(itemType, out pool))
			return null;
		// Clones left in a scene that was unloaded are gone.
		if (pool.RemoveAll(item => !item) > 0)
			_pooled.RemoveWhere(item => !item);
		return pool.Find(item => !item.activeSelf);
	}

	GameObject AddToPool(string itemType, GameObject item)
	{
		List<GameObject> pool;
		if (!_pools.TryGetValue(itemType, out pool))
			_pools.Add(itemType, pool = new List<GameObject>());
		pool.Add(item);
		_pooled.Add(item);
		return item;
	}
}

public static class PoolingSystemExtensions
{
	/// <summary>Deactivates a pooled clone back into its pool, or destroys an object that is not pooled.</summary>
	public static void DestroyAPS(this GameObject obj)
	{
		if (!PoolingSystem.Instance.Release(obj))
			Object.Destroy(obj);
	}
}
