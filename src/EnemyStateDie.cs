using UnityEngine;
using System.Collections;

/// <summary>
/// Death of an enemy. It counts as killed at once: score and wave progress (through
/// "SNAKE.ENEMY_KILLED"), its butterfly and its share of the level's candy and energy. Then it plays
/// its death clip and goes back to the pool behind the despawn effect.
/// </summary>
public class EnemyStateDie : EnemyStateBase
{
	private Vector3 center;

	public EnemyStateDie (Enemy enemy)
	{
		this.enemy = enemy;
	}

	public override void OnEnter ()
	{
		// Enemy.Die can get here with health left; IsDead and GetAliveEnemies read health, and the
		// drop budgets below hand out the rest only once no enemy is alive.
		enemy.health = Mathf.Min(enemy.health, 0);
		enemy.ReleaseTarget();
		center = enemy.cachedCollider.bounds.center;

		EventManager<Enemy>.Broadcast("SNAKE.ENEMY_KILLED", enemy);

		enemy.SpawnButterfly();

		// One draw from each budget per kill, paid out in the fewest pieces, largest first.
		int candy = MonoSingleton<GameManager>.Instance.GetCandyDrop();
		candy = Drop(PrefabManager.candy50Prefab, PrefabManager.candy50Prefab.GetComponent<Candy>().value, candy);
		candy = Drop(PrefabManager.candy25Prefab, PrefabManager.candy25Prefab.GetComponent<Candy>().value, candy);
		candy = Drop(PrefabManager.candy10Prefab, PrefabManager.candy10Prefab.GetComponent<Candy>().value, candy);
		Drop(PrefabManager.candyPrefab, PrefabManager.candyPrefab.GetComponent<Candy>().value, candy);
		int energy = MonoSingleton<GameManager>.Instance.GetZzzDrop();
		Drop(PrefabManager.energyPrefab, PrefabManager.energyPrefab.GetComponent<Zzz>().value, energy);

		// Off after the drops, which start from its centre; heroes and bullets now pass through.
		enemy.cachedCollider.enabled = false;

		enemy.cachedAnimation["Die"].speed = enemy.statesAnimInfo.deathAnimationSpeed;
		enemy.cachedAnimation.CrossFade("Die");
		enemy.StartCoroutine(DespawnCoroutine(GetAnimDuration(enemy.cachedAnimation["Die"])));
	}

	/// <summary>
	/// Drops pieces worth value each while the amount still covers one, and returns what is left.
	/// </summary>
	private int Drop (PoolManaged prefab, int value, int amount)
	{
		while(value > 0 && amount >= value)
		{
			enemy.DropCollectable(prefab, enemy.radius);
			amount -= value;
		}
		return amount;
	}

	IEnumerator DespawnCoroutine (float delay)
	{
		yield return new WaitForSeconds(delay);
		PrefabManager.GetInstance(PrefabManager.enemyDespawnEffectPrefab, center, Quaternion.identity);
		enemy.cachedPoolManaged.Despawn();
	}
}
