/*
 * Runs a pooled pickup. When the pool spawns it, it scales in. Destroy blinks it for three
 * seconds, shrinks it, then despawns it back to the pool. While enabled, it waits for the
 * all-waves-done event, then flies after a random delay in a hopping arc to the snake's head. All
 * of its coroutines drive the cached transform, billboard and shadow.
 */
using UnityEngine;

using System;
using System.Collections;

public class Collectable : OptimizedGameObject, ISpawned {
	private Billboard cachedBillboard;
	private BlobShadow cachedBlobShadow;
	public Color color = Color.white;

	/// <summary>
	/// Alpha is 1 at each odd quarter-second and 0 at each half-second, giving six blinks over
	/// BlinkCoroutine's three seconds.
	/// </summary>
	private static AnimationCurve intensityCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.25f, 1.0f), new Keyframe(0.5f, 0f), new Keyframe(0.75f, 1.0f), new Keyframe(1.0f, 0f), new Keyframe(1.25f, 1.0f), new Keyframe(1.5f, 0f), new Keyframe(1.75f, 1.0f), new Keyframe(2f, 0f), new Keyframe(2.25f, 1.0f), new Keyframe(2.5f, 0f), new Keyframe(2.75f, 1.0f), new Keyframe(3f, 0f) });
	/// <summary>
	/// Rises from 0 to 1 at the midpoint and falls back to 0, so the flight to the head is a single
	/// hop, scaled to 5 units.
	/// </summary>
	private static AnimationCurve bounceCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 4f, 4f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f, -4f, -4f) });


	void Awake()
	{
		cachedBillboard = GetComponentInChildren<Billboard>();
		cachedBlobShadow = GetComponent<BlobShadow>();
		
		// Hooked once in Awake, so each reuse from the pool reruns the scale-in without adding the
		// handler again.
		cachedPoolManaged.spawnDelegate += new SimpleDelegate(SpawnDelegate);
	}

	void OnEnable()
	{
		EventManager.AddListener("SNAKE.ALL_WAVES_DONE", OnAllWavesDone);
	}

	void OnDisable()
	{
		EventManager.RemoveListener("SNAKE.ALL_WAVES_DONE", OnAllWavesDone);
	}

	void SpawnDelegate()
	{
		// A reused pickup may have ended its last life mid-blink.
		cachedBillboard.alpha = cachedBlobShadow.alpha = 1f;
		StartCoroutine(ScaleCoroutine(0f, 1f, 0.5f));
	}

	IEnumerator ScaleCoroutine(float start, float end, float duration)
	{
		float t = 0;
		// The last frame can overshoot the duration, so the lines after the loop set the exact end
		// scale.
		while (t <= duration)
		{
			cachedTransform.localScale = Vector3.one * Mathf.SmoothStep(start, end, t / duration);
			cachedBlobShadow.size = Vector3.one * Mathf.SmoothStep(start, end, t / duration);
			yield return null;
			t += Time.deltaTime;
		}
		cachedTransform.localScale = Vector3.one * end;
		cachedBlobShadow.size = Vector3.one * end;
	}

	IEnumerator BlinkCoroutine(float duration)
	{
		float t = 0f;
		while (t < duration)
		{
			cachedBillboard.alpha = cachedBlobShadow.alpha = intensityCurve.Evaluate(t);
			yield return null;
			t += Time.deltaTime;
		}
	}

	IEnumerator DestroyCoroutine()
	{
		yield return StartCoroutine(BlinkCoroutine(3));	// blink
		yield return StartCoroutine(ScaleCoroutine(1f, 0f, 0.25f));
		cachedPoolManaged.Despawn();
	}

	void OnAllWavesDone()
	{
		// A random delay of 0 to 1 second staggers the pickups so they don't all leave at once.
		StartCoroutine(ToSnakeHeadCoroutine(UnityEngine.Random.value, 1f));
	}

	IEnumerator ToSnakeHeadCoroutine(float delay, float duration)
	{
		Vector3 startPosition = cachedTransform.position;
		yield return new WaitForSeconds(delay);
		float t = 0;
		while (t <= duration)
		{
			// The head position is read every frame, so pickups follow a moving head, and the
			// bounce adds height on top of the lerp.
			cachedTransform.position = Vector3.Lerp(startPosition, GameManager.snake.head.cachedTransform.position, Mathf.SmoothStep(0, duration, t / duration)) + new Vector3(0, (bounceCurve.Evaluate(t / duration) * 5), 0);
			yield return null;
			t += Time.deltaTime;
		}
	}


#region ISpawned delegates
	public void Idle()
	{}

	public void Patrol()
	{}

	public void Aggressive()
	{}

	public void Die()
	{}

	public void Destroy()
	{
		StartCoroutine(DestroyCoroutine());
	}

	public void Blink()
	{}

	public void SetLevel(int level)
	{}
	
	public void SetIdleDurationOverride(float durationOverride)
	{}

	public void SendDelayedMessage(string message, float delay)
	{
		StartCoroutine(SendDelayedMessageCoroutine(message, delay));
	}

	IEnumerator SendDelayedMessageCoroutine(string message, float delay)
	{
		yield return new WaitForSeconds(delay);
		SendMessage(message);
	}
#endregion
}
