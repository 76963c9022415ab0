using UnityEngine;

/// <summary>
/// Round soft shadow on the ground under an object, drawn by the scene's BlobShadowRenderer.
/// </summary>
public class BlobShadow : MonoBehaviour
{
	public Vector3 size = Vector3.one;
	[System.NonSerialized]
	public float alpha = 1f;
}
