/*
 * Gives a button a press feel: NGUI's press message shrinks it to 0.8 scale and release springs it
 * back to 1. Each change is a 0.6 s elastic tween that also runs when time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class ButtonEffects : MonoBehaviour
{
	Hashtable iTweenOptions;

	void Awake ()
	{
		iTweenOptions = new Hashtable();
	}
	
	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			// Hashtable.Add throws on a duplicate key, so the shared table is cleared before it is
			// reused.
			iTweenOptions.Clear();
			iTweenOptions.Add("scale", new Vector3(0.8f,0.8f, 1));
			iTweenOptions.Add("time", 0.6f);
			iTweenOptions.Add("easetype", iTween.EaseType.easeOutElastic);
			iTweenOptions.Add("ignoretimescale", true);
			iTween.ScaleTo(gameObject, iTweenOptions);
		}
		else
		{
			iTweenOptions.Clear();
			iTweenOptions.Add("scale", new Vector3(1,1,1));
			iTweenOptions.Add("time", 0.6f);
			iTweenOptions.Add("easetype", iTween.EaseType.easeOutElastic);
			iTweenOptions.Add("ignoretimescale", true);
			iTween.ScaleTo(gameObject, iTweenOptions);
		}
	}
}
