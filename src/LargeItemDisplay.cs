/*
 * Fills one store tile from a StoreProduct and tracks whether the tile is selected. SetData picks
 * a status from purchase, buff, equip and currency state, and shows either the candy price section
 * or the multi-use section. SetStatus colors the tag and, for owned, equipped and active products,
 * writes that text into the multi-use label. The product from the last SetData call is kept so
 * Select can broadcast it as SNAKE.STORE_ITEM_SELECTED. Awake records the texture's base position
 * and scale, so it has to run before SetData.
 */
using UnityEngine;
using SnakeStore;

public class LargeItemDisplay : MonoBehaviour
{
	private enum EProductStatus
	{
		PURCHASEABLE,
		NON_PURCHASEABLE,
		PURCHASED,
		EQUIPPED,
		ACTIVE
	}
	
	public UILabel	itemName;
	public UILabel	discountLabel;
	public UILabel  candyPriceLabel;
	public UILabel	multiuseLabel;
	public UILabel 	damageStatLabel;
	
	public UITexture 		itemTexture;
	public GameObject		newBanner;
	public GameObject 		discountBadge;
	public GameObject		candyPriceSection;
	public GameObject 		multiUseSection;
	public GameObject		damageStatSection;
	public UISprite 		selectedBackground;
	public UISprite			tagBackground;
	
	public Color			purchaseableColor;
	public Color 			equippedColor;
	public Color			activeColor;
	public Color 			purchasedColor;
	public Color 			notPurchaseableColor;	
	
	/// <summary>
	/// Product from the last SetData call, which Select broadcasts; it stays null until SetData has
	/// run.
	/// </summary>
	private SnakeStore.StoreProduct storeProductReference;
	/// <summary>
	/// The base values are read from the scene in Awake; the bundle values are fixed offsets used
	/// for bundle artwork.
	/// </summary>
	private Vector3 			textureBasePosition;
	private Vector3				textureBundlePosition;
	private Vector3				textureBaseScale;
	private Vector3				textureBundleScale;

	void Awake() 
	{
		// Both price sections start hidden; SetData always shows exactly one of them.
		candyPriceSection.SetActive( false );
		multiUseSection.SetActive( false );
		newBanner.SetActive( false );
		textureBasePosition = itemTexture.gameObject.transform.localPosition;
		textureBaseScale = itemTexture.gameObject.transform.localScale;
		
		textureBundlePosition = new Vector3(-1.0f, -4.0f, 0.0f);
		textureBundleScale = new Vector3(1.1f, 1.1f, 1);
	}

	void OnEnable()
	{
		// Subscribed only while enabled, so hidden tiles in the pool ignore clear requests.
		EventManager.AddListener( "SNAKE.STORE_CLEAR_SELECTION", OnClearSelection );
	}

	void OnDisable()
	{
		EventManager.RemoveListener( "SNAKE.STORE_CLEAR_SELECTION", OnClearSelection );
	}

