/*
 * Runs a pooled hazard's appear and vanish sequences. On spawn it grows from nothing, flashes a
 * red tint through its materials for the tint curve's length, and only then turns its colliders
 * on. On Destroy or Blink it flashes again, turns its colliders off, emits particles, shrinks away
 * and despawns. Awake caches renderers and colliders, starts with colliders off and gives each
 * renderer a Highlighter, which OnEnable sets to constant red.
 */
using UnityEngine;
using System.Collections;
using HighlightingSystem;

public class Hazard : PoolManaged, ISpawned
{
	Renderer[] renderers;
	Collider[] colliders;

	/// <summary>
	/// Alternates full and zero intensity every quarter second from 0.25 to 3, so the last key
	/// time, 3, is the whole flash length.
	/// </summary>
	private static AnimationCurve tintIntensityCurve = new AnimationCurve(  new Keyframe(0.25f, 1), new Keyframe(0.5f, 0),
																			new Keyframe(0.75f, 1), new Keyframe(1f, 0),
																			new Keyframe(1.25f, 1), new Keyframe(1.5f, 0),
																			new Keyframe(1.75f, 1), new Keyframe(2f, 0),
																			new Keyframe(2.25f, 1), new Keyframe(2.5f, 0),
																			new Keyframe(2.75f, 1),new Keyframe(3, 0));

	Highlighter[] highlighters;

	void Awake()
	{
		spawnDelegate += SpawnDelegate;
		despawnDelegate += DespawnDelegate;

		renderers = GetComponentsInChildren<Renderer>();
		colliders = GetComponentsInChildren<Collider>();
		
		highlighters = new Highlighter[renderers.Length];

		SetCollidersEnabled(false);

		for (int i = 0; i < renderers.Length; i++)
			highlighters[i] = renderers[i].gameObject.AddComponent<Highlighter>();
	}

	void OnEnable()
	{
		Highlighter[] highlighters = GetComponentsInChildren<Highlighter>();

		for (int i = 0; i < highlighters.Length; i++)
			highlighters[i].ConstantOnImmediate(Color.red);
	}

	void SpawnDelegate()
	{
		// Randomize the beginning of the animation
		if (cachedAnimation != null)
			foreach(AnimationState state in cachedAnimation)
				state.normalizedTime = Random.value;

		StartCoroutine(ScaleCoroutine(0, 1, 0.25f));
		StartCoroutine(SpawnTintCoroutine(tintIntensityCurve.keys[tintIntensityCurve.keys.Length - 1].time, Color.red));
	}

	void DespawnDelegate()
	{
		SetCollidersEnabled(false);
	}

	IEnumerator ScaleCoroutine(float start, float end, float duration)
	{
		EnableRenderers(true);

		float t = 0;

		while (t <= duration)
		{
			// SmoothStep eases the scale. The assignment after the loop lands exactly on end,
			// because t can pass duration between frames.
			cachedTransform.localScale = Vector3.one * Mathf.SmoothStep(start, end, t / duration);

			yield return null;

			t += Time.deltaTime;
		}

		cachedTransform.localScale = Vector3.one * end;

		// Emit particles
		GetComponent<EmitFromChildMeshes>().Emit();
	}

	protected IEnumerator SpawnTintCoroutine(float duration, Color tintColor)
	{
		float curveDuration = tintIntensityCurve.keys[tintIntensityCurve.keys.Length - 1].time;
		// Both shown callers pass 3, the curve's last key time, so speed is 1 and t follows real
		// time.
		float speed = curveDuration / duration;
		float t = 0;

		while (t <= duration)
		{
			// materials returns this renderer's own material instances, so the tint, at half the
			// curve's intensity, affects only this hazard.
			for (int i = 0; i < renderers.Length; i++)
				for (int j = 0; j < renderers[i].materials.Length; j++)
					renderers[i].materials[j].SetColor("_TintColor", new Color(	tintColor.r,
																				tintColor.g,
																				tintColor.b,
																				tintIntensityCurve.Evaluate(t) * 0.5f));

			yield return null;

			t += Time.deltaTime * speed;
		}

		// Colliders turn on only when the flash ends, so a newly spawned hazard does no harm
		// during its warning.
		SetCollidersEnabled(true);
	}

	IEnumerator DestroyCoroutine()
	{
		collider.enabled = false;

		yield return StartCoroutine(SpawnTintCoroutine(3, Color.red));
		// The shared tint turns the colliders back on at its end: the dying hazard harms no more.
		SetCollidersEnabled(false);

		GetComponent<EmitFromChildMeshes>().Emit();

		yield return StartCoroutine(ScaleCoroutine(1, 0, 0.25f));

		Despawn();
	}

	public void EnableRenderers(bool enabled)
	{
		for (int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = enabled;
	}

	public void SetCollidersEnabled(bool enabled)
	{
		if (rigidbody != null)
			rigidbody.Sleep();

		for (int i = 0; i < colliders.Length; i++)
			colliders[i].enabled = enabled;
	}
	#region ISpawned implementation

	public void Idle()
	{
	}

	public void Patrol()
	{
	}

	public void Aggressive()
	{
	}

	public void Die()
	{
	}

	public void Destroy()
	{
		StartCoroutine(DestroyCoroutine());
	}

	public void SetLevel(int level)
	{
	}

	public void SetIdleDurationOverride(float durationOverride)
	{
	}
	#endregion

	public void Blink()
	{
		StartCoroutine(DestroyCoroutine());
	}

}
