/*
 * Times an objective, counting up from 0 or down from totalTimerSeconds depending on increasing,
 * shows whole seconds on the HUD timer, and completes the objective when the bound is reached.
 */
using UnityEngine;
public class TimeObjective : ObjectiveBase
{
	/*totalTimerSeconds
	 * Bool:
	 * true - goes from 0 to totalTimerSeconds
	 * false - from totalTimerSeconds to 0
	 */
	public int totalTimerSeconds;
	public bool increasing;
	float remainingTime;
	
	protected override void OnActivateObjective()
	{
		if(increasing)
		{
			remainingTime = 0;
		}
		else
		{
			remainingTime = totalTimerSeconds;
		}
		HUDManager.Instance.SetTimerActive(true);
	}

	protected override void OnDeactivateObjective()
	{
		HUDManager.Instance.SetTimerActive(false);
	}
	
	void Update ()
	{
		if(objectiveActive)
		{
			if(increasing)
			{
				remainingTime += Time.deltaTime;
				if(remainingTime >= totalTimerSeconds)
				{
					// Clamped before the final UpdateUI, so the HUD shows exactly the bound rather
					// than an overshoot.
					remainingTime = totalTimerSeconds;
					DeactivateObjective();
					CompleteObjective();
				}
			}
			else
			{
				remainingTime -= Time.deltaTime;
				if(remainingTime <= 0)
				{
					remainingTime = 0;
					DeactivateObjective();
					CompleteObjective();
				}
			}
			UpdateUI();			
		}
	}

	protected override void UpdateUI()
	{
		// The cast truncates, so 3.7 seconds displays as 3.
		HUDManager.Instance.UpdateTimer((int)remainingTime);
	}
}
