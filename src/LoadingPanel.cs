/*
 * Animates the loading screen in two ways. A coroutine started in Awake rotates the spinning
 * sprite's parent about z by spinningSpeed every frame while it runs. An iTween value tween
 * started in Start ping-pongs a colour between color1 and color2 every two seconds and passes it
 * to UpdateColor, which tints both the spinner and the loading bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPanel : GUIPanelBase 
{
	public UISprite loadingBarSprite;
	public GameObject spinningSpriteObject;
	public float spinningSpeed;
	public Color color1;
	public Color color2;
	
	Vector3 rotation = new Vector3(0f, 0f, 1f);
	Hashtable animationOptions;
	UISprite spinningSprite;

	void Awake()
	{
		spinningSprite = spinningSpriteObject.GetComponent<UISprite>();
		StartCoroutine(IconSpin());
	}

	protected override void OnActivate()
	{
		base.OnActivate();
	}

	void Start ()
	{
		animationOptions = new Hashtable();
		animationOptions.Add("from", color1);
		animationOptions.Add("to", color2);	
		animationOptions.Add("time", 2f);
		animationOptions.Add("easetype", iTween.EaseType.linear);
		animationOptions.Add("looptype", iTween.LoopType.pingPong);
		animationOptions.Add("onupdate", "UpdateColor");
		animationOptions.Add("onupdatetarget", gameObject);
		iTween.ValueTo(gameObject, animationOptions);
	}
	
	void UpdateColor (Color color)
	{
		spinningSprite.color = color;
		loadingBarSprite.color = color;
	}

	IEnumerator IconSpin()
	{
		while (true)
		{
			spinningSprite.parent.transform.Rotate(rotation * spinningSpeed);
			yield return null;
		}
	}
}
