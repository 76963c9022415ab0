/*
 * Draws one result star that is drawn by three stacked sprites. UpdateStarProgress sets the fill
 * and awards the star once progress reaches 1; AwardStar plays a sound and a scale-pop animation
 * only the first time, guarded by the awarded flag. SetStarStatus switches the sprites directly,
 * without animating or changing the flag.
 */
using UnityEngine;
using System.Collections;

public class LevelCompleteStar : MonoBehaviour 
{
	public UISprite inactiveSprite;
	public UISprite fillingSprite;
	public UISprite awardedSprite;

	public bool levelFailed;
	/// <summary>
	/// Guards AwardStar so that the sound and the animation happen only once.
	/// </summary>
	private bool awarded;
	
	private Hashtable animationOptions;	
	
	public bool animate;
	
	void Awake()
	{
		animationOptions = new Hashtable();
		
		fillingSprite.fillAmount = 0;
		awardedSprite.alpha = 0;
	}
	
	void Update()
	{
		if(animate)
		{
			animate = false;
			AnimateStar();
		}
	}
	
	public void UpdateStarProgress(float progress)
	{
		fillingSprite.fillAmount = progress;
		// Values above 1 are passed to fillAmount unchanged, and they still award the star.
		if(progress >= 1)
		{
			AwardStar();
		}
	}
	
	/// <summary>
	/// Touches only sprite visibility, so a later AwardStar call still plays its sound and
	/// animation.
	/// </summary>
	public void SetStarStatus(bool awarded)
	{
		if(awarded)
		{
			inactiveSprite.enabled = false;
			fillingSprite.enabled = false;
			awardedSprite.enabled = true;
			awardedSprite.alpha = 1;
			awardedSprite.fillAmount = 1;
		}
		else
		{
			inactiveSprite.enabled = false;
			fillingSprite.enabled = true;
			fillingSprite.fillAmount = 1;
			awardedSprite.enabled = false;
		}
	}
	
	public void AwardStar()
	{
		if(!awarded)
		{
			AudioManager.PlaySFXAtPoint("U-5_StarAchievedC", Vector3.zero, 1, 1, 0);
			AnimateStar();
			// The flag is set after the animation starts, and it is never cleared inside this
			// class.
			awarded = true;
		}
	}
	
	public bool IsAwarded()
	{
		return awarded;
	}
	
	public void AnimateStar()
	{
		awardedSprite.alpha = 0;
		
		// A failed level shows the full filling sprite and keeps the awarded sprite hidden;
		// otherwise the fill is emptied and the awarded sprite is shown, and both cases pop from
		// 1.2 times the scale.
		if(levelFailed)
		{
			fillingSprite.fillAmount = 1;
			animationOptions.Clear();
			animationOptions.Add("x", 1.2f);
			animationOptions.Add("y", 1.2f);
			animationOptions.Add("time", 1f);
			animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
			animationOptions.Add("ignoretimescale", true);
			iTween.ScaleFrom(gameObject, animationOptions);
		}
		else
		{
			fillingSprite.fillAmount = 0;
			awardedSprite.alpha = 1;
			animationOptions.Clear();
			animationOptions.Add("x", 1.2f);
			animationOptions.Add("y", 1.2f);
			animationOptions.Add("time", .8f);
			animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
			animationOptions.Add("ignoretimescale", true);
			iTween.ScaleFrom(gameObject, animationOptions);
		}
	}
}
