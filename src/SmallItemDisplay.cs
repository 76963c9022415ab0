/*
 * Uses all LargeItemDisplay behavior unchanged, under its own component type.
 */
using UnityEngine;

public class SmallItemDisplay : LargeItemDisplay{
	
}
