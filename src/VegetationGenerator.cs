/*
 * Scatters copies of a prefab over the triangles of a surface mesh, then merges them into one mesh
 * object. On Awake, CreateVegetation visits each triangle and may place one randomly scaled,
 * rotated and offset instance at its jittered centroid, keeping it in plants. CombineMeshes then
 * merges a leading run of those instances into a new child object, using the first instance's
 * material, and destroys the merged originals.
 */
using UnityEngine;
using System.Collections.Generic;

public class VegetationGenerator : OptimizedGameObject {
	public MeshFilter surface;
	public Vector3 surfaceOriginOffset = Vector3.zero;
	public GameObject vegetationPrefab;

	public int bushesPerTriangle = 1;
	public Vector3 baseScale = Vector3.one;
	public float minScale = 1.0f;
	public float maxScale = 1.0f;
	public Vector3 randomRotation;
	public Vector3 randomPosition = Vector3.zero;

	public float roadDistance = 1.0f;
	public float roadDistanceEnlargement;

	public int randomSeed;

	List<GameObject> plants = new List<GameObject>();
	Mesh mesh;

	void Awake() {
		CreateVegetation();
	}

	private void ClearPlants() {
		for ( int i = 0; i < plants.Count; i++ ) {
			DestroyImmediate( plants[i] );
		}

		plants.Clear();
	}

	public void CreateVegetation() {
		if ( surface == null || vegetationPrefab == null ) {
			return;
		}

		Vector3[] vertices = surface.sharedMesh.vertices;
		Color[] colors = surface.sharedMesh.colors;
		int[] triangles = surface.sharedMesh.triangles;
		// Seeding makes placement repeatable for the same seed and mesh.
		Random.seed = randomSeed;

		for ( int i = 0; i < triangles.Length; i += 3 ) {
			Vector3 center = ( vertices[triangles[i]] + vertices[triangles[i + 1]] + vertices[triangles[i + 2]] ) / 3.0f;
			center += new Vector3( Random.Range( -randomPosition.x, randomPosition.x ),
								   Random.Range( -randomPosition.y, randomPosition.y ),
								   Random.Range( -randomPosition.z, randomPosition.z ) ) + surfaceOriginOffset;

			// The mesh needs one color per vertex, since colors is indexed with the same triangle
			// indices as vertices.
			Color color = ( colors[triangles[i]] + colors[triangles[i + 1]] + colors[triangles[i + 2]] ) / 3.0f;
			Vector3 scale = baseScale * Random.Range( minScale, maxScale );

			// The red channel marks painted triangles, and about three in four of them get a
			// plant. Random.value is drawn only when red passes, so mesh colors also shape the
			// later random sequence.
			if ( color.r > 0.5f && Random.value > 0.25f && scale.magnitude > 0.0f ) {
				GameObject plant = Instantiate( vegetationPrefab ) as GameObject;

				plant.transform.parent = cachedTransform;
				plant.transform.localPosition = center;
				plant.transform.localScale = scale;
				plant.transform.eulerAngles = new Vector3(
					( Random.value * 2.0f - 1.0f ) * randomRotation.x,
					( Random.value * 2.0f - 1.0f ) * randomRotation.y,
					( Random.value * 2.0f - 1.0f ) * randomRotation.z );

				// Every prefab instance needs a Variations component; the int Range excludes
				// maxVariation.
				plant.GetComponent<Variations>().variation = Random.Range( 0, plant.GetComponent<Variations>().maxVariation );
				plants.Add( plant );
			}
		}

		CombineMeshes();
	}

	private void CombineMeshes() {
		if ( plants.Count == 0 ) {
			return;
		}

		int vertexLimit = 0xffff;
		int count = 0;
		int vertexTotal = 0;
		int plantCount = 1;

		Material material = plants[0].GetComponent<MeshRenderer>().sharedMaterial;

		// Sums vertex counts until reaching 0xffff. With 30000 vertices per plant, it stops at
		// 90000 with count 3, which the next check cuts to 2.
		for ( ; vertexTotal < vertexLimit && count < plants.Count; vertexTotal += plants[count].GetComponent<MeshFilter>().sharedMesh.vertexCount, count++ ) {
		}

		if ( vertexTotal > vertexLimit ) {
			count--;
		}

		CombineInstance[] combine = new CombineInstance[count];

		for ( int i = 0; i < count; i++ ) {
			MeshFilter tempFilter = plants[i].GetComponent<MeshFilter>();
			combine[i].mesh = tempFilter.sharedMesh;
			combine[i].transform = tempFilter.transform.localToWorldMatrix;
		}

		GameObject plantMeshes = new GameObject( string.Format( "Plants {0:00}", plantCount ) );
		plantMeshes.AddComponent<MeshFilter>();
		plantMeshes.transform.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		plantMeshes.transform.GetComponent<MeshFilter>().sharedMesh.CombineMeshes( combine );
		plantMeshes.AddComponent<MeshRenderer>();
		plantMeshes.GetComponent<MeshRenderer>().sharedMaterial = material;
		plantMeshes.transform.parent = transform;

		for ( int i = 0; i < count; i++ ) {
			DestroyImmediate( plants[i] );
		}

		// Plants past count stay in the list as separate objects.
		plants.RemoveRange( 0, count );
	}
}
