using UnityEngine;

/// <summary>
/// Spreads the levels evenly around a circle of radius 1.5; for example, 4 levels sit 90 degrees
/// apart.
/// </summary>
public class CirclePosition : MonoBehaviour {
	
	public Transform[] levels;
	
	// Use this for initialization
	void Start () {
		for(int i=0; i<levels.Length; i++){
			levels[i].position = DorveroTools.SphericalOffset(new Vector3(1.5f, 0, i*(360f/levels.Length)));
		}	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
