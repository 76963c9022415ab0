/*
 * Toggles a level list panel between local y 900 (expanded) and y 0 (collapsed). It flips the
 * arrow sprite and tweens the jukebox camera's horizontal view offset over 0.5 s between 0 and
 * JukeboxCamera.xOffsetForLevelList. On its first Update it forces the expanded state, and the
 * expanded flag decides which way each click goes.
 */
using UnityEngine;

public class LevelListCollapseExpandButton : MonoBehaviour {
	
	public UISprite arrowSprite;
	
	public GameObject levelListPanel;
	
	private bool expanded;
	private bool firstUpdate;
	
	void Update()
	{
		// force the level list to be active so all buttons line up properly
		if( firstUpdate == false )
		{
			Vector3 pos = levelListPanel.transform.localPosition;
			pos.y = 900.0f;
			levelListPanel.transform.localPosition = pos;
			
			expanded = true;
			
			firstUpdate = true;
			
			// This first-frame rotation (180° about y) differs from the 0° set by Expand, though
			// both mean expanded.
			arrowSprite.cachedTransform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
		}
	}
	
	void OnClick()
	{
		if( expanded == true )
		{
			Collapse();
		}
		else
		{
			Expand();
		}
	}
	
	void Collapse()
	{
		arrowSprite.cachedTransform.localEulerAngles = new Vector3( 0.0f, 0.0f, 180.0f );
		
		expanded = false;
		
		iTween.MoveTo( levelListPanel, iTween.Hash( "y", 0, "islocal", true, "time", 0.5f, "easetype", "easeInOutQuad" ) );
		// Collapsing shifts the camera from offset 0 to the list offset. Expand runs the same
		// tween in reverse.
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0, "to", JukeboxCamera.xOffsetForLevelList, "time", 0.5f, "easetype", "easeInOutQuad", "onupdate", "UpdateCameraOffsetValue", "onupdatetarget", gameObject ) );
	}
	
	void Expand()
	{
		arrowSprite.cachedTransform.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
		
		iTween.MoveTo( levelListPanel, iTween.Hash( "y", 900, "islocal", true, "time", 0.5f, "easetype", "easeInOutQuad" ) );
		iTween.ValueTo( gameObject, iTween.Hash( "from", JukeboxCamera.xOffsetForLevelList, "to", 0, "time", 0.5f, "easetype", "easeInOutQuad", "onupdate", "UpdateCameraOffsetValue", "onupdatetarget", gameObject ) );
		
		expanded = true;
	}
	
	void UpdateCameraOffsetValue( float value )
	{
		// Requires JukeboxCamera.current to be set, which happens in that camera's Awake.
		JukeboxCamera.current.viewOffset = new Vector2( value, 0.0f );
	}
}
