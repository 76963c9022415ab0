/*
 * Stands in for a disabled button. While its collider is on, it catches presses, shakes the button
 * it covers and calls OnDisabledClick if one is set. Reposition must run before any press, because
 * it stores that button and copies its BoxCollider size.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DisabledButtonDetector : MonoBehaviour 
{
	public SimpleDelegate OnDisabledClick;
	GameObject originalButton;
	Hashtable animationOptions;
	
	void Awake()
	{
		animationOptions = new Hashtable();
	}
	
	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			AnimateDisabled();

			if (OnDisabledClick != null)
			{
				OnDisabledClick();
			}
		}
	}
	
	void AnimateDisabled()
	{
		animationOptions.Clear();
		animationOptions.Add("x", 0.025f);
		animationOptions.Add("y", 0.025f);
		animationOptions.Add("time", 0.5f);
		animationOptions.Add("ignoretimescale", true);
		iTween.ShakePosition(originalButton, animationOptions);
	}
	
	public void Reposition(GameObject originalButton)
	{
		this.originalButton = originalButton;

		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		// Both objects need a BoxCollider, or this line throws.
		GetComponent<BoxCollider>().size = originalButton.GetComponent<BoxCollider>().size;
	}

	public void Activate()
	{
		collider.enabled = true;
	}

	public void Deactivate()
	{
		collider.enabled = false;
	}
}
