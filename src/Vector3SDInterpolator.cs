using UnityEngine;

public class Vector3SDInterpolator : SDInterpolatorBase
{
	public Vector3SDInterpolator(float smoothTime )
	{
		this.smoothTime = smoothTime;
	}
	private Vector3 _value;
	
	public Vector3 value
	{
		get { return _value; }
		set { _value = value; }
	}

	//targetValue
	public Vector3 targetValue;

	public Vector3 immediateValue{
		// Current and target are set to the same point, and the damping velocity from earlier moves
		// is dropped, so the value stays there.
		set { _value = targetValue = value; velocity = Vector3.zero; Update(); }		
	}

	// dampening
	Vector3 velocity;
	public void SetTargetValue( Vector3 targetValue, float smoothTime )
	{
        this.targetValue = targetValue;
		this.smoothTime = smoothTime;
	}
	
	public override void Update()
	{
		// Call once per frame. SmoothDamp steps by Time.deltaTime, so it freezes when timeScale is
		// 0.
		_value = Vector3.SmoothDamp(_value, targetValue, ref velocity, smoothTime);
	}
}
