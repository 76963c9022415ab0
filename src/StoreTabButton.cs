/*
 * Animates a main store tab. Selecting it swaps which of two sprites is visible and plays an
 * elastic bounce to 115%; pressing it shrinks it to 80% until release. Every tween sets
 * ignoretimescale, so these animations keep running when Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;

public class StoreTabButton : MonoBehaviour 
{
	public UISprite activeSprite;
	public UISprite inactiveSprite;
	
	private Hashtable iTweenOptions;
	private bool activated;
	
	void Awake()
	{
		iTweenOptions = new Hashtable();
		// Every tab starts in the unselected look before any toggle event arrives.
		UpdateGraphic( false );
	}
	
	public void OnValueChange( bool selected )
	{
		UpdateGraphic( selected );
		
		if( selected )
		{
			AnimateClicked();
		}
		else
		{
			AnimateUnselect();
		}
	}
	
	private void UpdateGraphic( bool selected )
	{
		if( selected )
		{
			activeSprite.alpha = 1.0f;
			inactiveSprite.alpha = 0.0f;
		} 
		else 
		{
			inactiveSprite.alpha = 1.0f;
			activeSprite.alpha = 0.0f;
		}
	}
	
	public void OnPress( bool isPressed )
	{
		if( isPressed )
		{
			AnimateSelect();
		}
		else
		{
			AnimateUnselect();
		}
	}
	
	private void AnimateClicked()
	{	
		// Only the click bounce stops running tweens, so it cuts off a press tween partway
		// through.
		iTween.Stop( gameObject );
		
		// The shared Hashtable is cleared first because Add throws on a duplicate key.
		iTweenOptions.Clear();
		
		iTweenOptions.Add( "scale", new Vector3(1.15f,1.15f,1) );
		iTweenOptions.Add( "time", 0.6f );
		iTweenOptions.Add( "easetype", iTween.EaseType.easeOutElastic );
		iTweenOptions.Add( "ignoretimescale", true );
		
		iTween.ScaleTo( gameObject, iTweenOptions );
	}
	
	private void AnimateSelect()
	{
		iTweenOptions.Clear();
		
		iTweenOptions.Add( "scale", new Vector3(0.8f,0.8f,1) );
		iTweenOptions.Add( "time", 0.6f );
		iTweenOptions.Add( "easetype", iTween.EaseType.easeOutElastic );
		iTweenOptions.Add( "ignoretimescale", true );
		iTween.ScaleTo( gameObject, iTweenOptions );
	}
	
	private void AnimateUnselect()
	{
		iTweenOptions.Clear();
		
		iTweenOptions.Add( "scale", new Vector3(1,1,1) );
		iTweenOptions.Add( "time", 0.6f );
		iTweenOptions.Add( "easetype", iTween.EaseType.easeOutElastic );
		iTweenOptions.Add( "ignoretimescale", true );
		
		iTween.ScaleTo( gameObject, iTweenOptions );
	}
}
