/*
 * Spawns count copies of objectToSpawn once at Start, each at a random offset within plus or minus
 * spawnBoxSize on every axis and a random yaw from 0 to 180 degrees.
 */
using UnityEngine;

public class GenericSpawner : MonoBehaviour
{
	public GameObject	objectToSpawn;
	public Vector3		spawnBoxSize;

	public int			count;

	void Start()
	{
		for (int i = 0; i < count; i++)
		{
			GameObject newGuy = Instantiate(objectToSpawn) as GameObject;

			// Physics objects are placed with their collider off and their body asleep, and the
			// collider is switched back on afterwards.
			if (newGuy.rigidbody != null)
			{
				newGuy.collider.enabled = false;
				newGuy.rigidbody.Sleep();
			}

			newGuy.transform.position = transform.position + new Vector3(Random.Range(-spawnBoxSize.x, spawnBoxSize.x),
																		 Random.Range(-spawnBoxSize.y, spawnBoxSize.y),
																		 Random.Range(-spawnBoxSize.z, spawnBoxSize.z));
			newGuy.transform.localEulerAngles = new Vector3(0, Random.value * 180, 0);

			if (newGuy.rigidbody != null)
				newGuy.collider.enabled = true;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(transform.position, spawnBoxSize * 2);
	}

}
