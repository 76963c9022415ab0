using UnityEngine;

public class FloatSDInterpolator : SDInterpolatorBase
{
	public FloatSDInterpolator(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}
	private float _value;

	/// <summary>
	/// Setting it jumps there; the damping velocity is kept.
	/// </summary>
	public float value
	{
		get { return _value; }
		set { _value = value; }
	}

	public float targetValue;

	// dampening
	protected float velocity;

	public override void Update()
	{
		// SmoothDamp gives NaN when no time passed, so a paused frame (timeScale 0) is skipped.
		if(Time.deltaTime > 0f)
		{
			_value = Mathf.SmoothDamp(_value, targetValue, ref velocity, smoothTime);
		}
	}
}
