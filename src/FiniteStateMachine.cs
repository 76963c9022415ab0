using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one StateBase at a time, by name. The current state gets its time and OnUpdate every frame,
/// and the collision and trigger messages of this object.
/// </summary>
public class FiniteStateMachine : MonoBehaviour
{
	[System.NonSerialized]
	public Dictionary<string, StateBase> States = new Dictionary<string, StateBase>();
	[System.NonSerialized]
	public StateBase currentState;
	[System.NonSerialized]
	public StateBase previousState;

	/// <summary>
	/// Registers the state under the name, which it also takes as its own.
	/// </summary>
	public void AddState(string name, StateBase state)
	{
		state.name = name;
		States[name] = state;
	}

	/// <summary>
	/// Leaves the current state and makes the named one current; null leaves no state running. With
	/// enter false the state resumes as it was: no OnEnter and its time is not reset.
	/// </summary>
	public void SetState(string name, bool enter)
	{
		StateBase nextState = null;
		if(name != null && !States.TryGetValue(name, out nextState))
		{
			Debug.LogError("FiniteStateMachine on " + gameObject.name + ": no state named " + name);
			return;
		}

		if(currentState != null)
		{
			currentState.OnExit();
		}
		previousState = currentState;
		currentState = nextState;
		if(currentState != null && enter)
		{
			currentState.time = 0f;
			currentState.OnEnter();
		}
	}

	/// <summary>
	/// Sets the state after the delay in game time; the wait stops with this object.
	/// </summary>
	public void SetStateWithDelay(string name, float delay)
	{
		StartCoroutine(SetStateWithDelayCoroutine(name, delay));
	}

	IEnumerator SetStateWithDelayCoroutine(string name, float delay)
	{
		yield return new WaitForSeconds(delay);
		SetState(name, true);
	}

	void Update()
	{
		if(currentState != null)
		{
			currentState.time += Time.deltaTime * currentState.speed;
			currentState.OnUpdate();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if(currentState != null)
		{
			currentState.OnCollisionEnter(collision);
		}
	}

	void OnCollisionStay(Collision collision)
	{
		if(currentState != null)
		{
			currentState.OnCollisionStay(collision);
		}
	}

	void OnCollisionExit(Collision collision)
	{
		if(currentState != null)
		{
			currentState.OnCollisionExit(collision);
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if(currentState != null)
		{
			currentState.OnTriggerEnter(collider);
		}
	}

	void OnTriggerStay(Collider collider)
	{
		if(currentState != null)
		{
			currentState.OnTriggerStay(collider);
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if(currentState != null)
		{
			currentState.OnTriggerExit(collider);
		}
	}
}
