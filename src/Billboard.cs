using UnityEngine;

/// <summary>
/// Flat picture that faces the camera (collectables); alpha is its opacity.
/// </summary>
public class Billboard : MonoBehaviour
{
	[System.NonSerialized]
	public float alpha = 1f;
}
