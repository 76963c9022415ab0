/*
 * Drives the store's item grid and its detail pane. UpdateDisplayGrid grows a pool of
 * LargeItemDisplay tiles from the storeItemDisplay prefab as needed, gives each product to one
 * tile, hides the spare tiles, then selects the first tile or shows a no-items message. The
 * selection comes back as SNAKE.STORE_ITEM_SELECTED, which OnSelectedItem turns into a name, a
 * description and a scaled texture. Init must run before any selection so the base texture scale
 * and position are recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using SnakeStore;

public class LargeItemView : GUIPanelBase
{ 
	public UITexture 	selectedItemTexture;
	public UILabel   	selectedItemName;
	public UILabel 		selectedItemDescription;
	public UIGrid    	storeItemDisplayGrid;
	public GameObject	storeItemDisplay;
	public UIScrollView scrollView;
	
	/// <summary>
	/// The base values are read from the scene in Init; the bundle values are fixed and used only
	/// for bundle artwork.
	/// </summary>
	private Vector3 		selectedTextureBaseScale;
	private Vector3			selectedTextureBundleScale;
	private Vector3			selectedTextureBasePosition;
	private Vector3			selectedTextureBundlePosition;

	void OnEnable()
	{
		EventManager<StoreProduct>.AddListener( "SNAKE.STORE_ITEM_SELECTED", OnSelectedItem );
	}

	void OnDisable()
	{
		EventManager<StoreProduct>.RemoveListener( "SNAKE.STORE_ITEM_SELECTED", OnSelectedItem );
	}
    
    public override void Init()
    {
		base.Init();
		selectedTextureBaseScale = selectedItemTexture.gameObject.transform.localScale;
		selectedTextureBasePosition = selectedItemTexture.gameObject.transform.localPosition;
		
		selectedTextureBundleScale = new Vector3(2.4f, 2.4f, 1);
		selectedTextureBundlePosition = new Vector3(-450.0f, -77.0f, 0.0f);
    }
   
    public void UpdateDisplayGrid( List<StoreProduct> productList )
    {		
		// Reset both before and after the rebuild; the second reset comes after the grid is
		// flagged for repositioning.
		scrollView.ResetPosition();

		EventManager.Broadcast( "SNAKE.STORE_CLEAR_SELECTION", MessengerMode.DONT_REQUIRE_LISTENER );

		if( productList == null )
		{
			productList = new List<StoreProduct>();
		}

		// The pool only grows. With 5 tiles and 8 products, 3 tiles are created; with 8 tiles and
		// 3 products, none are created and 5 are hidden.
		int numButtons = storeItemDisplayGrid.transform.childCount;
		if( numButtons < productList.Count )
		{
			CreateStoreButtons( productList.Count - numButtons );
		}
		
		UpdateDisplayInfo( productList );
		
		if( productList.Count == 0 )
		{
			SetNoItemsAvailable();
		} 
		else
		{
			// A non-empty list guarantees at least one child in the grid after CreateStoreButtons,
			// so child 0 exists here.
			SelectFirstItem();			
		}
		
		storeItemDisplayGrid.repositionNow = true;
		scrollView.ResetPosition();
	}

	public void SelectFirstItem()
	{	
		EventManager.Broadcast( "SNAKE.STORE_CLEAR_SELECTION", MessengerMode.DONT_REQUIRE_LISTENER );
		// Setting the toggle value and also calling OnToggleSelect directly makes the tile
		// broadcast the selection, which fills the detail pane. The grid must have at least one
		// child.
		storeItemDisplayGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
		storeItemDisplayGrid.transform.GetChild(0).GetComponent<LargeItemDisplay>().OnToggleSelect( true );
	}

	public void ClearSelected()
	{
		// Only the text is cleared; the texture stays as it was.
		selectedItemName.text = string.Empty;
		selectedItemDescription.text = string.Empty;
	}
	
	public void SetNoItemsAvailable()
	{
		selectedItemName.text = Language.Get( "STORE_NO_ITEM_TITLE" );
		selectedItemDescription.text = Language.Get( "STORE_NO_ITEM_DESCRIPTION" );
		selectedItemTexture.mainTexture = null;
	}

	public void OnSelectedItem( StoreProduct selectedStoreProduct )
	{
		selectedItemName.text = selectedStoreProduct.GetProductName();
		selectedItemDescription.text = selectedStoreProduct.GetProductDescription(); 
		selectedItemTexture.mainTexture = selectedStoreProduct.productTexture;
		
		// Bundle artwork gets the fixed larger scale and offset; every other product gets the base
		// values back, which undoes a previous bundle.
		if( selectedStoreProduct.category == "Bundle" )
		{
			selectedItemTexture.gameObject.transform.localScale = selectedTextureBundleScale;
			selectedItemTexture.gameObject.transform.localPosition = selectedTextureBundlePosition;
		}
		else
		{
			selectedItemTexture.gameObject.transform.localScale = selectedTextureBaseScale;
			selectedItemTexture.gameObject.transform.localPosition = selectedTextureBasePosition;
		}
	}

	public void UpdateDisplayInfo( List<StoreProduct> productList )
	{		
		StoreProduct storeProduct;
		
		// Tile i shows product i; tiles past the end of the list are hidden but kept for later
		// lists.
		for( int i=0; i<storeItemDisplayGrid.transform.childCount; i++ )
		{		  
			LargeItemDisplay displayCtrl = storeItemDisplayGrid.transform.GetChild(i).GetComponent<LargeItemDisplay>();
			
			if( i < productList.Count )
			{		
				storeProduct = productList[i];

				displayCtrl.gameObject.SetActive( true ); 
				displayCtrl.SetData( i, storeProduct );
			}
			else
			{
				displayCtrl.gameObject.SetActive( false ); 
			}
		}
	}
	
	private void CreateStoreButtons(int amountToCreate)
	{
		for( int i=0; i<amountToCreate; i++ )
		{		  
			GameObject newDisplayButton = Instantiate( storeItemDisplay, Vector3.zero, Quaternion.identity ) as GameObject;
			
			// Assigning the parent keeps the world transform, so local position and scale are
			// reset to fit the grid.
			newDisplayButton.transform.parent = storeItemDisplayGrid.transform;
			newDisplayButton.transform.localPosition = Vector3.zero;
			newDisplayButton.transform.localScale = Vector3.one;
			// Lets a drag that starts on a tile scroll the list.
			newDisplayButton.GetComponent<UIDragScrollView>().scrollView = scrollView;
		}
	}
}
