/// <summary>
/// Kind of weapon, as WeaponBase.type reports it.
/// </summary>
public enum EWeaponType
{
	Undefined,
	Melee,
	Ranged
}
