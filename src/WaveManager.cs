/*
 * Runs a level's waves from a GameplayData asset. Start pools every prefab the waves use and
 * resets the counters. SpawnNextWave announces the next wave and schedules SpawnWave, which places
 * each element's instances, either at once or spread over time by a coroutine, and then advances
 * waveNumber. Spawn takes each object from its pool, adds it to the hero, enemy, collectable or
 * hazard lists and sends it its level and spawn messages. The next wave is started either by a
 * timed wave's own schedule or by TrySpawnNextWave, which the hero-collected and enemy-killed
 * handlers call; once waveNumber is past the last wave, SpawnNextWave ends the game instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Main class for managing waves, their spawning, and their contents.
/// </summary>
public class WaveManager : MonoSingleton<WaveManager>
{
		
        #region Var

        /// <summary>
        /// Static, so when it is set it replaces the per-instance cached data each time the
        /// gameplayData getter is read.
        /// </summary>
        public static GameplayData globalGameplayData; 
        public static GameplayData nextGlobalGameplayData;
        /// <summary>
        /// Read only in the editor, to build the path of the .bytes file loaded when no global data
        /// is set.
        /// </summary>
        public string gameplayDataFileName;

        /// <summary>
        /// Index of the next wave to spawn. SpawnWave increments it after spawning, so it also
        /// counts the waves already started, and SpawnNextWave compares it with waves.Count to
        /// choose between spawning and ending the game.
        /// </summary>
        private int waveNumber;
		/// <summary>
		/// Base count that SetHeroClassValues multiplies by each class percentage; assigned 20 in
		/// Start.
		/// </summary>
		private int totalHeroSpawnCount;
        /// <summary>
        /// These per-class counts are reset in Start and subtracted from each class target in
        /// SetHeroClassValues.
        /// </summary>
        private int spawnedAttackers;
        private int spawnedDefenders;
        private int spawnedScorers;
        private int spawnedCollectors;

        /// <summary>
        /// Rebuilt to the new list length each time SetHeroClassValues runs.
        /// </summary>
        private UniqueRandomSequence heroClassSequence;

        private List<Hero.ClassHeroStats.EHeroClass> heroClassList;

        /// <summary>
        /// NonSerialized keeps these runtime lists out of Unity's saved component data. Spawn
        /// appends to them, and the hero and enemy lists decide when a wave counts as cleared.
        /// </summary>
        [System.NonSerialized]
        public List<Hero> spawnedHeroes = new List<Hero>();
        [System.NonSerialized]
        public List<Enemy> spawnedEnemies = new List<Enemy>();
        [System.NonSerialized]
        public List<Collectable> spawnedCollectables = new List<Collectable>();
        [System.NonSerialized]
        public List<Hazard> spawnedHazards = new List<Hazard>();

        /// <summary>
        /// The four shares start equal and add up to 100. AdjustPercentages moves weight between
        /// them but keeps the total at 100.
        /// </summary>
        private float defendersPercentage = 25;
        private float attackersPercentage = 25;
        private float collectorsPercentage = 25;
        private float scorersPercentage = 25;

		/// <summary>
		/// Maps each heroID to every hero spawned with it, so equipment changes reach all copies.
		/// It is created in Start and is null until then.
		/// </summary>
		private Dictionary<string, List<Hero>> spawnedPalList;

		private GameplayData _gameplayData;

        /// <summary>
        /// Call counter for GetNextHeroClass.
        /// </summary>
        private int hc;

        #endregion
	
        #region Properties
        public GameplayData gameplayData
        {
            get
            {
                // A global data set wins on every read, even after a local file has been cached.
                if (globalGameplayData != null)
                {
                    _gameplayData = globalGameplayData;
                }

                if (_gameplayData == null)
                {
                    // Outside the editor nothing is loaded here, so with no global data the getter
                    // logs an error and returns null.
                    if (Application.isEditor)
                    {
                        _gameplayData = GameplayData.Load(Application.dataPath + "/Snake/Gameplay Data/" + gameplayDataFileName + ".bytes");
                    }

                    if (_gameplayData == null)
                    {
                        Debug.LogError("Error: No gameplayData found!");
                    }
                }
                return _gameplayData;
            }
        }
        #endregion

        #region Monobehaviour
        /// <summary>
        /// Runs as a coroutine: pools, lists, counters and the HUD are set up before the first
        /// yield, and the first tutorial event is broadcast 1.5 seconds later.
        /// </summary>
        IEnumerator Start()
        {
        
            // Pools are built before any wave spawns, so SpawnAt finds a pool for each wave
            // element prefab.
            InitializePrefabPoolsAndInstances();

            heroClassList = new List<Hero.ClassHeroStats.EHeroClass>();

			spawnedPalList = new Dictionary<string, List<Hero>>();

            SetHeroClassValues();

            waveNumber = 0;
			totalHeroSpawnCount = 20;
			spawnedAttackers = 0;
            spawnedDefenders = 0;
            spawnedCollectors = 0;
            spawnedScorers = 0;
            // The HUD shows wave 0 of the total before any wave has spawned.
            MonoSingleton<HUDManager>.Instance.UpdateWave(waveNumber, gameplayData.waves.Count);

            yield return new WaitForSeconds(1.5f);

            EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_01_START_MOVE, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        /// <summary>
        /// Each listener added here is removed in OnDisable with the same key and handler, so a
        /// disabled manager reacts to none of these events.
        /// </summary>
        void OnEnable()
        {
            EventManager<Hero>.AddListener("SNAKE.HERO_COLLECTED", OnHeroCollected);
            EventManager<Enemy>.AddListener("SNAKE.ENEMY_KILLED", OnEnemyKilled);
			EventManager<Hero.ClassHeroStats.EHeroClass>.AddListener("BUFF_CALL_CLASS_ACTIVATED", OnCallClassBuffActivated);
        }

        void OnDisable()
        {
            EventManager<Hero>.RemoveListener("SNAKE.HERO_COLLECTED", OnHeroCollected);
            EventManager<Enemy>.RemoveListener("SNAKE.ENEMY_KILLED", OnEnemyKilled);
			EventManager<Hero.ClassHeroStats.EHeroClass>.RemoveListener("BUFF_CALL_CLASS_ACTIVATED", OnCallClassBuffActivated);		
        }
        #endregion

        #region Public
        /// <summary>
        /// Walks every element of every wave and skips elements with no prefab, as SpawnWave does.
        /// </summary>
        void InitializePrefabPoolsAndInstances()
        {
            for (int i = 0; i < gameplayData.waves.Count; i++)
            {
                for (int j = 0; j < gameplayData.waves[i].waveElements.Count; j++)
                {
                    if (gameplayData.waves[i].waveElements[j].prefab != null)
                        PoolManager.InitializePoolAndIntancesForPrefab(gameplayData.waves[i].waveElements[j].prefab);
                }
            }
        }

        public void SpawnNextWave()
        {
			// Records the current energy each time a wave is requested, including the final call
			// that ends the game.
			MonoSingleton<GameManager>.Instance.lastWaveHeroEnergy = MonoSingleton<EnergyManager>.Instance.currentEnergy;
			
            // If there are waves to spawn:
            if (waveNumber < gameplayData.waves.Count)
            {
                // The wave number shown is 1-based, and the last wave gets its own message
                // instead. With 5 waves, waveNumber 0 to 3 show wave 1 to wave 4, and 4 shows the
                // last-wave text.
                if (waveNumber < gameplayData.waves.Count - 1)
                    MonoSingleton<HUDManager>.Instance.ShowChocolateMessage(string.Format(Language.Get("GAMEPLAY_WAVE_NUMBER"), waveNumber + 1), 1f);
                else
                    MonoSingleton<HUDManager>.Instance.ShowChocolateMessage(Language.Get("GAMEPLAY_LAST_WAVE"), 1f);

                // Show the wave 
                Invoke("SpawnWave", 2f);

                // The tutorial prompts belong to the first two waves and fire together with the
                // spawn, after the same 2-second delay.
                switch (waveNumber)
                {
                    case 0:
                        Invoke("ShowWavesFTUE", 2f);
                        break;
                    case 1:
                        Invoke("ShowTreasuresAndBonusesFTUE", 2f);
                        break;
                }
            }
            else // Otherwise, end the game.
            {
                // Reached once SpawnWave has moved waveNumber past the last wave.
                MonoSingleton<GameManager>.Instance.EndGame(true);
            }
        }

        void ShowWavesFTUE()
        {
            EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_02_WAVES, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        void ShowTreasuresAndBonusesFTUE()
        {
            EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_05_TREASURES_AND_BONUSES, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        /// <summary>
        /// Sends a named message to a spawned object after a delay. DontRequireReceiver lets
        /// objects without a matching method ignore it.
        /// </summary>
        IEnumerator SendSpawnMessageCoroutine(GameObject go, string message, float delay)
        {
            yield return new WaitForSeconds(delay);
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Keeps sampling the waypoint position until DorveroTools.SafePosition accepts the
        /// collider bounds or 1000 samples have been tried. After the cap, the last sample is
        /// returned whether it passed or not. If the PoolManaged has no collider of its own, a
        /// child collider is used.
        /// </summary>
        public Vector3 GetCollisionFreePosition(GameplayData.Spawner spawner, int waypointIndex, PoolManaged poolManaged)
        {
            Vector3 position;
            int collisionAttempts = 0;
            Collider collider = poolManaged.collider;
            if (collider == null)
                collider = poolManaged.GetComponentInChildren<Collider>();
            do
            {
                collisionAttempts++;
                position = spawner.GetWaypointPosition(waypointIndex);
            } while (!DorveroTools.SafePosition(position, collider.bounds) && collisionAttempts < 1000);

            return position;
        }

        /// <summary>
        /// Forwards to the spawner, which turns alpha into a position along its waypoints and
        /// returns the matching index through waypointIndex.
        /// </summary>
        public Vector3 GetPathPosition(GameplayData.Spawner spawner, float alpha, PoolManaged poolManaged, bool closed, out int waypointIndex)
        {
            return spawner.GetPositionAlongWaypoints(alpha, closed, out waypointIndex);
        }
		
		/// <summary>
		/// Equips or unequips the product on every hero spawned so far under palID. Nothing happens
		/// before Start has created the map, or when no spawned hero has that ID.
		/// </summary>
		public void UpdateSpawnedPalEquipment(string palID, SnakeStore.StoreProduct selectedProduct, bool equip)
		{
			if(spawnedPalList != null)
			{
				if(equip)
				{
					if(spawnedPalList.ContainsKey(palID))
					{
						foreach(Hero pal in spawnedPalList[palID])
						{
							pal.equipmentManager.EquipItem(selectedProduct, false);
						}
                    }
                }
                else if (spawnedPalList.ContainsKey(palID))
                {
                    foreach (Hero pal in spawnedPalList[palID])
                    {
                        pal.equipmentManager.UnequipItem(selectedProduct);
                    }
                }
            }
        }
		#endregion

        #region Private
        //Helper Classes to hold pre computed spawning infos so more elements can be spawned without such expensive precalculation
        class SpawnPositionInfo
        {
            public Vector3 position;
            /// <summary>
            /// Yaw in degrees, which Spawn applies around the Y axis.
            /// </summary>
            public float rotation;
            public GameplayData.Spawner spawner;
            /// <summary>
            /// Copied onto the pooled object together with the spawner.
            /// </summary>
            public int waypointIndex;
        }
        /// <summary>
        /// Works out a position and a yaw for every entry before anything is spawned. A throwaway
        /// instance of the prefab supplies the collider for the collision checks and is destroyed
        /// at the end.
        /// </summary>
        SpawnPositionInfo[] GetSpawnPositionsForWaveElement(GameplayData.WaveElement waveElement)
        {
            // The array length equals count, so a count of 0 gives an empty array, but the
            // temporary instance is still created and destroyed.
            SpawnPositionInfo[] spawnPositionInfos = new SpawnPositionInfo[waveElement.count];

            //Instantiate to get the collider, make sure to destroy!
            PoolManaged pm = ((GameObject)Instantiate(waveElement.prefab.gameObject)).GetComponent<PoolManaged>();

            // Spawner puts every entry at waypoint 0 and Waypoints picks a random waypoint for
            // each entry; both retry until they find a spot free of collisions. Path and
            // ClosedPath space the entries evenly along the waypoints instead and do no collision
            // check.
            switch (waveElement.spawnDistribution)
            {
                case ESpawnDistribution.Spawner:
                    for (int i = 0; i < spawnPositionInfos.Length; i++)
                    {
                        spawnPositionInfos[i] = new SpawnPositionInfo();
                        spawnPositionInfos[i].position = GetCollisionFreePosition(waveElement.spawner, 0, pm);
                        spawnPositionInfos[i].spawner = waveElement.spawner;
                        spawnPositionInfos[i].waypointIndex = 0;
                    }
                    break;
                case ESpawnDistribution.Waypoints:
                    for (int i = 0; i < spawnPositionInfos.Length; i++)
                    {
                        spawnPositionInfos[i] = new SpawnPositionInfo();
                        spawnPositionInfos[i].waypointIndex = waveElement.spawner.randomWaypointIndex;
                        spawnPositionInfos[i].position = GetCollisionFreePosition(waveElement.spawner, spawnPositionInfos[i].waypointIndex, pm);
                        spawnPositionInfos[i].spawner = waveElement.spawner;
                    }
                    break;
                case ESpawnDistribution.Path:
                    for (int i = 0; i < spawnPositionInfos.Length; i++)
                    {
                        // Spawn 2D scatter in polar coordinates:
                        Vector2 scatter = UnityEngine.Random.insideUnitCircle * waveElement.scatter;

                        spawnPositionInfos[i] = new SpawnPositionInfo();
                        // Alpha is i divided by count, so entries sit at 0, 1/n up to (n-1)/n and
                        // never reach 1; a count of 4 gives 0, 0.25, 0.5 and 0.75. Scatter then
                        // adds a random XZ offset of up to waveElement.scatter.
                        spawnPositionInfos[i].position = GetPathPosition(waveElement.spawner, (float)i / spawnPositionInfos.Length, pm, false /* Not a closed path */, out spawnPositionInfos[i].waypointIndex) + new Vector3(scatter.x, 0f, scatter.y);
                        spawnPositionInfos[i].spawner = waveElement.spawner;
                    }
                    break;
                case ESpawnDistribution.ClosedPath:
                    for (int i = 0; i < spawnPositionInfos.Length; i++)
                    {
                        Vector2 scatter = UnityEngine.Random.insideUnitCircle * waveElement.scatter;
                        spawnPositionInfos[i] = new SpawnPositionInfo();
                        // Same spacing as Path, but the spawner is told the path is closed.
                        spawnPositionInfos[i].position = GetPathPosition(waveElement.spawner, (float)i / spawnPositionInfos.Length, pm, true /* Closed Path */, out spawnPositionInfos[i].waypointIndex) + new Vector3(scatter.x, 0f, scatter.y);
                        spawnPositionInfos[i].spawner = waveElement.spawner;
                    }
                    break;
            }

            for (int i = 0; i < spawnPositionInfos.Length; i++)
            {
                switch (waveElement.spawnOrientation)
                {
                    case ESpawnOrientation.Random:
                        // The integer overload of Range leaves out the maximum, so yaw is a whole
                        // degree from 0 to 359.
                        spawnPositionInfos[i].rotation = UnityEngine.Random.Range(0, 360);
                        break;
                    case ESpawnOrientation.Distributed:
                        // Spreads the entries evenly around a full circle, starting at
                        // spawnOrientationValue. A count of 4 with a value of 10 gives 10, 100,
                        // 190 and 280 degrees.
                        spawnPositionInfos[i].rotation = (360f / waveElement.count) * i + waveElement.spawnOrientationValue;
                        break;
                    case ESpawnOrientation.Fixed:
                        spawnPositionInfos[i].rotation = 0;
                        break;
                }
            }

            //Destroy instantiated to get the collider
            Destroy(pm.gameObject);

            return spawnPositionInfos;
        }

        /// <summary>
        /// Takes an instance from the prefab's pool at the precomputed spot and hands it its
        /// spawner and waypoint index. It is then added to each tracking list whose component it
        /// carries, so an object with several of those components lands in several lists. Level and
        /// rest override are sent by message, so only components that define those methods react,
        /// and each spawn message runs on its own delay.
        /// </summary>
        PoolManaged Spawn(PoolManaged prefab, List<GameplayData.SpawnMessage> spawnMessages, SpawnPositionInfo spawnPositionInfo, int level, float waypointRestOverride)
        {
            PoolManaged pooledObject = PoolManager.Pools[prefab.poolName].SpawnAt(prefab.gameObject, spawnPositionInfo.position, Quaternion.Euler(0, spawnPositionInfo.rotation, 0));

            pooledObject.spawner = spawnPositionInfo.spawner;
            pooledObject.waypointIndex = spawnPositionInfo.waypointIndex;

            Hero hero = pooledObject.GetComponent<Hero>();
            if (hero != null)
            {
                spawnedHeroes.Add(hero);
            }

            Enemy enemy = pooledObject.GetComponent<Enemy>();
            if (enemy != null)
            {
                spawnedEnemies.Add(enemy);
            }

            Collectable collectable = pooledObject.GetComponent<Collectable>();
            if (collectable != null)
            {
                spawnedCollectables.Add(collectable);
            }

            Hazard hazard = pooledObject.GetComponent<Hazard>();
            if (hazard != null)
            {
                spawnedHazards.Add(hazard);
            }

            pooledObject.gameObject.SendMessage("SetLevel", level, SendMessageOptions.DontRequireReceiver);
            pooledObject.gameObject.SendMessage("SetIdleDurationOverride", waypointRestOverride, SendMessageOptions.DontRequireReceiver);

            for (int i = 0; i < spawnMessages.Count; i++)
                StartCoroutine(SendSpawnMessageCoroutine(pooledObject.gameObject, spawnMessages[i].message.ToString(), spawnMessages[i].delay));

            return pooledObject;
        }

        /// <summary>
        /// Spawns all count entries in the same frame. For a prefab with a ClassHeroSpawner, each
        /// entry instantiates a temporary copy of it, picks a pal of the next hero class, spawns
        /// that pal from its own pool and destroys the copy.
        /// </summary>
        void SpawnWaveElement(GameplayData.WaveElement waveElement)
        {
            SpawnPositionInfo[] spawnPositionInfos = GetSpawnPositionsForWaveElement(waveElement);

            for (int i = 0; i < waveElement.count; i++)
            {
                ClassHeroSpawner classHeroSpawner = waveElement.prefab.GetComponent<ClassHeroSpawner>();
                if (classHeroSpawner != null)
                {
                    GameObject go = ((GameObject)Instantiate(waveElement.prefab.gameObject));
                    classHeroSpawner = go.GetComponent<ClassHeroSpawner>();

					// One class is drawn per entry; the loop below draws again only within that
					// class.
					Hero.ClassHeroStats.EHeroClass heroClass = GetNextHeroClass ();
					PoolManaged pal = null;
					// Up to three draws are made to avoid the current leader's hero ID. If all
					// three draws match it, the third one is spawned anyway.
					int loopLimit = 3;
					do
					{
						switch(heroClass)
						{
                            case Hero.ClassHeroStats.EHeroClass.Defender:
                                pal = classHeroSpawner.defenders[classHeroSpawner.defendersIndex.nextValue];
                                break;
                            case Hero.ClassHeroStats.EHeroClass.Attacker:
                                pal = classHeroSpawner.attackers[classHeroSpawner.attackersIndex.nextValue];
                                break;
                            case Hero.ClassHeroStats.EHeroClass.Scorer:
                                pal = classHeroSpawner.scorers[classHeroSpawner.scorersIndex.nextValue];
                                break;
                            case Hero.ClassHeroStats.EHeroClass.Collector:
                                pal = classHeroSpawner.collectors[classHeroSpawner.collectorsIndex.nextValue];
                                break;
                        }

						--loopLimit;
					}
					while(loopLimit > 0 && pal.GetComponent<Hero>().heroID == MonoSingleton<HeroManager>.Instance.GetCurrentLeader().heroID);

					PoolManaged pm = Spawn(pal, waveElement.spawnMessages, spawnPositionInfos[i], waveElement.level, waveElement.waypointRestOverride);
                    Hero hero = pm.GetComponent<Hero>();

					// Grouped by heroID so that UpdateSpawnedPalEquipment reaches every copy of
					// the same pal.
					if(spawnedPalList.ContainsKey(hero.heroID))
					{
						spawnedPalList[hero.heroID].Add(hero);
					}
					else
					{
						spawnedPalList.Add(hero.heroID, new List<Hero>(){hero});
					}

					hero.Grow();

					// The copy is only read for its pal arrays and index sequences, so it is
					// removed once the pal is spawned.
					Destroy(go);
                }
                else
				{
					Spawn(waveElement.prefab, waveElement.spawnMessages, spawnPositionInfos[i], waveElement.level, waveElement.waypointRestOverride);
				}
            }
        }


        /// <summary>
        /// Runs the same selection and spawn steps as SpawnWaveElement, but waits spawnDelay
        /// seconds after each entry, the last one included. All positions are computed before the
        /// first wait.
        /// </summary>
        IEnumerator SpawnWaveElementCoroutine(GameplayData.WaveElement waveElement)
        {
            SpawnPositionInfo[] spawnPositionInfos = GetSpawnPositionsForWaveElement(waveElement);

            for (int i = 0; i < waveElement.count; i++)
            {
                ClassHeroSpawner classHeroSpawner = waveElement.prefab.GetComponent<ClassHeroSpawner>();
                if (classHeroSpawner != null)
                {
                    GameObject go = ((GameObject)Instantiate(waveElement.prefab.gameObject));
                    classHeroSpawner = go.GetComponent<ClassHeroSpawner>();
					
                    Hero.ClassHeroStats.EHeroClass heroClass = GetNextHeroClass ();
                    PoolManaged chosenPal = null;

					int loopLimit = 3;
					do
					{
						switch(heroClass)
						{
							case Hero.ClassHeroStats.EHeroClass.Defender:
								chosenPal = classHeroSpawner.defenders[classHeroSpawner.defendersIndex.nextValue];
								break;
							case Hero.ClassHeroStats.EHeroClass.Attacker:
								chosenPal = classHeroSpawner.attackers[classHeroSpawner.attackersIndex.nextValue];
								break;
							case Hero.ClassHeroStats.EHeroClass.Scorer:
								chosenPal = classHeroSpawner.scorers[classHeroSpawner.scorersIndex.nextValue];
								break;
							case Hero.ClassHeroStats.EHeroClass.Collector:
								chosenPal = classHeroSpawner.collectors[classHeroSpawner.collectorsIndex.nextValue];
								break;
						}

						--loopLimit;
					}
					while(loopLimit > 0 && chosenPal.GetComponent<Hero>().heroID == MonoSingleton<HeroManager>.Instance.GetCurrentLeader().heroID);


					PoolManaged pm = Spawn(chosenPal, waveElement.spawnMessages, spawnPositionInfos[i], waveElement.level, waveElement.waypointRestOverride);
					Hero hero = pm.GetComponent<Hero>();

					if(spawnedPalList.ContainsKey(hero.heroID))
					{
						spawnedPalList[hero.heroID].Add(hero);
					}
					else
					{
						spawnedPalList.Add(hero.heroID, new List<Hero>(){hero});
					}
					
					hero.Grow();

					Destroy(go);
                }
                else
                    Spawn(waveElement.prefab, waveElement.spawnMessages, spawnPositionInfos[i], waveElement.level, waveElement.waypointRestOverride);

                yield return new WaitForSeconds(waveElement.spawnDelay);
            }
        }

        /// <summary>
        /// Invoked by name from SpawnNextWave. It spawns the current wave's elements, skipping any
        /// that lack a prefab or a spawner, then advances the wave counter.
        /// </summary>
        void SpawnWave()
        {
            GameplayData.Wave currentWave = gameplayData.waves[waveNumber];

            // List.Sort uses the element type's own comparison and reorders the wave data in
            // place.
            currentWave.waveElements.Sort();

            for (int i = 0; i < currentWave.waveElements.Count; i++)
            {
                if (currentWave.waveElements[i].prefab != null && currentWave.waveElements[i].spawner != null)
                {
                    // Elements with a positive spawnDelay are spread over time by a coroutine; the
                    // rest appear in this frame.
                    if (currentWave.waveElements[i].spawnDelay > 0)
                    {
                        StartCoroutine(SpawnWaveElementCoroutine(currentWave.waveElements[i]));
                    }
                    else
                    {
                        SpawnWaveElement(currentWave.waveElements[i]);
                    }
                }
            }

            // A timed wave clears collectables and hazards 3 seconds before it starts the next
            // wave itself; a delay of 20 runs the cleanup at 17 s and the next wave at 20 s.
            if (currentWave.timedDestroy)
            {
                Invoke("DestroyCollectablesAndHazzards", currentWave.delay - 3);
                Invoke("SpawnNextWave", currentWave.delay);
            }

            // Advanced after spawning, so the HUD, GetCurrentWave and the progress value all count
            // the waves already started.
            waveNumber++;
            MonoSingleton<HUDManager>.Instance.UpdateWave(waveNumber, gameplayData.waves.Count);

            AudioManager.PlaySFXAtPoint("G-14_NewWave", Vector3.zero, 1, 1, 0);
        }

        /// <summary>
        /// Asks each tracked collectable and hazard to run its Destroy method by message; objects
        /// without one ignore it.
        /// </summary>
        void DestroyCollectablesAndHazzards()
        {
            for (int i = 0; i < spawnedCollectables.Count; i++)
            {
                spawnedCollectables[i].SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);
            }
            for (int i = 0; i < spawnedHazards.Count; i++)
            {
                spawnedHazards[i].SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Filters spawnedEnemies with IsDead and returns a new array, leaving the list unchanged.
        /// </summary>
        public Enemy[] GetAliveEnemies()
        {
            List<Enemy> aliveEnemies = new List<Enemy>();

            foreach (Enemy enemy in spawnedEnemies)
            {
                if (!enemy.IsDead())
                {
                    aliveEnemies.Add(enemy);
                }
            }

            return aliveEnemies.ToArray();
        }

        /// <summary>
        /// A hero counts as alive only while its state machine is in a state named "Idle" or
        /// "Patrol". Any other state, or having no state, leaves it out.
        /// </summary>
        public Hero[] GetAliveHeroes()
        {
            List<Hero> aliveHeroes = new List<Hero>();

            foreach (Hero hero in spawnedHeroes)
            {
                if(hero.cachedFSM.currentState != null)
                {
                    if(hero.cachedFSM.currentState.name == "Idle" || hero.cachedFSM.currentState.name == "Patrol")
                    {
                        aliveHeroes.Add(hero);
                    }
                }
            }

            return aliveHeroes.ToArray();
        }

        public int GetCurrentWave()
        {
            return waveNumber;
        }

        public int GetTotalWaveNumber()
        {
            return gameplayData.waves.Count;
        }

        /// <summary>
        /// The next wave comes 4 seconds after both lists empty. A timed wave may already have
        /// scheduled the next one (or its spawn); that schedule is dropped, so only this one stands.
        /// </summary>
        void TrySpawnNextWave()
        {
            if (spawnedHeroes.Count == 0 && spawnedEnemies.Count == 0)
            {
                DestroyCollectablesAndHazzards();
                // CancelInvoke with no arguments drops every pending Invoke on this component, a
                // pending cleanup and any tutorial prompt still waiting included.
                CancelInvoke();
                Invoke("SpawnNextWave", 4f);
            }
        }

        void OnHeroCollected(Hero hero)
        {
            // Only heroes this manager spawned are counted, so a collected hero that is not in the
            // list does not move the waves on.
            if (spawnedHeroes.Contains(hero))
            {
                spawnedHeroes.Remove(hero);
                TrySpawnNextWave();
            }
        }

        void OnEnemyKilled(Enemy enemy)
        {
            // When no enemy is left alive, the tracked heroes are cleared so the empty-list check
            // can pass. That check still waits until spawnedEnemies itself is empty.
            spawnedEnemies.Remove(enemy);
            if (GetAliveEnemies().Length == 0)
            {
                spawnedHeroes.Clear();
                TrySpawnNextWave();
            }
        }

		public void OnCallClassBuffActivated(Hero.ClassHeroStats.EHeroClass heroClass)
		{
			// A class buff moves 20 points to that class and rebuilds the class list. From the
			// starting 25 each, Attacker becomes 45 and the other three become 25 − 20/3 ≈ 18.33.
			AdjustPercentages (heroClass, 20);
			SetHeroClassValues ();
		}
		
        /// <summary>
        /// Adds up the planned count of every element whose prefab has an Enemy component, across
        /// all waves, whatever has already been spawned.
        /// </summary>
        public int GetTotalEnemyCount()
        {
            int totalCount = 0;

            foreach (GameplayData.Wave wave in gameplayData.waves)
            {
                foreach (GameplayData.WaveElement waveElement in wave.waveElements)
                {
                    if (waveElement.prefab != null)
                    {
                        Enemy enemy = waveElement.prefab.gameObject.GetComponent<Enemy>();
                        if (enemy != null)
                        {
                            totalCount += waveElement.count;
                        }
                    }
                }
            }

            return totalCount;
        }

        /// <summary>
        /// Like GetTotalEnemyCount, these totals skip elements whose prefab is null.
        /// </summary>
        public int GetTotalGhostCount()
        {
            int totalCount = 0;

            foreach (GameplayData.Wave wave in gameplayData.waves)
            {
                foreach (GameplayData.WaveElement waveElement in wave.waveElements)
                {
                    Butterfly ghost = waveElement.prefab != null ? waveElement.prefab.gameObject.GetComponent<Butterfly>() : null;
                    if (ghost != null)
                    {
                        totalCount += waveElement.count;
                    }
                }
            }

            return totalCount;
        }

        public int GetTotalTreasureCount()
        {
            int totalCount = 0;

            foreach (GameplayData.Wave wave in gameplayData.waves)
            {
                foreach (GameplayData.WaveElement waveElement in wave.waveElements)
                {
                    Treasure treasure = waveElement.prefab != null ? waveElement.prefab.GetComponent<Treasure>() : null;
                    if (treasure != null)
                    {
                        totalCount += waveElement.count;
                    }
                }
            }

            return totalCount;
        }

        public float GetWaveProgressPercentage()
        {
            // The cast avoids integer division, and the result is a fraction rather than a
            // percentage: 5 waves with waveNumber 2 returns 0.4.
            return (float)waveNumber / GetTotalWaveNumber();
        }
        #endregion

        #region Class Heroes Stuff

        /// <summary>
        /// Cycles Defender, Attacker, Collector, Scorer by enum value, one class per call, and
        /// ignores the list built by SetHeroClassValues.
        /// </summary>
        public Hero.ClassHeroStats.EHeroClass GetNextHeroClass()
        {
			Debug.LogWarning("FIX THIS");
		
			return (Hero.ClassHeroStats.EHeroClass)(hc++ % 4);
        }

        private void SetHeroClassValues()
        {
            heroClassList.Clear();

            // At 25% of 20, each class target is 5; the number already spawned of that class is
            // subtracted next, with a floor of 0.
            float defendersAmount = defendersPercentage / 100 * totalHeroSpawnCount;
			float attackersAmount = attackersPercentage / 100 * totalHeroSpawnCount;
			float collectorsAmount = collectorsPercentage / 100 * totalHeroSpawnCount;
			float scorersAmount = scorersPercentage / 100 * totalHeroSpawnCount;

            defendersAmount = Mathf.Max(0, defendersAmount - spawnedDefenders);
            attackersAmount = Mathf.Max(0, attackersAmount - spawnedAttackers);
            collectorsAmount = Mathf.Max(0, collectorsAmount - spawnedCollectors);
            scorersAmount = Mathf.Max(0, scorersAmount - spawnedScorers);

            // When every class target is used up, one of each class is listed instead, so the list
            // is never left empty.
            if (defendersAmount + attackersAmount + collectorsAmount + scorersAmount <= 0)
            {
                heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Defender);
                heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Attacker);
                heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Collector);
                heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Scorer);
            }
            else
            {
                // Comparing i with a fractional amount rounds up: 6.67 adds 7 entries.
                for (int i = 0; i < defendersAmount; i++)
                    heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Defender);
                for (int i = 0; i < attackersAmount; i++)
                    heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Attacker);
                for (int i = 0; i < collectorsAmount; i++)
                    heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Collector);
                for (int i = 0; i < scorersAmount; i++)
                    heroClassList.Add(Hero.ClassHeroStats.EHeroClass.Scorer);
            }

            heroClassSequence = new UniqueRandomSequence(heroClassList.Count, false);
        }

        /// <summary>
        /// Adds adjustment to the chosen class and takes a third of it from each of the other
        /// three, so the total stays 100. There is no lower bound here; a negative share becomes a
        /// negative amount, which SetHeroClassValues floors at 0.
        /// </summary>
        private void AdjustPercentages(Hero.ClassHeroStats.EHeroClass heroClass, float adjustment)
        {
            switch (heroClass)
            {
                case Hero.ClassHeroStats.EHeroClass.Attacker:
                    defendersPercentage -= adjustment / 3;
                    attackersPercentage += adjustment;
                    collectorsPercentage -= adjustment / 3;
                    scorersPercentage -= adjustment / 3;
                    break;
                case Hero.ClassHeroStats.EHeroClass.Defender:
                    defendersPercentage += adjustment;
                    attackersPercentage -= adjustment / 3;
                    collectorsPercentage -= adjustment / 3;
                    scorersPercentage -= adjustment / 3;
                    break;
                case Hero.ClassHeroStats.EHeroClass.Collector:
                    defendersPercentage -= adjustment / 3;
                    attackersPercentage -= adjustment / 3;
                    collectorsPercentage += adjustment;
                    scorersPercentage -= adjustment / 3;
                    break;
                case Hero.ClassHeroStats.EHeroClass.Scorer:
                    defendersPercentage -= adjustment / 3;
                    attackersPercentage -= adjustment / 3;
                    collectorsPercentage -= adjustment / 3;
                    scorersPercentage += adjustment;
                    break;
            }
        }

        #endregion
}
