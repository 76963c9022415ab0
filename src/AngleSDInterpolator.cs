using UnityEngine;

/// <summary>
/// Angle in degrees that eases the short way round: a value of 360 with a target of 0 is already
/// there, so a full spin does not unwind.
/// </summary>
public class AngleSDInterpolator : SDInterpolatorBase
{
	public AngleSDInterpolator(float smoothTime)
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
	float velocity;

	public override void Update()
	{
		// SmoothDampAngle gives NaN when no time passed, so a paused frame is skipped.
		if(Time.deltaTime > 0f)
		{
			_value = Mathf.SmoothDampAngle(_value, targetValue, ref velocity, smoothTime);
		}
	}
}
