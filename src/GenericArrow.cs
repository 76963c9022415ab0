/*
 * Loops a bouncing pointer-arrow animation with iTween. StartAnimation squashes the sprite and
 * moves the arrow up, and when that finishes it calls AnimateReset. AnimateReset restores the
 * sprite scale and moves the arrow back down, and when that finishes it calls StartAnimation
 * again. The loop runs until Hide stops every tween on the object and snaps it to the rest
 * position saved in Awake.
 */
using UnityEngine;
using System.Collections;

public class GenericArrow : MonoBehaviour 
{
	Hashtable animationOptions;
	public GameObject arrowSprite;
	Vector3 restPosition;

	void Awake()
	{
		animationOptions = new Hashtable();
		restPosition = transform.localPosition;
	}
	
	public void Show()
	{
		GetComponent<UIWidget>().alpha = 1;
		StartAnimation();
	}

	public void Hide()
	{
		// Stopping the tweens breaks the loop; a later Show starts it again. A move stopped part way
		// is undone, so the arrow does not drift.
		iTween.Stop(gameObject);
		transform.localPosition = restPosition;
		GetComponent<UIWidget>().alpha = 0;
	}

	public void StartAnimation()
	{
		transform.localScale = Vector3.one;
		float duration = 1.5f;
		
		animationOptions.Clear();
		animationOptions.Add("y", 0.95f);
		animationOptions.Add("x", 1.15f);
		animationOptions.Add("time", duration);
		animationOptions.Add("easetype", iTween.EaseType.easeOutElastic);
		// ScaleBy multiplies the current scale, so from one the sprite ends 1.15 wide by 0.95
		// tall; the ScaleTo in AnimateReset returns it to exactly one.
		iTween.ScaleBy(arrowSprite.gameObject, animationOptions);
		
		animationOptions.Clear();
		animationOptions.Add("y", 0.05f);
		animationOptions.Add("time", duration);
		animationOptions.Add("islocal", true);
		animationOptions.Add("easetype", iTween.EaseType.easeOutElastic);
		animationOptions.Add("oncomplete", "AnimateReset");
		animationOptions.Add("oncompletetarget", gameObject);
		// The move up of 0.05 here and the move down of 0.05 in AnimateReset cancel out, so each
		// cycle ends where it started.
		iTween.MoveBy(gameObject, animationOptions);
	}

	public void AnimateReset()
	{
		float duration = 0.5f;
		
		animationOptions.Clear();
		animationOptions.Add("y", 1.0f);
		animationOptions.Add("x", 1.0f);
		animationOptions.Add("time", duration);
		animationOptions.Add("easetype", iTween.EaseType.linear);
		iTween.ScaleTo(arrowSprite.gameObject, animationOptions);
		
		animationOptions.Clear();
		animationOptions.Add("y", -0.05f);
		animationOptions.Add("time", duration);
		animationOptions.Add("islocal", true);
		animationOptions.Add("easetype", iTween.EaseType.linear);
		animationOptions.Add("oncomplete", "StartAnimation");
		animationOptions.Add("oncompletetarget", gameObject);
		iTween.MoveBy(gameObject, animationOptions);
	}
}
