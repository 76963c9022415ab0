/*
 * Counts special-candy-collected events only while the objective is active, and each activation
 * resets the count to zero. Reaching targetCandy deactivates the objective and sets its completion
 * status.
 */
using UnityEngine;

public class SpecialCandyCollectedObjective : ObjectiveBase
{

	public int targetCandy;

	int currentCandy;

	protected override void OnActivateObjective()
	{
		currentCandy = 0;
	}

	void OnEnable()
	{
		EventManager.AddListener("SNAKE.SPECIAL_CANDY_COLLECTED", OnSpecialCandyCollected);
	}

	void OnDisable()
	{
		EventManager.RemoveListener("SNAKE.SPECIAL_CANDY_COLLECTED", OnSpecialCandyCollected);
	}

	void OnSpecialCandyCollected()
	{
		if (objectiveActive)
		{
			currentCandy++;

			if(currentCandy >= targetCandy)
			{
				DeactivateObjective();
				CompleteObjective();
			}
		}
	}
}
