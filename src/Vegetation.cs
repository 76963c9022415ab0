/*
 * Makes a plant wobble after a collision by driving its material's _Shake value along a curve that
 * rises from 0 to 2 a quarter of the way through and falls back to 0.
 */
using UnityEngine;
using System.Collections;

public class Vegetation : MonoBehaviour 
{
	private Material material;
	private static AnimationCurve shakeCurve = new AnimationCurve( new Keyframe(0,0), new Keyframe(0.25f, 2), new Keyframe(1,0) );

	void Awake()
	{
		// Renderer.material returns this object's own material instance, so shaking one plant
		// leaves other plants that share the material still.
		material = GetComponent<MeshRenderer>().material;
	}

	void OnCollisionEnter( Collision collision )
	{
		// A new hit restarts the shake instead of running a second coroutine alongside the first.
		StopAllCoroutines();
		StartCoroutine( Shake( 1.25f ) );
	}

	IEnumerator Shake( float duration )
	{
		float t = 0;
		while( t < duration )
		{
			// Time is scaled to the range 0 to 1: with a 1.25-second shake, t = 0.3125 evaluates
			// at 0.25, the peak value of 2.
			material.SetFloat( "_Shake", shakeCurve.Evaluate( t/duration ) );
			yield return null;
			t += Time.deltaTime;
		}
	}
}
