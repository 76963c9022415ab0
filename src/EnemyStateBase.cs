/*
 * Base for enemy states, holding the Enemy each state drives.
 */
using UnityEngine;

public class EnemyStateBase : StateBase
{
	public Enemy enemy;
}
