using UnityEngine;

/// <summary>
/// Keeps this object at an offset from one transform and turned like another without being their
/// child (weapons held by characters). The offsets are in the targets' own axes.
/// </summary>
public class Constrain : MonoBehaviour
{
	private Transform positionTarget;
	private Vector3 positionOffset;
	private Transform rotationTarget;
	private Vector3 rotationOffset;

	private Vector3 rotationOffsetFrom;
	private Vector3 rotationOffsetTo;
	private float rotationOffsetTime;
	private float rotationOffsetDuration;

	public void SetPositionConstrain(Transform target, Vector3 offset)
	{
		positionTarget = target;
		positionOffset = offset;
	}

	public void SetRotationConstrain(Transform target, Vector3 eulerOffset)
	{
		rotationTarget = target;
		rotationOffset = eulerOffset;
		rotationOffsetDuration = 0f;
	}

	/// <summary>
	/// Moves the rotation offset (Euler angles) from one value to another over the duration.
	/// </summary>
	public void InterpolateRotationOffset(Vector3 from, Vector3 to, float duration)
	{
		rotationOffset = rotationOffsetFrom = from;
		rotationOffsetTo = to;
		rotationOffsetTime = 0f;
		rotationOffsetDuration = duration;
	}

	void LateUpdate()
	{
		if(rotationOffsetTime < rotationOffsetDuration)
		{
			rotationOffsetTime += Time.deltaTime;
			rotationOffset = Vector3.Lerp(rotationOffsetFrom, rotationOffsetTo, rotationOffsetTime / rotationOffsetDuration);
		}
		if(positionTarget != null)
		{
			transform.position = positionTarget.position + positionTarget.rotation * positionOffset;
		}
		if(rotationTarget != null)
		{
			transform.rotation = rotationTarget.rotation * Quaternion.Euler(rotationOffset);
		}
	}
}
