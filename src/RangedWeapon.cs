/*
 * Ranged weapon that fires pooled bullets at a target, passing on its owner, range and damage.
 */
using UnityEngine;

public class RangedWeapon : WeaponBase 
{
	public Bullet bulletPrefab;

	public override EWeaponType type { get { return EWeaponType.Ranged; } }

	void Awake () 
	{
		// Prepares the bullet pool up front, so Shoot can look it up by the prefab's poolName.
		PoolManager.InitializePoolAndIntancesForPrefab(bulletPrefab.GetComponent<PoolManaged>());
	}

	public void Shoot (Vector3 targetPosition) 
	{
		var instance = PoolManager.Pools[bulletPrefab.GetComponent<PoolManaged>().poolName].SpawnAt(bulletPrefab.gameObject, cachedTransform.position, Quaternion.LookRotation(targetPosition-cachedTransform.position)).GetComponent<Bullet>();
		instance.travelledDistance = 0f;
		// Bullets fly up to 1.5 times the range, so range 4 gives 6.
		instance.maxDistance = range * 1.5f;
		instance.owner = owner;
		// Truncated to an int, so damage 2.9 becomes 2.
		instance.damage = (int)damage;
		MonoSingleton<BulletManager>.Instance.AddBullet(instance);
	}
}
