/*
 * Holds a reference to the buff that this drop carries.
 */
using UnityEngine;

public class BuffDrop : MonoBehaviour
{
	public BuffBase buff;
}
