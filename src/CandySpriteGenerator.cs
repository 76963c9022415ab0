/*
 * Spawns one falling candy when animate is set, then clears the flag, so each set produces exactly
 * one candy.
 */
using UnityEngine;

public class CandySpriteGenerator : MonoBehaviour
{
	public GameObject candyPrefab;	
	public bool animate;


	void Update ()
	{
		if (animate) {			
			GenerateCandy ();
			animate = false;
		}
	}	
	
	public void GenerateCandySprites (int candyTotal)
	{


	}

	public void GenerateCandy ()
	{
		GameObject fallingCandy = Instantiate (candyPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		fallingCandy.transform.parent = transform;
		float randomScale = Random.Range (1f, 3f);
		fallingCandy.transform.localScale = new Vector3 (randomScale, randomScale, 1f);
		float randomX = Random.Range (-0.3f, 0.3f);
		// This is set after parenting, so it is a world position: up to 0.3 units either side of
		// the generator, at height 0.5.
		fallingCandy.transform.position = new Vector3 (transform.position.x + randomX, 0.5f, 0f);
	}
	

}