	/// <summary>
	/// Tiles are reused for new product lists, so each call resets or overwrites every piece it
	/// touches. A purchased product becomes ACTIVE for buffs or PURCHASED otherwise, then EQUIPPED
	/// if the current hero wears it. An unpurchased real-money product is always PURCHASEABLE; a
	/// candy product is PURCHASEABLE only if the player can afford it.
	/// </summary>
	public void SetData( int index, StoreProduct storeProduct )
	{
		gameObject.name = index.ToString();
		// Undoes any bundle offset left on this tile by a previous product.
		itemTexture.gameObject.transform.localPosition = textureBasePosition;
		itemTexture.gameObject.transform.localScale = textureBaseScale;

		itemName.text    = storeProduct.GetProductName();
		
		bool purchased = storeProduct.purchased;
		
		if( storeProduct.category == "Bundle" )
		{
			itemTexture.transform.localPosition = textureBundlePosition;
			itemTexture.transform.localScale = textureBundleScale;
			StoreBundle currentBundle = ( storeProduct as StoreBundle );
			currentBundle.CheckPurchasedStatus();
		}

		//Buff can be purchased multipe times. Therefore check for buff status.
		
		if( storeProduct.category == "Buff" && !SnakeTools.IsCurrentlyInMainMenu() )
		{
			// Outside the main menu a buff counts as purchased only while it is active, so an
			// expired buff shows as buyable again; in the main menu the stored purchased flag is
			// kept.
			purchased = MonoSingleton<BuffManager>.Instance.IsBuffActive( storeProduct.id );
		}

		if( storeProduct.category == "Gear" )
		{   
			// A gear item without a damage stat hides the section, so a reused tile shows no
			// damage of the previous product.
			if ( storeProduct.HasStat( "damage" ) ) {
				damageStatSection.SetActive( true );
				damageStatLabel.text = storeProduct.GetIntStatValue("damage").ToString();
			} else {
				damageStatSection.SetActive( false );
			}
		}
		else
		{
			damageStatSection.SetActive( false );
		}

		
		if( purchased  )
		{
			ShowMultiUseSection();
			discountBadge.SetActive( false );
			if( storeProduct.category == "Buff" )
			{
				SetStatus( EProductStatus.ACTIVE );
			}
			else
			{
				SetStatus( EProductStatus.PURCHASED );
			}
			// Checked after the first SetStatus call, so equipped overrides owned or active.
			if( MonoSingleton<HeroManager>.Instance.GetCurrentHero().equipmentManager.HasEquipped( storeProduct ) )
			{
				SetStatus( EProductStatus.EQUIPPED );
			}
			discountBadge.SetActive( false );
		}
		else if( storeProduct.realCurrency )
		{
			ShowMultiUseSection();
			// Real-money prices go in the multi-use label instead of the candy section, and never
			// carry a discount badge.
			multiuseLabel.text = storeProduct.GetPriceStr();
			
			SetStatus( EProductStatus.PURCHASEABLE );
			discountBadge.SetActive( false );
		}
		else
		{
			ShowCandySection();
			candyPriceLabel.text = storeProduct.GetPriceStr();
			
			if( storeProduct.isSale ) 
			{
				discountBadge.SetActive( true );
				// A discount of 0.25 formats below as -25% and 0.05 as -05%. A sale price of zero
				// or less gives 100% or more, so it is capped at 0.99 and shown as -99%.
				float discount = 1.0f - ( storeProduct.salePrice / storeProduct.regPrice );
				if( discount >= 1.0f ) 
				{
					discount = 0.99f;
				}
				discountLabel.text = discount.ToString( "-#00%" );
			}
			else
			{
				discountBadge.SetActive( false );
			}
			
			// A price equal to the balance still counts as affordable.
			if( storeProduct.GetPriceFloat() <= MonoSingleton<StoreService>.Instance.GetTotalCurrency() )
			{
				SetStatus( EProductStatus.PURCHASEABLE );
			}
			else
			{
				SetStatus( EProductStatus.NON_PURCHASEABLE );
			}
		}
		
		itemTexture.mainTexture = storeProduct.productTexture;
		
		storeProductReference = storeProduct;
	}
	public void OnToggleSelect( bool isSelected )
	{
		if( isSelected )
		{
			Select();
		}
		else
		{
			Deselect();
		}
	}

	private void Select()
	{
		Debug.Log("Store product reference: " + storeProductReference);
		// LargeItemView listens for this event and fills its detail pane from the product.
		EventManager<StoreProduct>.Broadcast( "SNAKE.STORE_ITEM_SELECTED", storeProductReference ); 
		selectedBackground.gameObject.SetActive( true );
	}

	private void Deselect()
	{
		selectedBackground.gameObject.SetActive( false );
	}

	/// <summary>
	/// Runs on SNAKE.STORE_CLEAR_SELECTION, which LargeItemView broadcasts before it refills the
	/// grid or selects the first tile.
	/// </summary>
	private void OnClearSelection()
	{
		Deselect();
	}
	private void ShowCandySection()
	{
		candyPriceSection.SetActive( true );
		multiUseSection.SetActive( false );
	}
	
	private void ShowMultiUseSection()
	{
		candyPriceSection.SetActive( false );
		multiUseSection.SetActive( true );
	}
	
	/// <summary>
	/// PURCHASEABLE and NON_PURCHASEABLE only recolor the tag and leave the multi-use label as the
	/// caller set it.
	/// </summary>
	private void SetStatus( EProductStatus productStatus )
	{
		switch ( productStatus ) 
		{
			case EProductStatus.PURCHASED:
			{
				tagBackground.color = purchasedColor;
				multiuseLabel.text = Language.Get("STORE_ITEM_STATUS_OWNED");
			} 
			break;
			case EProductStatus.EQUIPPED:

			{
				tagBackground.color = equippedColor;
				multiuseLabel.text = Language.Get("STORE_ITEM_STATUS_EQUIPPED");
			}
			break;
			case EProductStatus.PURCHASEABLE:
				tagBackground.color = purchaseableColor;
				break;
			case EProductStatus.NON_PURCHASEABLE:
				tagBackground.color = notPurchaseableColor;
				break;
			case EProductStatus.ACTIVE:
			{
				tagBackground.color = activeColor;
				multiuseLabel.text = Language.Get("STORE_ITEM_STATUS_ACTIVATED");
			}
			break;
		}
	}
}
