/*
 * Loads a fixed set of particle effect, collectable and GUI prefabs from Resources once, keeps
 * them in static fields so any code can reach them through the class, and registers a pool for
 * each. The GetInstance overloads then spawn from the pool keyed by the prefab's poolName, either
 * at the origin with no rotation or at a given position and rotation. The static fields are filled
 * only when this component's Awake runs, so reads before that see null.
 */
using UnityEngine;

/// <summary>
/// Class used to keep the prefabs of different objects loaded preventing them from being loaded multiple times
/// </summary>
public class PrefabManager : MonoSingleton<PrefabManager> {
	/// <summary>
	/// Each field is assigned once in Awake from a fixed Resources path; collectables are paired
	/// with their grab effects, such as candy10Prefab with candy10GrabEffectPrefab.
	/// </summary>
	public static PoolManaged heroTrailPrefab;
	public static PoolManaged heroGrabEffectPrefab;
	public static PoolManaged spawnEffectPrefab;
	public static PoolManaged heroDespawnEffectPrefab;
	public static PoolManaged enemyDespawnEffectPrefab;
	public static PoolManaged hazardSpawnEffectPrefab;
	public static PoolManaged hitEffectPrefab;
	
	public static PoolManaged candyPrefab;
	public static PoolManaged candyGrabEffectPrefab;
	public static PoolManaged candy10Prefab;
	public static PoolManaged candy10GrabEffectPrefab;
	public static PoolManaged candy25Prefab;
	public static PoolManaged candy25GrabEffectPrefab;
	public static PoolManaged candy50Prefab;
	public static PoolManaged candy50GrabEffectPrefab;
	public static PoolManaged energyPrefab;
	public static PoolManaged energyGrabEffectPrefab;
	public static PoolManaged butterflyPrefab;
	public static PoolManaged butterflyGrabPrefab;
	public static PoolManaged treasureGrabEffectPrefab;
	
	/// <summary>
	/// A GUI prefab loaded from the Prefabs/GUI folder but pooled the same way as the effects.
	/// </summary>
	public static PoolManaged pointsLabelPrefab;
	
	/// <summary>
	/// Initializes the prefab loading
	/// </summary>
	private void Awake() {
		// Resources.Load returns null when no PoolManaged asset sits at the given path, so a
		// renamed or moved asset leaves its field null.
		heroTrailPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Hero Trail");
		heroGrabEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Hero Grab Effect");
		spawnEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Character Spawn");
		heroDespawnEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Hero Despawn");
		enemyDespawnEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Enemy Despawn");
		hazardSpawnEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Hazard Spawn");
		hitEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Hit");
		
		candyPrefab = Resources.Load<PoolManaged>("Prefabs/Collectables/Candy");
		candyGrabEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Candy Grab Effect");
		candy10Prefab = Resources.Load<PoolManaged>("Prefabs/Collectables/Candy10");
		candy10GrabEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Candy10 Grab Effect");
		candy25Prefab = Resources.Load<PoolManaged>("Prefabs/Collectables/Candy25");
		candy25GrabEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Candy25 Grab Effect");
		candy50Prefab = Resources.Load<PoolManaged>("Prefabs/Collectables/Candy50");
		candy50GrabEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Candy50 Grab Effect");
		energyPrefab = Resources.Load<PoolManaged>("Prefabs/Collectables/Energy");
		energyGrabEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Energy Grab Effect");
		butterflyPrefab = Resources.Load<PoolManaged>("Prefabs/Collectables/Butterfly");
		butterflyGrabPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Butterfly Grab Effect");
		treasureGrabEffectPrefab = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Treasure Grab Effect");
		
		pointsLabelPrefab = Resources.Load<PoolManaged>("Prefabs/GUI/Points Label");
		
		// Pools are set up after all loads, one per prefab, so that GetInstance can later find
		// each one by its poolName.
		PoolManager.InitializePoolAndIntancesForPrefab(heroTrailPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(heroGrabEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(spawnEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(heroDespawnEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(enemyDespawnEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(hazardSpawnEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(hitEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candyPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candyGrabEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candy10Prefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candy10GrabEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candy25Prefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candy25GrabEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candy50Prefab);
		PoolManager.InitializePoolAndIntancesForPrefab(candy50GrabEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(butterflyPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(butterflyGrabPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(energyPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(energyGrabEffectPrefab);
		PoolManager.InitializePoolAndIntancesForPrefab(treasureGrabEffectPrefab);
		
		PoolManager.InitializePoolAndIntancesForPrefab(pointsLabelPrefab);
	}
	
	/// <summary>
	/// Returns an instance of a pool managed prefab
	/// </summary>
	/// <returns>
	/// The instance.
	/// </returns>
	/// <param name='pm'>
	/// the prefab to spawn
	/// </param>
	public static PoolManaged GetInstance(PoolManaged pm) {
		// With no position given, the instance spawns at the origin with identity rotation, and
		// callers move it afterwards if needed. The pool must already exist under pm.poolName, as
		// Awake arranges for the prefabs it loads.
		return PoolManager.Pools[pm.poolName].SpawnAt(pm.gameObject, Vector3.zero, Quaternion.identity);
	}
	
	/// <summary>
	/// Returns an instance of a pool managed prefab
	/// </summary>
	/// <returns>
	/// The instance.
	/// </returns>
	/// <param name='pm'>
	/// The prefab to spawn
	/// </param>
	/// <param name='position'>
	/// The desired position of the prefab
	/// </param>
	/// <param name='rotation'>
	/// The desired rotation of the prefab
	/// </param>
	public static PoolManaged GetInstance(PoolManaged pm, Vector3 position, Quaternion rotation) {
		// Uses the same pool lookup as the single-argument overload, but the pool's SpawnAt places
		// the instance instead of the caller.
		return PoolManager.Pools[pm.poolName].SpawnAt(pm.gameObject, position, rotation);
	}
}
