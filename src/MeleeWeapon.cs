/*
 * Weapon whose type is Melee, which Hero.Attack reads to pick the melee state.
 */
using UnityEngine;

public class MeleeWeapon : WeaponBase
{
    [System.NonSerialized]
    public Vector3 lastHitWorldPos;
	public override EWeaponType type { get { return EWeaponType.Melee; }}
}
