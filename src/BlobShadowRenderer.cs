using UnityEngine;

/// <summary>
/// Draws the blob shadows of a level scene; GraphicsQualityManager switches its object on and off.
/// </summary>
public class BlobShadowRenderer : MonoBehaviour
{
}
