/*
 * Tracks an objective's state. Start activates or deactivates it from activateOnStart, and
 * completion copies the configured onObjectiveComplete into the status that GetStatus returns.
 */
using UnityEngine;

public class ObjectiveBase : MonoBehaviour
{
	public enum EObjectiveStatus
	{
		NONE,
		SUCCESS,
		FAIL
	}

	public bool					activateOnStart;
	public EObjectiveStatus		onObjectiveComplete;

	protected EObjectiveStatus	currentStatus;
	
	protected bool				objectiveActive;
	bool						objectiveCompleted;

	void Start()
	{
		currentStatus = EObjectiveStatus.NONE;

		if (activateOnStart)
			ActivateObjective();
		else
			DeactivateObjective();
	}

	public EObjectiveStatus GetStatus()
	{
		return currentStatus;
	}

	public bool IsActive()
	{
		return objectiveActive;
	}

	public void ActivateObjective()
	{
		objectiveActive = true;

		// SendMessage calls OnActivateObjective on every script on this GameObject, reaching
		// subclass overrides. The empty virtuals below guarantee a receiver exists.
		SendMessage("OnActivateObjective");
	}

	public void DeactivateObjective()
	{
		objectiveActive = false;

		SendMessage("OnDeactivateObjective");
	}

	protected void CompleteObjective()
	{
		currentStatus = onObjectiveComplete;
	}

	protected virtual void OnActivateObjective()
	{
	}

	protected virtual void OnDeactivateObjective()
	{
	}

	protected virtual void UpdateUI()
	{
	}

}
