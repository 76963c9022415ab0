/*
 * Base for states that carry a name, a time and a speed, with empty virtual hooks for enter,
 * update, exit and physics callbacks that subclasses override as needed.
 */
using UnityEngine;

public class StateBase
{
	public string name;
	public float time;
	public float speed = 1;
	
	public StateBase ()
	{
	}

	public StateBase (string name)
	{
		this.name = name;
	}

	public virtual void OnEnter ()
	{

	}

	public virtual void OnUpdate ()
	{

	}

	public virtual void OnExit ()
	{

	}

	public virtual void OnCollisionEnter (Collision collision)
	{

	}

	public virtual void OnCollisionStay (Collision collision)
	{

	}

	public virtual void OnCollisionExit (Collision collision)
	{

	}

	public virtual void OnTriggerEnter (Collider collider)
	{

	}

	public virtual void OnTriggerStay (Collider collider)
	{

	}

	public virtual void OnTriggerExit (Collider collider)
	{

	}

	public float GetAnimDuration (AnimationState animationState)
	{
		// Divides the clip length by the playback speed: a 2-second clip at speed 0.5 lasts 4
		// seconds, and speed 0 gives infinity.
		return animationState.length * (1f / animationState.speed);
	}
}
