/*
 * Gives every child renderer a Highlighter in Awake and turns all child highlighters on in
 * constant red each time the object is enabled.
 */
using UnityEngine;
using HighlightingSystem;
public class StaticHazard : MonoBehaviour
{
	private Renderer[] renderers;
	
	private void Awake()
	{
		renderers = GetComponentsInChildren<Renderer>();
		for(int i=0; i<renderers.Length; i++)
		{
			renderers[i].gameObject.AddComponent<Highlighter>();
		}
	}
	
	void OnEnable()
	{
		Highlighter[] h = GetComponentsInChildren<Highlighter>();
		for(int i=0; i<h.Length; i++)
		{
			h[i].ConstantOnImmediate(Color.red);
		}
	}
}
