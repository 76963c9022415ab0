using UnityEngine;

/// <summary>
/// Turns the projected light maps of a scene on or off, as GraphicsQualityManager set them.
/// </summary>
public class LightingManager : MonoBehaviour
{
	public static bool enableProjectedLightMaps;

	void Start()
	{
		ApplySettings();
	}

	public void ApplySettings()
	{
		// Exactly one of the two keywords is on.
		if(enableProjectedLightMaps)
		{
			Shader.EnableKeyword("PROJECTED_LIGHTMAP_ON");
			Shader.DisableKeyword("PROJECTED_LIGHTMAP_OFF");
		}
		else
		{
			Shader.EnableKeyword("PROJECTED_LIGHTMAP_OFF");
			Shader.DisableKeyword("PROJECTED_LIGHTMAP_ON");
		}
	}
}
