/*
 * Passes a sub-tab toggle's value changes and press events on to its StoreSubTabButton, which
 * handles the graphics and animation.
 */
using UnityEngine;

public class StoreSubTab : MonoBehaviour
{
	public StorePanel storePanel;
	public StoreSubTabButton storeSubTabButton;
	public StorePanel.EStoreSubsection storeSubSection;

	public void OnValueChange( bool active )
	{		 
		storeSubTabButton.OnValueChange( active );
	}

	private void OnPress( bool pressed )
	{
		// Presses on the active sub-tab are ignored, so it keeps its enlarged clicked scale.
		if( !GetComponent<UIToggle>().value )
		{
			storeSubTabButton.OnPress( pressed );
		}
	}
}
