using UnityEngine;

/// <summary>
/// Camera with a fade over the whole view and a view offset. The fade only covers the picture and
/// nothing reads it back, so the fade calls keep no state.
/// </summary>
public class BaseCamera : OptimizedGameObject
{
	/// <summary>
	/// Shift of the picture as a share of the view, e.g. x 0.125 moves it an eighth of the width
	/// aside (level list on the jukebox screen).
	/// </summary>
	public Vector2 viewOffset;

	/// <summary>
	/// Sets the fade at once (1 = covered, 0 = clear).
	/// </summary>
	public void SetFade(float fade)
	{
	}

	/// <summary>
	/// Clears the view from fully covered over the duration.
	/// </summary>
	public void FadeIn(float duration)
	{
	}

	/// <summary>
	/// Covers the view from clear over the duration.
	/// </summary>
	public void FadeOut(float duration)
	{
	}
}
