/*
 * Keeps track of the selected hero pal and the leader pal, spawning each from its store product's
 * pool under this object. Awake reads the saved hero index and leader ID, and a coroutine fills
 * palList once the store service is initialized. LoadHero and ChangeCurrentHero index that list by
 * currentHeroIndex. Leader changes travel through the SNAKE.LEADER_CHANGED event, which Start
 * broadcasts with the saved ID and OnLeaderChanged handles by saving it and fetching the portrait.
 * The hero sits below the manager on the CharacterSnapshot layer, which a camera renders into a
 * texture, and the O and P keys cycle test weapons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SnakeStore;

public class HeroManager : MonoSingleton<HeroManager> {

    // Published variables
    public List<StoreProduct> palList;

    // Private variables
    private GameObject currentHeroGO;					//  ** Last used hero
    /// <summary>
    /// Index into palList, which holds entries only after LoadAvailableHeroes has seen the store
    /// initialized.
    /// </summary>
    private int currentHeroIndex;

    private Hero currentHero;

    /// <summary>
    /// ID of the leader pal, kept in step with saved user data by OnLeaderChanged and used by
    /// LoadLeader to look up the store product.
    /// </summary>
    private string leaderID;
    private GameObject currentLeaderGO;
    private Hero currentLeader;
    /// <summary>
    /// Set only by the store portrait lookup in OnLeaderChanged or its deferred coroutine, so it
    /// stays null while the store is still initializing.
    /// </summary>
    private Texture2D currentLeaderPortrait;

    /// <summary>
    /// Created lazily by GetHeroRenderTexture; a non-null value means the preview camera and its
    /// texture already exist.
    /// </summary>
    private GameObject previewCamera;

    //for weapon testing.
    private List<string> weaponIdList;
    /// <summary>
    /// Position in weaponIdList, moved by the O and P keys in Update.
    /// </summary>
    private int weaponIndex;
    //-----------------------attackingpal/(heroManager)
    private void Awake()
    {
        currentHeroIndex = MonoSingleton<UserDataManager>.Instance.GetLastSelectedHeroIndex();
        leaderID = MonoSingleton<UserDataManager>.Instance.GetLeaderID();

        // palList stays null until this coroutine sees the store initialized, so code that indexes
        // palList before then finds it null.
        StartCoroutine(LoadAvailableHeroes());

        //$ testing weapons
        weaponIdList = new List<string>();
        weaponIdList.Add("Melee1");
        weaponIdList.Add("Melee2");
        weaponIdList.Add("Melee3");
        weaponIdList.Add("Melee4");
        weaponIdList.Add("Range1");
        weaponIdList.Add("Range2");
        weaponIdList.Add("Range3");
        weaponIdList.Add("Range4");
        weaponIndex = 0;




    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.O)){
            if(MonoSingleton<StoreService>.Instance.storeInitialized == true){
                // Steps backwards with wrap-around: with eight IDs, index 0 goes to 7.
                if(weaponIndex == 0){
                    weaponIndex = weaponIdList.Count-1;
                }
                else{
                    weaponIndex--;

                }
                // In the main menu the index still moves but nothing is equipped.
                if(Application.loadedLevelName != "MainMenu")
                  GameManager.snake.head.equipmentManager.EquipItem(MonoSingleton<StoreService>.Instance.GetStoreProductById(weaponIdList[weaponIndex]), true);
            }
        }


        if (Input.GetKeyDown(KeyCode.P))
        {
            if (MonoSingleton<StoreService>.Instance.storeInitialized == true)
            {
                weaponIndex++;
                // Forward wrap: from index 7 of eight IDs, 8 % 8 gives 0.
                weaponIndex = weaponIndex % weaponIdList.Count;
                if (Application.loadedLevelName != "MainMenu")
                  GameManager.snake.head.equipmentManager.EquipItem(MonoSingleton<StoreService>.Instance.GetStoreProductById(weaponIdList[weaponIndex]), true);

            }

        }
    }

    void Start()
    {
        // Start runs after this component's OnEnable, so its own listener receives the saved
        // leader ID, saving it again and fetching its portrait.
        EventManager<string>.Broadcast("SNAKE.LEADER_CHANGED", leaderID);

		
    }

    void OnEnable() {
        // The listener follows the enable state, so a disabled manager ignores leader changes
        // until it is enabled again.
        EventManager<string>.AddListener("SNAKE.LEADER_CHANGED", OnLeaderChanged);

    }

    void OnDisable() {
        EventManager<string>.RemoveListener("SNAKE.LEADER_CHANGED", OnLeaderChanged);
    }

	private void OnStoreOpen(StorePanel.EStoreSection section) {
		if (currentHeroGO != null) {
			currentHeroGO.gameObject.SetActive(true);
		}
	}
	
	private void OnStoreClose() {
		currentHeroGO.gameObject.SetActive(false);
	}

    private IEnumerator LoadAvailableHeroes() {
        while (MonoSingleton<StoreService>.Instance.storeInitialized == false) {
            yield return null;
        }
		
		palList = MonoSingleton<StoreService>.Instance.GetProductList("Pal");
    }
	
	public void ChangeCurrentHero(bool selectNext) {
		int newHeroIndex = currentHeroIndex;
		
		if (selectNext)
		{
			// With three pals, next from index 2 gives (2 + 1) % 3 = 0; previous from 0 drops to
			// -1 and wraps to 2.
			newHeroIndex = (newHeroIndex + 1) % palList.Count;
		}
		else
		{
			newHeroIndex--;
			if(newHeroIndex < 0)
			{
				newHeroIndex = palList.Count - 1;
			}
		}

		currentHeroIndex = newHeroIndex;
		// The old hero goes back to its pool before LoadHero spawns the new one, so a hero must
		// already be loaded when this runs.
		currentHero.cachedPoolManaged.Despawn ();
		LoadHero();
		// Broadcast only after currentHero and currentHeroGO point at the new hero, so listeners
		// reading them see it.
		EventManager.Broadcast("SNAKE.HERO_CHANGED");
    }
	
	public StoreProduct GetCurrentHeroStoreProduct() {
		return palList[currentHeroIndex];
	}
	
    // Return game object for current hero
    public GameObject GetCurrentHeroObject() {
        return currentHeroGO;
    }
	
	public Hero GetCurrentHero() {
		Debug.Log("GetCurrentHero: " + currentHero);

		// Lazy load: the first call spawns the hero through LoadHero, later calls return the
		// cached one.
		if(currentHero == null) {
			LoadHero();
		}

		Debug.Log("GetCurrentHero2: " + currentHero);

		return currentHero;
	}

    public Hero GetCurrentLeader() {
        if(currentLeader == null) {
            LoadLeader();
        }

        return currentLeader;
    }
	
    public Hero GetNewLeader(string leaderID)
    {
        PoolManaged prefab = MonoSingleton<StoreService>.Instance.GetStoreProductById(leaderID).productObject.GetComponent<PoolManaged>();
        PoolManager.InitializePoolAndIntancesForPrefab(prefab);
        PoolManaged pm = PoolManager.Pools[prefab.poolName].SpawnAt(prefab.gameObject, Vector3.zero, Quaternion.identity);
        Hero heroScript = pm.GetComponent<Hero>();

        heroScript.RestoreHeroEquipment();
		currentLeaderGO = pm.gameObject;
		pm.transform.parent = transform;
		pm.transform.localPosition = Vector3.zero;
		
        currentLeader = pm.GetComponent<Hero>();
        currentLeader.heroID = leaderID;
        currentLeader.heroLevel = MonoSingleton<UserDataManager>.Instance.GetHeroLevel(leaderID);
        // Unlike LoadLeader, this also runs OnLeaderChanged so the new ID is saved and its
        // portrait fetched.
        OnLeaderChanged(currentLeader.heroID);
        return currentLeader;
    }

    /// <summary>
    /// Defers GetNewLeader until the store reports it is initialized, because the product lookup
    /// goes through the store.
    /// </summary>
    IEnumerator GetNewLeaderDelayed(string leaderID)
    {
        while (MonoSingleton<StoreService>.Instance.storeInitialized == false)
        {
            yield return null;
        }

        GetNewLeader(leaderID);
    }
    void LoadLeader()
    {
        // The prefab comes from the store product with leaderID, and its pool is set up before
        // anything is spawned from it.
        PoolManaged prefab = MonoSingleton<StoreService>.Instance.GetStoreProductById(leaderID).productObject.GetComponent<PoolManaged>();
        PoolManager.InitializePoolAndIntancesForPrefab(prefab);
        PoolManaged pm = PoolManager.Pools[prefab.poolName].SpawnAt(prefab.gameObject, Vector3.zero, Quaternion.identity);
        Hero heroScript = pm.GetComponent<Hero>();

        heroScript.RestoreHeroEquipment();
		currentLeaderGO = pm.gameObject;
		pm.transform.parent = transform;
		pm.transform.localPosition = Vector3.zero;
		
        currentLeader = pm.GetComponent<Hero>();
        currentLeader.heroID = leaderID;
        currentLeader.heroLevel = MonoSingleton<UserDataManager>.Instance.GetHeroLevel(leaderID);
    }
	
	void LoadHero(bool hideWeapon = false) {
        //part of hero manager
		PoolManaged prefab = palList[currentHeroIndex].productObject.GetComponent<PoolManaged>();
        PoolManager.InitializePoolAndIntancesForPrefab(prefab);
        PoolManaged pm = PoolManager.Pools[prefab.poolName].SpawnAt(prefab.gameObject, Vector3.zero, Quaternion.identity);
        Hero heroScript = pm.GetComponent<Hero>();
		heroScript.RestoreHeroEquipment();
		if (hideWeapon) {
			heroScript.ShowWeapon(false);
		}
		// The blob shadow is switched off on this preview copy.
		pm.GetComponent<BlobShadow>().enabled = false;
		currentHeroGO = pm.gameObject;
		pm.transform.parent = transform;
		// Parked 50 units below the manager; the preview camera from GetHeroRenderTexture sits at
		// local y -47.13 and z 5.1, turned to look back at it.
		pm.transform.localPosition = new Vector3(0, -50, 0);
		
		currentHero = pm.GetComponent<Hero>();
		
        currentHero.heroID = palList[currentHeroIndex].id;
        currentHero.heroLevel = MonoSingleton<UserDataManager>.Instance.GetHeroLevel(palList[currentHeroIndex].id);
		
		//Layer changing
		Debug.Log("Should change new hero layer");
		// Only the CharacterSnapshot layer is drawn by the preview camera, so this move is what
		// makes the hero appear in the render texture.
		DorveroTools.ChangeGameObjectLayer(currentHeroGO, "CharacterSnapshot");
		
		Debug.Log("Currentherolevel: " + currentHero.heroLevel);
	}

    public void UpdateCurrentHeroEquipment() {
        // Reapplies stored equipment to the spawned hero without respawning it.
        currentHeroGO.GetComponent<Hero>().RestoreHeroEquipment();
    }

    public void UpdateCurrentHeroLevel() {
        // Re-reads the level from user data for the current hero's ID.
        currentHero.heroLevel = MonoSingleton<UserDataManager>.Instance.GetHeroLevel(currentHero.heroID);
    }

    public GameObject GetLeaderObject() {
        return currentLeaderGO;
    }
	
	public Texture2D GetCurrentLeaderPortrait() {
		return currentLeaderPortrait;	
	}
	
	public void ChangeHeroLayer(string newLayer = "Default") {
		DorveroTools.ChangeGameObjectLayer(currentHeroGO, newLayer);
	}
	
	public void SaveCurrentHeroEquipment() {
		currentHero.equipmentManager.SaveEquipment ();
	}
	
	public RenderTexture GetHeroRenderTexture() {
		// One preview camera, light and texture per manager: later calls get the same texture,
		// which the camera keeps drawing into.
		if (previewCamera != null) {
			return previewCamera.GetComponent<Camera>().targetTexture;
		}
		// 580 by 828 pixels with a 32-bit depth buffer.
		RenderTexture CharacterRenderTexture = new RenderTexture(580, 828, 32);
		CharacterRenderTexture.filterMode = FilterMode.Bilinear;
		
		GameObject cameraGO = new GameObject("CharacterPreviewCamera", new System.Type[]{typeof(Camera)});
		previewCamera = cameraGO;
		Camera myCamera = cameraGO.GetComponent<Camera>();
		// The camera draws only the CharacterSnapshot layer. Clearing to the clear background
		// colour (not the skybox) leaves everything else transparent.
		myCamera.cullingMask = LayerMask.GetMask(new string[]{"CharacterSnapshot"});
		myCamera.targetTexture = CharacterRenderTexture;
		myCamera.clearFlags = CameraClearFlags.SolidColor;
		myCamera.backgroundColor = Color.clear;
		myCamera.transform.parent = transform;
		myCamera.transform.localPosition = new Vector3(0.13f, -47.13f, 5.1f);
		myCamera.transform.rotation = Quaternion.Euler(new Vector3(7.133f, -180, 0));
		// One immediate render fills the texture right away; as an enabled camera it keeps drawing
		// into it afterwards.
		myCamera.Render();
		
		GameObject lightGO = new GameObject("LightGO", new System.Type[]{typeof(Light)});
		Light newLight = lightGO.GetComponent<Light>();
		newLight.type = LightType.Directional;
		newLight.intensity =0.5f;
		// Sharing the camera's culling mask means this light affects only CharacterSnapshot
		// objects; it is not parented to the manager.
		newLight.cullingMask = myCamera.cullingMask;
		newLight.transform.rotation = Quaternion.Euler(new Vector3(0, -180, 0));
		
		return CharacterRenderTexture;
	}
    //-----------------------attackingpal/(heroManager)
    void OnLeaderChanged(string newLeaderID) {
        // The ID is saved first, whether or not the store is ready.
        MonoSingleton<UserDataManager>.Instance.SetLeaderID(newLeaderID);
		if (MonoSingleton<StoreService>.Instance.storeInitialized == true) {
			currentLeaderPortrait = MonoSingleton<StoreService>.Instance.GetPalPortraitTexture(newLeaderID);
		}
		else
		{
			// Before the store is ready the portrait cannot be looked up, so a coroutine polls
			// each frame; until it finishes, GetCurrentLeaderPortrait returns the previous
			// texture.
			StartCoroutine(UpdateLeaderAfterStoreInit(newLeaderID));
		}
        // Updated last; LoadLeader reads it on its next call.
        leaderID = newLeaderID;
    }
	
    IEnumerator UpdateLeaderAfterStoreInit(string newLeaderID)
    {
        while (MonoSingleton<StoreService>.Instance.storeInitialized == false)
        {
            yield return null;
        }
        currentLeaderPortrait = MonoSingleton<StoreService>.Instance.GetPalPortraitTexture(newLeaderID);
    }
}
