/*
 * Links a main store tab's toggle to its button graphics and to the store panel, and switches the
 * panel to this tab's section when the tab turns on.
 */
using UnityEngine;

public class StoreTab : MonoBehaviour
{
	public StorePanel storePanel;
	public StoreTabButton storeTabButton;
	public StorePanel.EStoreSection storeSection;
	public FTUE_EVENTS ftueEvent;

	public void OnValueChange( bool active )
	{	
		// Until the store service is initialized, toggle changes are ignored, so neither the
		// graphic nor the view changes.
		if (StoreService.Instance.storeInitialized) 
		{
			storeTabButton.OnValueChange (active);

			if (active) {
				// Only activation switches the view; turning the tab off leaves the panel alone.
				storePanel.ShowView (storeSection);
			}
		}

		
	}

	private void OnPress( bool pressed )
	{
		if( !GetComponent<UIToggle>().value )
		{
			storeTabButton.OnPress( pressed );
		}
	}
}
