/*
 * Shared weapon data: owner, rate, range and damage. Subclasses override the type, which is
 * Undefined here.
 */
using UnityEngine;

public class WeaponBase : OptimizedGameObject
{
	[System.NonSerialized]
	public GameObject owner;

	public float rate = 1;
	public float range = 1;
	public float damage = 1;

	public virtual EWeaponType type { get { return EWeaponType.Undefined;} }
}
