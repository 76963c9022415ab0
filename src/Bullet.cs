/*
 * Projectile settings plus runtime-only flight state (range, distance travelled, positions, owner)
 * that Unity does not serialize.
 */
using UnityEngine;

public class Bullet : OptimizedGameObject
{
	public int damage = 1;
	public float speed = 1f;
	public PoolManaged prefabToSpawnOnImpact;
	public bool spawnAtEnd;
	[System.NonSerialized]
	public float maxDistance;
	[System.NonSerialized]
	public float travelledDistance;
	[System.NonSerialized]
	public Vector3 lastPosition;
	[System.NonSerialized]
	public Vector3 collisionPoint;
	[System.NonSerialized]
	public GameObject owner;

	public void Consume ()
	{
		// Equalising the two distances marks the range as spent.
		travelledDistance = maxDistance;
	}
}
