/*
 * Animates a store sub-tab. Selecting it swaps which of two sprites is visible and plays an
 * elastic bounce to 115%; pressing it shrinks it to 80% until release. All tweens reuse one
 * options table, which each animation clears and refills.
 */
using UnityEngine;
using System.Collections;

public class StoreSubTabButton : MonoBehaviour 
{
	public UISprite activeSprite;	
	public UISprite inactiveSprite;

	private Hashtable iTweenOptions;
	private bool activated;

	void Awake()
	{
		// Unlike StoreTabButton, this sets no starting graphic, so the sprites keep their scene
		// alpha until the first value change.
		iTweenOptions = new Hashtable();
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
		// Stops running tweens on this object first, so an unfinished press tween does not fight
		// the bounce.
		iTween.Stop( gameObject );
		
		// Hashtable.Add throws on a key that is already present, so the shared table is cleared
		// before each refill.
		iTweenOptions.Clear();
		
		iTweenOptions.Add( "scale", new Vector3(1.15f,1.15f,1) );
		iTweenOptions.Add( "time", 0.6f );
		iTweenOptions.Add( "easetype", iTween.EaseType.easeOutElastic );
		
		iTween.ScaleTo( gameObject, iTweenOptions );
	}
	
	private void AnimateSelect()
	{
		iTweenOptions.Clear();
		
		// While held, the button shrinks to 80%; AnimateUnselect brings it back to full size.
		iTweenOptions.Add( "scale", new Vector3(0.8f,0.8f,1) );
		iTweenOptions.Add( "time", 0.6f );
		iTweenOptions.Add( "easetype", iTween.EaseType.easeOutElastic );
		iTween.ScaleTo( gameObject, iTweenOptions );
	}
	
	private void AnimateUnselect()
	{
		iTweenOptions.Clear();
		
		iTweenOptions.Add( "scale", new Vector3(1,1,1) );
		iTweenOptions.Add( "time", 0.6f );
		iTweenOptions.Add( "easetype", iTween.EaseType.easeOutElastic );
		
		iTween.ScaleTo( gameObject, iTweenOptions );
	}
}
