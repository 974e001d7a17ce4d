using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of instances, kept per prefab (its CacheId). An instance comes out active and named like
/// its prefab; one put back is deactivated until a Get takes it again.
/// </summary>
public class InstancesCache
{
	readonly Dictionary<string, List<Cacheable>> _pools = new Dictionary<string, List<Cacheable>>();
	readonly Dictionary<Cacheable, Cacheable> _prefabs = new Dictionary<Cacheable, Cacheable>();
	readonly HashSet<Cacheable> _cached = new HashSet<Cacheable>();

	public InstancesCache(string name)
	{
	}

	public T Get<T>(T prefab) where T : Cacheable
	{
		return Get<T>((Cacheable)prefab);
	}

	public T Get<T>(Cacheable prefab) where T : Cacheable
	{
		if (prefab == null)
			throw new System.ArgumentNullException("prefab");

		List<Cacheable> pool;
		if (_pools.TryGetValue(prefab.CacheId, out pool))
		{
			for (var i = pool.Count - 1; i >= 0; i--)
			{
				var item = pool[i];
				if (item == null)
				{
					// Destroyed with the scene it belonged to.
					pool.RemoveAt(i);
					_cached.Remove(item);
					_prefabs.Remove(item);
				}
				else if (item is T)
				{
					pool.RemoveAt(i);
					_cached.Remove(item);
					item.name = prefab.name;
					item.gameObject.SetActive(true);
					return (T)item;
				}
			}
		}

		var instance = ((GameObject)Object.Instantiate(prefab.gameObject)).GetComponent<T>();
		instance.name = prefab.name;
		_prefabs[instance] = prefab;
		instance.gameObject.SetActive(true);
		return instance;
	}

	public void Put(Cacheable instance)
	{
		if (instance == null || _cached.Contains(instance))
			return;

		instance.gameObject.SetActive(false);

		Cacheable prefab;
		var key = _prefabs.TryGetValue(instance, out prefab) && prefab != null ? prefab.CacheId : instance.CacheId;
		List<Cacheable> pool;
		if (!_pools.TryGetValue(key, out pool))
			_pools[key] = pool = new List<Cacheable>();
		pool.Add(instance);
		_cached.Add(instance);
	}

	public bool IsCached(Cacheable instance)
	{
		return _cached.Contains(instance);
	}
}
