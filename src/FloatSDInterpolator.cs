using UnityEngine;

/// <summary>
/// Float that eases toward targetValue over about smoothTime seconds, one step per Update call.
/// </summary>
public class FloatSDInterpolator : SDInterpolatorBase
{
	public FloatSDInterpolator(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}

	/// <summary>
	/// Setting it jumps there; the damping velocity is kept.
	/// </summary>
	public float value;

	public float targetValue;

	// dampening
	protected float velocity;

	public override void Update()
	{
		// SmoothDamp gives NaN when no time passed, so a paused frame (timeScale 0) is skipped.
		if(Time.deltaTime > 0f)
		{
			value = Mathf.SmoothDamp(value, targetValue, ref velocity, smoothTime);
		}
	}
}
