/*
 * Places a health bar on screen over a character's pivot each frame and moves its fill toward the
 * target through an interpolator. The fill is red below 0.25, yellow below 0.5 and green
 * otherwise. Alpha drops by one per second, so the bar fades unless alpha is raised again.
 */
using System;
using UnityEngine;

public class HealthBar : OptimizedGameObject 
{
	[NonSerialized]
	public float alpha;
	
	UIProgressBar progressBar;
	CharacterBase character;
	private FloatSDInterpolator valueInterpolator = new FloatSDInterpolator(0.25f);
	
	/// <summary>
	/// Reading value returns the target, not the fill currently shown.
	/// </summary>
	public float value
	{
        get 
		{ 
			return valueInterpolator.targetValue; 
		}
		
		set 
		{ 
			valueInterpolator.targetValue = value; 
		}
	}
	
	void Awake()
	{
		progressBar = GetComponent<UIProgressBar>();
		valueInterpolator.value = 1f;
	}
	
	void LateUpdate()
	{
		// Screen coordinates are shifted so the centre becomes the origin, then scaled to NGUI
		// units and moved left by half the bar width to centre the bar.
		Vector2 healthBarPosition = (Vector2)GameManager.gameCamera.cachedCamera.WorldToScreenPoint(character.healthBarPivot.position) - new Vector2(Screen.width, Screen.height) * 0.5f;
		healthBarPosition = Vector2.Scale(healthBarPosition, DorveroTools.NGUIScreenSizeAdjustment) - new Vector2(progressBar.foregroundWidget.width * 0.5f, 0.0f);
		cachedTransform.localPosition = (Vector3)healthBarPosition;
		
		valueInterpolator.Update();
		progressBar.value = valueInterpolator.value;

        if (progressBar.value < 0.25f)
        {
            progressBar.foregroundWidget.color = Color.red;
        }
        else if (progressBar.value < 0.5f)
        {
            progressBar.foregroundWidget.color = Color.yellow;
        }
        else
        {
            progressBar.foregroundWidget.color = Color.green;
        }

        progressBar.backgroundWidget.alpha = progressBar.foregroundWidget.alpha = alpha;
		alpha -= Time.deltaTime;
	}
	
	public void SetCharacter(CharacterBase character)
	{
		this.character = character;
	}
}
