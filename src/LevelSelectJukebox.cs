/*
 * Drives the level-select wheel. On Start it sorts child islands by name, spaces them evenly on a
 * circle and fills the level list. An angle interpolator then spins the islands root toward a
 * target angle. Drags change that target, and releases or island picks snap it to a multiple of
 * the spacing. Each frame the banner shows the name of the island nearest the current angle and
 * fades as the wheel moves off a snap point. Touches that miss the UI fall through to this object
 * and are ray-cast against 3D buttons first.
 */
using UnityEngine;

public class LevelSelectJukebox : MonoSingleton<LevelSelectJukebox> {
	
	[System.Serializable]
	public class TimeOfDayMood
	{
		public Color cloudsLightColor;
		public Color cloudsDarkColor;
		public Color vignetteColor;
		public float hour;
	}
	
	public float rotationOffset = 0;
	public Transform islandsRoot;
	public Transform levelNamesRoot;
	public UIScrollView levelNamesScrollView;
	public UICamera NGUICamera;
	public UILabel levelNameBannerLabel;
	public UITexture levelNameBanner;
	public UILabel currentLevelTooltip;
	
	public TimeOfDayMood[] timeOfDayMoods;
	
	private Island[] islands;
	private bool dragStarted = false;
	private bool touchBeingHandledByLevelButtons;
	private Collider currentCollider;
	private float grid;
	public float radius = 1.5f;
	
	private AngleSDInterpolator angleInterpolator = new AngleSDInterpolator(0.25f);
	
	void Start()
	{
		System.Collections.Generic.List<Island> islandsList = new System.Collections.Generic.List<Island>( GetComponentsInChildren<Island>() );
		islandsList.Sort();
		islands = islandsList.ToArray();
		
		// Makes NGUI send unhandled touch events here, which is how OnPress and OnDrag receive
		// wheel drags.
		UICamera.fallThrough = gameObject;
		
		// Degrees between neighbouring islands, e.g. 90 for four islands. It divides by zero if
		// there are no islands.
		grid = 360.0f / islands.Length;
		
		for( int i = 0; i < islands.Length; i++ )
		{
			islands[i].index = i;
			islands[i].cachedTransform.localPosition = DorveroTools.SphericalOffset( new Vector3( radius, 0, -i * grid ) );
		}
		
		transform.position = -DorveroTools.SphericalOffset(new Vector3(radius, -0.5f, 0));
		
		PopulateLevelList();
	}
	
	void Update()
	{		
		angleInterpolator.Update();
		
		if( !float.IsNaN(angleInterpolator.value) )
		{
			islandsRoot.localEulerAngles = new Vector3( 0.0f, angleInterpolator.value + rotationOffset, 0.0f );
			
			float val = Mathf.Round( angleInterpolator.value / grid ) * grid;
			float alpha = Mathf.Abs( angleInterpolator.value - val );
			
			// Fades fully over 8° off a snap point: 4° off gives alpha 0.5, and 8° or more gives
			// 0.
			levelNameBanner.alpha = Mathf.Lerp( 1.0f, 0.0f, alpha * 0.125f );
			
			// Rounds to the nearest island index and wraps negatives. With grid 90: angle 100
			// gives (100+45)/90 = 1.61, so index 1. Angle -100 gives Repeat(-0.61, 4) = 3.39, so
			// index 3.
			int wantedIndex = (int)Mathf.Repeat( ( angleInterpolator.value + grid * 0.5f ) / grid, islands.Length );
			wantedIndex = Mathf.Clamp( wantedIndex, 0, islands.Length - 1 );
			levelNameBannerLabel.text = Language.Get( islands[ wantedIndex ].nameKey );
		}
	}
	
	void LateUpdate()
	{
		// Converts a fixed world point through the jukebox camera's viewport into NGUI world
		// space, so the banner tracks that 3D spot.
		Vector3 v = JukeboxCamera.current.cachedCamera.WorldToViewportPoint( new Vector3( 0, -1, -1 ) );
		Vector3 pos = NGUICamera.cachedCamera.ViewportToWorldPoint( v );
		levelNameBanner.cachedTransform.position = pos;
		
		// current level tooltip
		if( LevelButton.current != null )
		{
			v = JukeboxCamera.current.cachedCamera.WorldToViewportPoint( LevelButton.current.cachedTransform.position + new Vector3( 0.0f, -0.75f, 0.0f ) );
			pos = NGUICamera.cachedCamera.ViewportToWorldPoint( v );
			
			currentLevelTooltip.cachedTransform.position = pos;
		}
			
		// Fades one alpha unit per second every frame, so the tooltip vanishes unless something
		// else raises its alpha.
		currentLevelTooltip.alpha -= Time.deltaTime;
	}
	
