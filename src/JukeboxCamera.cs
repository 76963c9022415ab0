/*
 * Publishes itself as the static current camera, fades in over one second, and computes the view
 * offset used when the level list collapses (for an 800-pixel-wide screen, 400/800·0.5 = 0.25).
 */
using UnityEngine;

public class JukeboxCamera : BaseCamera {
	
	public static JukeboxCamera current;
	
	public static float xOffsetForLevelList;
	
	void Awake()
	{
		current = this;
		
		xOffsetForLevelList = 400 / (float)Screen.width * 0.5f;
		
		FadeIn(1.0f);
	}
}
