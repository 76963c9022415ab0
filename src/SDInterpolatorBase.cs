/// <summary>
/// Base of the smooth-damp interpolators: value eases toward targetValue over about smoothTime
/// seconds, one step per Update call.
/// </summary>
public abstract class SDInterpolatorBase
{
	public float smoothTime;

	public abstract void Update();
}
