/*
 * Swaps the mesh and material of the first MeshFilter on this object or its children for the
 * entries at a chosen index. Setting variation applies the change at once, and Awake applies
 * currentVariation when it is zero or more.
 */
using UnityEngine;

public class Variations : MonoBehaviour 
{
	public Material[] materials;
	public Mesh[] meshes;
	
	private int _variation;

	public int currentVariation = -1;
	

	public int variation
	{
		get
		{
			return _variation;
		}
		set
		{
			_variation = value;
			Toggle( _variation );
		}
	}

	public int maxVariation
	{
		get
		{
			// Counts meshes only; the materials array may have a different length.
			return meshes.Length;
		}
	}

	void Awake()
	{
		if( currentVariation > -1 )
		{
			variation = currentVariation;
		}
	}

	private void Toggle( int v )
	{	
		// An index at or past an array's end, or a null slot, leaves that part unchanged, so
		// meshes and materials can be varied separately; the index is expected to be non-negative.
		if( v < meshes.Length && meshes[v] != null )
		{
			GetComponentInChildren<MeshFilter> ().mesh = meshes [v];
		}
		
		if( v < materials.Length && materials[v] != null ){
			GetComponentInChildren<MeshFilter> ().renderer.material = materials [v];
		}

	}


	
}
