using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Instances of one or more prefabs, each kept inactive under the pool's holder object while free.
/// Spawning reuses a free instance of the same prefab and instantiates one only when none is left.
/// </summary>
public class PrefabPool
{
	private class Slot
	{
		public GameObject prefab;
		public PoolManaged instance;
		public bool free;
	}

	private string name;
	private Transform _holder;
	private List<Slot> slots = new List<Slot>();

	public PrefabPool(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Parent of the free instances. It belongs to the scene, so it is made again after a load.
	/// </summary>
	private Transform holder
	{
		get
		{
			if(_holder == null)
			{
				_holder = new GameObject("Pool " + name).transform;
			}
			return _holder;
		}
	}

	/// <summary>
	/// Instantiates free instances of the prefab until the pool holds count of them.
	/// </summary>
	public void Preallocate(GameObject prefab, int count)
	{
		DropDestroyed();
		for(int existing = slots.FindAll(s => s.prefab == prefab).Count; existing < count; existing++)
		{
			Slot slot = Create(prefab);
			slot.free = true;
			slot.instance.gameObject.SetActive(false);
			if(slot.instance.reparentOnDespawn)
			{
				slot.instance.cachedTransform.parent = holder;
			}
		}
	}

	/// <summary>
	/// Takes a free instance of the prefab (or a new one), places it at the root of the scene with
	/// the prefab's scale, activates it and calls its spawn delegate. Callers set spawner, waypoint
	/// and parent afterwards.
	/// </summary>
	public PoolManaged SpawnAt(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		DropDestroyed();
		Slot slot = slots.Find(s => s.free && s.prefab == prefab);
		if(slot == null)
		{
			Debug.LogWarning("Pool " + name + " has no free instance of " + prefab.name + ", instantiating one");
			slot = Create(prefab);
		}
		slot.free = false;

		PoolManaged instance = slot.instance;
		Transform instanceTransform = instance.cachedTransform;
		instanceTransform.parent = null;
		instanceTransform.position = position;
		instanceTransform.rotation = rotation;
		instanceTransform.localScale = prefab.transform.localScale;
		instance.gameObject.SetActive(true);
		// Enemies hold their first attack for a while after this time.
		instance.spawnTime = Time.time;
		if(instance.spawnDelegate != null)
		{
			instance.spawnDelegate();
		}
		return instance;
	}

	/// <summary>
	/// Returns a spawned instance to the pool.
	/// </summary>
	public void Despawn(PoolManaged instance)
	{
		Slot slot = slots.Find(s => s.instance == instance);
		if(slot == null)
		{
			return;
		}
		slot.free = true;
		if(instance.despawnDelegate != null)
		{
			instance.despawnDelegate();
		}
		instance.gameObject.SetActive(false);
		if(instance.reparentOnDespawn)
		{
			instance.cachedTransform.parent = holder;
		}
	}

	private Slot Create(GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Slot slot = new Slot();
		slot.prefab = prefab;
		slot.instance = go.GetComponent<PoolManaged>();
		slot.instance.prefabPool = this;
		slots.Add(slot);
		return slot;
	}

	/// <summary>
	/// Forgets instances a scene load (or anything else) destroyed.
	/// </summary>
	private void DropDestroyed()
	{
		slots.RemoveAll(s => s.instance == null);
	}
}
