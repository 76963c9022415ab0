using UnityEngine;

/// <summary>
/// Angle in degrees that eases the short way round: a value of 360 with a target of 0 is already
/// there, so a full spin does not unwind.
/// </summary>
public class AngleSDInterpolator : FloatSDInterpolator
{
	public AngleSDInterpolator(float smoothTime) : base(smoothTime)
	{
	}

	public override void Update()
	{
		// SmoothDampAngle gives NaN when no time passed, so a paused frame is skipped.
		if(Time.deltaTime > 0f)
		{
			value = Mathf.SmoothDampAngle(value, targetValue, ref velocity, smoothTime);
		}
	}
}
