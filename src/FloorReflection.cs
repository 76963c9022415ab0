using UnityEngine;

/// <summary>
/// Planar reflection of a level's floor; GraphicsQualityManager enables it for high quality.
/// </summary>
public class FloorReflection : MonoBehaviour
{
}
