/*
 * Counts enemy-killed events only while the objective is active, and each activation resets the
 * count. Reaching targetKills deactivates the objective and sets its completion status.
 */
using UnityEngine;

public class EnemiesKilledObjective : ObjectiveBase
{
	public int targetKills;

	int currentKills;

	protected override void OnActivateObjective()
	{
		currentKills = 0;
	}

	void OnEnable()
	{
		EventManager<Enemy>.AddListener("SNAKE.ENEMY_KILLED", OnEnemyKilled);
	}

	void OnDisable()
	{
		EventManager<Enemy>.RemoveListener("SNAKE.ENEMY_KILLED", OnEnemyKilled);
	}

	void OnEnemyKilled(Enemy enemyKilled)
	{
		if (objectiveActive)
		{
			currentKills++;

			if(currentKills >= targetKills)
			{
				DeactivateObjective();
				CompleteObjective();
			}
		}
	}
}
