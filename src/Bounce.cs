/*
 * Moves the object along a bouncing arc from where it stands to a random spot at the same height,
 * growing it from zero scale as it goes. BeginBounce, or setting animate, starts the coroutine.
 * The coroutine picks a target inside a flat disc of radius 5 and retries up to 10 times until
 * DorveroTools.SafePosition accepts it; if none is accepted, the object stays where it is.
 */
using UnityEngine;
using System.Collections;

public class Bounce : OptimizedGameObject {

	private static AnimationCurve bounceCurve = new AnimationCurve(new Keyframe(0f, 0f, 4f, 4f), 
	                                                               new Keyframe(.5f, 1f), 
	                                                               new Keyframe(1f, 0f, -4f, -4f));

	private const float MAX_BOUNCES = 3f;
	private const float BOUNCE_HEIGHT = 5f;
	private const float MAX_RADIUS = 5f;
	private const float MAX_END_POS_SEARCHES = 10f;

	private Transform tr;
	private float groundPos;
	public bool animate;
	
	void Update () {
		
		if (animate)
		{
			animate = false;
			StartCoroutine(StartBounce());
		}
		
	}
	
	public void BeginBounce()
	{
		StartCoroutine(StartBounce());
	}

	IEnumerator StartBounce()
	{
		var startPos = cachedTransform.position;	
		// Picks a speed between 0.75 and 1; t climbs to 3 at that rate, so a run lasts about 3 to
		// 4 seconds.
		var speed = Random.Range(1f, .75f);

		var endPosSearches = 0;
		var endPos = Vector3.zero;
		do
		{
			endPosSearches++;
			endPos = cachedTransform.position + Vector3.Scale(Random.insideUnitSphere,
		                                                  new Vector3(MAX_RADIUS, 0f, MAX_RADIUS));
		}while(!DorveroTools.SafePosition(endPos, collider.bounds) && endPosSearches < MAX_END_POS_SEARCHES);

		if(!DorveroTools.SafePosition(endPos, collider.bounds))
			endPos = startPos;
		
		float t = 0;
		
		while (t < MAX_BOUNCES)
		{

			var nt = t/MAX_BOUNCES;

			// The height follows the curve at a phase of t squared over two, wrapped into 0..1,
			// and shrinks toward the end of the run. At t = 1 the phase is 0.5, the curve's peak,
			// which gives 5 × (1 − 1/3) ≈ 3.33. At t = 2 the phase wraps to 0 and the object
			// touches the ground.
			cachedTransform.position = Vector3.Lerp(startPos, endPos, nt) +
				new Vector3(0f,bounceCurve.Evaluate((t*(t*.5f))%1f)*BOUNCE_HEIGHT * (1f-nt),0f);

			// The object reaches full size once nt hits 0.2, which is at t = 0.6.
			cachedTransform.localScale = Vector3.one * Mathf.Clamp01(nt*5f);
			
			yield return null;
			t+=Time.deltaTime * speed;
		}
		
		cachedTransform.position = endPos;
		cachedTransform.localScale = Vector3.one;
	}

}