	private Collider GetButton( Vector2 screenPos )
	{
		// Casts from the last touch position. Only hits on the Default layer whose collider name
		// contains "Button" count; those are also stored in currentCollider.
		Ray ray = JukeboxCamera.current.cachedCamera.ScreenPointToRay( UICamera.lastTouchPosition );
		
		RaycastHit rayhit;
		
        if( Physics.Raycast( ray, out rayhit ) &&
			rayhit.collider.gameObject.layer == LayerMask.NameToLayer( "Default" ) &&
			rayhit.collider.name.Contains( "Button" ) )
        {
            currentCollider = rayhit.collider;
			return currentCollider;
        }
		
		return null;
	}
	
	void OnPress(bool isDown)
	{
		if(isDown)
		{
			currentCollider = GetButton( UICamera.lastTouchPosition );
			
			if( currentCollider != null )
			{
				// A pressed 3D button gets the press and blocks drags until release. Otherwise the
				// press arms a drag.
				currentCollider.SendMessage( "OnPress", true, SendMessageOptions.DontRequireReceiver );	
				touchBeingHandledByLevelButtons = true;
			}
			else
			{
				dragStarted = true;
			}
		}
		else
		{
			if( currentCollider != null )
			{
				currentCollider.SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );	
				// On release the button receives both OnPress(false) and OnClick. A release with
				// no button snaps the wheel.
				currentCollider.SendMessage( "OnClick", false, SendMessageOptions.DontRequireReceiver );	
				
				currentCollider = null;
			}
			else
			{
				CenterOnClosestIsland();
			}
			
			touchBeingHandledByLevelButtons = false;
		}
	}
	
	/// <summary>
	/// If the angle is within 1° of the nearest multiple of grid, it snaps there. Otherwise it
	/// steps to the multiple on the far side. Grid 90, angle 30: nearest is 0, offset +30, so the
	/// target is round(120/90)·90 = 90. Angle 60: nearest 90, offset −30, so the target is
	/// round(−30/90)·90 = 0.
	/// </summary>
	public void CenterOnClosestIsland()
	{
		float val = Mathf.Round( angleInterpolator.value / grid ) * grid;
		
		if( Mathf.Abs( angleInterpolator.value - val ) > 1.0f )
		{
			angleInterpolator.targetValue = Mathf.Round( ( angleInterpolator.value + Mathf.Sign( angleInterpolator.value - val ) * grid ) / grid ) * grid;
		}
		else
		{
			angleInterpolator.targetValue = val;
		}
	}
	
	public void OnDrag(Vector2 delta)
	{
		// Drags are ignored while the FTUE panel is shown.
		if( FTUEPanel.Instance.gameObject.activeSelf )
			return;
		
		if( touchBeingHandledByLevelButtons == false )
		{
			if( dragStarted )
			{
				dragStarted = false;
				// On the first drag after a press, the touch's accumulated total delta is also
				// applied. Every drag turns the target by −delta.x/8 degrees, so 80 pixels is 10°.
				angleInterpolator.targetValue -= UICamera.currentTouch.totalDelta.x * 0.125f;
			}
			
			angleInterpolator.targetValue -= delta.x * 0.125f;
		}
	}
	
	public void PopulateLevelList()
	{
		int listIndex = 0;
		
		// listIndex counts buttons across all islands in sorted island order, giving one
		// continuous list index.
		for( int j = 0; j < islands.Length; j++ )
		{
			LevelButton[] buttons = islands[j].GetComponentsInChildren<LevelButton>();
			for( int i = 0; i < buttons.Length; i++ )
			{
				buttons[i].listIndex = listIndex;
				
				int levelNumber = buttons[i].gameplayData.levelData.levelNumber;
				
				bool isLocked = !MonoSingleton<UserDataManager>.Instance.IsLevelUnlocked( levelNumber );
				int stars = MonoSingleton<UserDataManager>.Instance.GetLevelProgress( levelNumber ).starsCollected;
				
				buttons[i].SetInfo( stars, isLocked, Language.Get( buttons[i].gameplayData.levelData.levelNameKey ), levelNumber == MonoSingleton<UserDataManager>.Instance.GetLastUnlockedLevel() );
				
				// Registers each level's gameplay data with GameplayDataManager under its file
				// name, plus the following level's data when present.
				MonoSingleton<GameplayDataManager>.Instance.AddDataDict( buttons[i].gameplayDataFileName, buttons[i].gameplayData );
				
				if( buttons[i].nextGameplayData != null )
				{
					MonoSingleton<GameplayDataManager>.Instance.AddNextDataDict( buttons[i].gameplayDataFileName, buttons[i].nextGameplayData );
				}
				
				listIndex++;
			}
		}
		
		levelNamesRoot.GetComponent<UIGrid>().Reposition();
	}
	
	public void CenterOnIsland(int index){
		float grid = 360.0f / islands.Length; 
		// The two negations cancel, so the target is index·grid (index 3 of 4 gives 270°).
		angleInterpolator.targetValue = -index * -grid;
	}
}
