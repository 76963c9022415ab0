using UnityEngine;

/// <summary>
/// Camera with a fade over the whole view (fade 1 = covered, 0 = clear) and a view offset. Fades
/// run in real time, so they also finish while the game is paused.
/// </summary>
public class BaseCamera : OptimizedGameObject
{
	public float fade;

	/// <summary>
	/// Shift of the picture as a share of the view, e.g. x 0.125 moves it an eighth of the width
	/// aside (level list on the jukebox screen).
	/// </summary>
	public Vector2 viewOffset;

	private float fadeFrom;
	private float fadeTo;
	private float fadeStartTime;
	private float fadeDuration;

	public void SetFade(float fade)
	{
		this.fade = fadeFrom = fadeTo = fade;
		fadeDuration = 0f;
	}

	/// <summary>
	/// Clears the view from fully covered over the duration.
	/// </summary>
	public void FadeIn(float duration)
	{
		StartFade(1f, 0f, duration);
	}

	/// <summary>
	/// Covers the view from clear over the duration.
	/// </summary>
	public void FadeOut(float duration)
	{
		StartFade(0f, 1f, duration);
	}

	private void StartFade(float from, float to, float duration)
	{
		fade = fadeFrom = from;
		fadeTo = to;
		fadeStartTime = Time.realtimeSinceStartup;
		fadeDuration = duration;
	}

	protected virtual void LateUpdate()
	{
		float t = fadeDuration > 0f ? (Time.realtimeSinceStartup - fadeStartTime) / fadeDuration : 1f;
		fade = Mathf.Lerp(fadeFrom, fadeTo, t);
	}
}
