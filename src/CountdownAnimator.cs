/*
 * Runs a start countdown on a UI label while fading a background sprite out. Animate starts two
 * independent iTween value tweens: the background alpha runs from its starting value to zero over
 * totalDuration. The label steps through 3, 2, 1 and then the localized "go" text, each fading
 * from 1 to 0 over a third of totalDuration. Each label fade's completion callback re-enters
 * AnimateCountDown until the counter runs out. Both tweens reuse one options table.
 */
using UnityEngine;
using System.Collections;

public class CountdownAnimator : MonoBehaviour {
	
	public UISprite bgTexture;
	public UILabel countdownLabel;
	public float totalDuration;
	
	private int countdownNumber;
	private float bgTextureStartingAlpha;
	private Hashtable animationOptions;
	
	void Awake()
	{
		animationOptions = new Hashtable();
		
		// Captured once here, so each later Animate fades from the sprite's original alpha even if
		// an earlier run left it at zero.
		bgTextureStartingAlpha = bgTexture.alpha;
	}
	
	public void Animate()
	{
		countdownNumber = 3;
		
		AnimateBackground();
		AnimateCountDown();
	}
	
	void AnimateBackground()
	{
		// Hashtable.Add throws on a duplicate key, so the shared table has to be emptied before
		// each refill.
		animationOptions.Clear();
		animationOptions.Add( "from", bgTextureStartingAlpha );
		animationOptions.Add( "to", 0.0f );
		animationOptions.Add( "time", totalDuration );
        animationOptions.Add( "easetype", iTween.EaseType.linear );
		animationOptions.Add( "onupdate", "UpdateBackgroundAlpha" );
		animationOptions.Add( "onupdatetarget", gameObject );
		animationOptions.Add( "ignoretimescale", true );
		
        iTween.ValueTo( gameObject, animationOptions );
	}
	
	void UpdateBackgroundAlpha( float newAlpha )
	{
		bgTexture.alpha = newAlpha;
	}
	
	void AnimateCountDown()
	{
		if( countdownNumber > 0 )
		{
			countdownLabel.text = countdownNumber.ToString();
		}
		else
		{
			countdownLabel.text = Language.Get( "COUNTDOWN_FINISHED_GO" );
		}
		
		animationOptions.Clear();
		animationOptions.Add( "from", 1.0f );
		animationOptions.Add( "to", 0.0f );
		animationOptions.Add( "time", (totalDuration / 3.0f) );
        animationOptions.Add( "easetype", iTween.EaseType.linear );
		animationOptions.Add( "onupdate", "UpdateCountdownAlpha" );
		animationOptions.Add( "onupdatetarget", gameObject );
		animationOptions.Add( "ignoretimescale", true );
		
		// Trace from Animate: shows 3 then 2, shows 2 then 1, shows 1 then 0 (each chaining), then
		// shows the go text and drops to -1. That gives four fades in all.
		countdownNumber--;
		
		if( countdownNumber >= 0 )
		{
			animationOptions.Add( "oncomplete", "AnimateCountDown" );
			animationOptions.Add( "oncompletetarget", gameObject );
		}
		else
		{
			// Sent as the go text's fade starts, not when it ends; that last fade has no
			// completion callback, so the chain stops.
			EventManager.Broadcast( "SNAKE.COUNTDOWN_FINISHED" );
		}
		
        iTween.ValueTo( gameObject, animationOptions );
	}
	
	void UpdateCountdownAlpha( float newAlpha )
	{
		countdownLabel.alpha = newAlpha;
	}
}
