using UnityEngine;

public class PoolManaged : OptimizedGameObject
{
	public string poolName = "Default";	// name of the owner prefab pool
	public int instanceCount = 1; // each instance spawned by the prefab has its own number, from 0 to instance count - 1
	[System.NonSerialized]
	public float spawnTime;
	public						bool							reparentOnDespawn = true;			// reparent to the pool holder or not
	[System.NonSerialized]
	public						PrefabPool						prefabPool;							// the prefab pool the object spawned or to be despawned with
	
	// you may set these callbacks
	public						SimpleDelegate					instantiateDelegate;				// callback invoked after instantiation
	public						SimpleDelegate					spawnDelegate;						// callback invoked after spawn
	public						SimpleDelegate					despawnDelegate;					// callback invoked before despawn

	[System.NonSerialized]
	public GameplayData.Spawner spawner;
	[System.NonSerialized]
	public int waypointIndex;

	// despawn the object without having to fetch PrefabPool
	public void Despawn()
	{
		// Stops coroutines and pending Invoke calls so nothing from this use runs after the next
		// spawn. Scripts on inactive children are not reached.
		MonoBehaviour[] monos = GetComponentsInChildren<MonoBehaviour>();
		for(int i = 0; i < monos.Length; ++i)
		{
			monos[i].StopAllCoroutines();
			monos[i].CancelInvoke();
		}
		// prefabPool is not serialized and must have been set before this call.
		prefabPool.Despawn(this);
	}
	
}
