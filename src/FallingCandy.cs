/*
 * Moves the candy down to local y -300 over a random 0.5 to 2 seconds at constant speed while it
 * spins, then destroys it when the move completes.
 */
using UnityEngine;
using System.Collections;

public class FallingCandy : MonoBehaviour
{
	
	float speed;
	
	float randomRotationAngle;
	
	Hashtable animationOptions;
	
	void Start ()
	{
		animationOptions = new Hashtable ();
		animationOptions.Add ("y", -300f);		
		animationOptions.Add ("islocal", true);
		animationOptions.Add ("time", Random.Range (0.5f, 2f));
		animationOptions.Add ("easetype", iTween.EaseType.linear);
		animationOptions.Add ("oncomplete", "CompleteAnimation");
		animationOptions.Add ("oncompletetarget", gameObject);
		iTween.MoveTo (gameObject, animationOptions);
		// Spin rate in degrees per second, applied each frame in Update.
		randomRotationAngle = Random.Range (-180f, 180f);
	}

	void Update ()
	{
		transform.Rotate (0f, 0f, randomRotationAngle * Time.deltaTime);
	}
	
	void CompleteAnimation ()
	{
		Destroy (gameObject);
	}
}
