using UnityEngine;
using System.Collections.Generic;

public class BulletManager : MonoSingleton<BulletManager> 
{

  List<Bullet> activeBullets = new List<Bullet>();

	void Update () 
  {
    List<Bullet> bulletsToDelete = new List<Bullet>();

    foreach (Bullet bullet in activeBullets)
    {
      // Check the distance
      if (bullet.travelledDistance < bullet.maxDistance)
      {
        float distanceDelta = Time.deltaTime * bullet.speed;
        // Stores the pre-move position so the collision ray covers exactly this frame's travel.
        bullet.lastPosition = bullet.cachedTransform.position;
        bullet.travelledDistance += distanceDelta;
        // move it
        bullet.cachedTransform.Translate(Vector3.forward * distanceDelta);

        // Checked after the move, so a fast bullet cannot pass a collider between frames.
        CheckBulletCollisions(bullet);
      }
      else
      {
        // queue it to delete it
        bulletsToDelete.Add(bullet);
      }


    }
    //Delete all queued bullets
    for (int j = 0; j < bulletsToDelete.Count; j++)
    {
	  if(bulletsToDelete[j].prefabToSpawnOnImpact != null)
	  {
		SpawnBulletPrefabOnImpact(bulletsToDelete[j]);
	  }
      activeBullets.Remove(bulletsToDelete[j]);
      // Returned to its pool rather than destroyed, so the same object can be fired again.
      bulletsToDelete[j].cachedPoolManaged.Despawn();
    }

  }

  /// <summary>
  /// Spawns the bullet prefab on impact.
  /// This is used when a projectile hit something for e.g. an explosion effect.
  /// </summary>
  /// <param name="bullet">Bullet.</param>
  void SpawnBulletPrefabOnImpact(Bullet bullet)
  {
	// Spawn the prefab from its pool at the bullet's position without rotation
	PoolManager.Pools[bullet.prefabToSpawnOnImpact.poolName].SpawnAt(bullet.prefabToSpawnOnImpact.gameObject, bullet.transform.position, Quaternion.identity);
  }

  public void AddBullet(Bullet bullet)
  {
    activeBullets.Add(bullet);
  }

  private void CheckBulletCollisions(Bullet bullet)
  {
    float distance = Vector3.Distance(bullet.lastPosition, bullet.cachedTransform.position);
    Vector3 direction = bullet.cachedTransform.position - bullet.lastPosition;

    // RaycastAll reports every collider on the path, so one bullet can hit several targets in a
    // frame.
    RaycastHit[] hits = Physics.RaycastAll(bullet.lastPosition, direction, distance);
    for (int i = 0; i < hits.Length; i++)
    {
      // Skips the shooter so a bullet never hits whoever fired it.
      if(hits[i].collider.gameObject != bullet.owner)
      {
        // Set before each message so the receiver reads the point of its own hit.
        bullet.collisionPoint = hits[i].point;
        hits[i].collider.SendMessage("OnBulletHit", bullet, SendMessageOptions.DontRequireReceiver);
      }

    }
  }
}
