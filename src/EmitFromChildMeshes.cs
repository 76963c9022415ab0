using UnityEngine;

/// <summary>
/// Particle burst over the meshes below this object (hazards appearing and going).
/// </summary>
public class EmitFromChildMeshes : MonoBehaviour
{
	public void Emit()
	{
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < particleSystems.Length; i++)
		{
			particleSystems[i].Play();
		}
	}
}
