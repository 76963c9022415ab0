/*
 * Holds references to five PlayerStatDisplay widgets: attack, defense, speed, life and special.
 */
using UnityEngine;

public class StatsGrid : MonoBehaviour 
{
	public PlayerStatDisplay attackStat;
	public PlayerStatDisplay defenseStat;
	public PlayerStatDisplay speedStat;
	public PlayerStatDisplay lifeStat;
	public PlayerStatDisplay specialStat;


	public void UpdateHeroStats( Hero hero )
	{

	}
}
