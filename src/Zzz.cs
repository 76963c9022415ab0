/*
 * A collectable pickup that also carries a public integer value.
 */
using UnityEngine;


public class Zzz : Collectable {
	public int value;
}
