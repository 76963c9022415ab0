using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The prefab pools, by pool name. Pools are static and outlive scenes; their instances and holder
/// objects do not, and each pool drops what a scene load destroyed the next time it is used.
/// </summary>
public static class PoolManager
{
	public static readonly PoolTable Pools = new PoolTable();

	/// <summary>
	/// Creates the prefab's pool if needed and fills it up to the prefab's instanceCount. Calling it
	/// again for the same prefab adds nothing.
	/// </summary>
	public static void InitializePoolAndIntancesForPrefab(PoolManaged prefab)
	{
		Pools[prefab.poolName].Preallocate(prefab.gameObject, prefab.instanceCount);
	}

	public class PoolTable
	{
		private Dictionary<string, PrefabPool> pools = new Dictionary<string, PrefabPool>();

		/// <summary>
		/// A pool that was never initialised is created empty here, so spawning from it still works.
		/// </summary>
		public PrefabPool this[string poolName]
		{
			get
			{
				PrefabPool pool;
				if(!pools.TryGetValue(poolName, out pool))
				{
					pool = new PrefabPool(poolName);
					pools.Add(poolName, pool);
				}
				return pool;
			}
		}
	}
}
