/*
 * Drives one hero character in a snake of heroes. Awake builds a state machine of idle, patrol,
 * hit, die, snake, attack and victory states. The public Grab and Take methods each filter a
 * collision or trigger by tag, then apply pickups and damage against the shared snake in
 * GameManager.snake. Being the snake's head changes the rules: the head's damage drains
 * EnergyManager energy and adds the snake's summed defender and attacker values, while other
 * heroes use their own health and class value. Buff totals change through EventManager listeners
 * that exist only between OnEnable and OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hero : CharacterBase, ISpawned
{
	/// <summary>
	/// Starting pitch for the candy pickup sound. GrabCandy raises the pitch by 0.05 per pickup and
	/// drops it back to this value after a gap of more than 1 s or once it passes 1.25.
	/// </summary>
	private const float CANDY_AUDIO_PITCH_BASE = 0.75f;

	/// <summary>
	/// Per-hero class data. The class decides which snake-wide sum this hero's level value feeds
	/// into.
	/// </summary>
	[System.Serializable]
	public class ClassHeroStats
	{
		public enum EHeroClass
		{
			Defender,
			Attacker,
			Collector,
			Scorer
		}

		//what does this class do for the snake as a whole
		[Tooltip("Defender: Will add their values to the total defense of the main player. \n" +
			"Attacker: Will add their values to the total attack of the main player. \n" +
			"Collector: Will multiply collected candy times the sum of all the collector values in the snake. \n" +
			"Scorer: Will multiply collected score times the sum of all the scorer values in the snake. \n")]
		public EHeroClass characterClass;

		/// <summary>
		/// Indexed by class level minus one. Levels past the end of the list reuse its last entry.
		/// </summary>
		public List<float> classLevelValues;

		public float GetClassLevelValue(int classLevel)
		{
			// Level 1 maps to index 0. With three values, level 0 clamps to index 0 and level 7
			// clamps to index 2.
			var level = Mathf.Clamp(classLevel-1, 0, classLevelValues.Count - 1);
			// An empty list has no valid index, so this guard returns 0 instead of reading the
			// list.
			if (level < 0 || level >= classLevelValues.Count)
				return 0f;
			return classLevelValues[level];
		}
	}

	public ClassHeroStats classHeroStats;

	public string heroID;
	public string heroName;
	public bool unlocked;

	public PoolManaged spawnEffect;

	/// <summary>
	/// Counts from 1. GetMaxHealth adds per-level life for each level above 1, and
	/// GetClassLevelValue maps level 1 to the first entry.
	/// </summary>
	public int heroLevel;

	/// <summary>
	/// The two magnet fields below are running sums across overlapping magnet buffs. The buff
	/// handlers switch this flag from those sums.
	/// </summary>
	public bool magnetActive = false;
	public float magnetStrength = 0.0f;
	public float magnetRadius = 0.0f;

	/// <summary>
	/// Hits the shield can absorb. TakeEnemyHits and TakeHazardHits read and spend only the head's
	/// count.
	/// </summary>
	private int shieldHits = 0;

	/// <summary>
	/// Running sum of active duplicator buff rates. While it is positive, each candy pickup pays
	/// its value a second time.
	/// </summary>
	private int candyDuplicatorBuffRate;

	/// <summary>
	/// Hero this one trails. When it is null, UpdateTransform records this hero's own position
	/// instead of following.
	/// </summary>
	[System.NonSerialized]
	public Hero leader;
    /// <summary>
    /// Newest-first history of positions, matched index for index with timestamps. UpdateTransform
    /// keeps both lists at most 24 long.
    /// </summary>
    private List<Vector3> positions = new List<Vector3>();
    private List<float> timestamps = new List<float>();
	/// <summary>
	/// Smoothed yaw that LateUpdate writes onto the model transform, separate from the root
	/// rotation.
	/// </summary>
	[System.NonSerialized]
	public AngleSDInterpolator modelYRotation = new AngleSDInterpolator(0.25f);

	private EquipmentManager _equipmentManager;

	/// <summary>
	/// Finds the EquipmentManager among the children on first use and caches it. If there is none,
	/// the lookup is retried on every access.
	/// </summary>
	public EquipmentManager equipmentManager
	{
		get
		{
			if (_equipmentManager == null)
			{
				_equipmentManager = GetComponentInChildren<EquipmentManager>();
			}
			return _equipmentManager;
		}
	}

	private float candyAudioPitch = CANDY_AUDIO_PITCH_BASE;
	/// <summary>
	/// Time of the last candy pickup, used to restart the rising pitch after a pause.
	/// </summary>
	private float lastCandyHitTime = -1f;

	/// <summary>
	/// Curve rising from 0 at time 0 to 1 at 0.5 and back to 0 at 1, with steep end tangents. It is
	/// static, so all heroes share it.
	/// </summary>
	public static AnimationCurve bounceCurve = new AnimationCurve(new Keyframe[3]{new Keyframe(0, 0,4,4), new Keyframe(0.5f, 1), new Keyframe(1, 0,-4,-4)});

	/// <summary>
	/// Fraction of collector bonus candy carried between pickups. GrabCandy pays out the whole part
	/// and keeps the remainder here.
	/// </summary>
	private float extraCandy;

	/// <summary>
	/// Registers each hero state under its name so later SetState calls can find it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_equipmentManager = GetComponentInChildren<EquipmentManager>();
		cachedFSM.AddState(HeroStateIdle.name, new HeroStateIdle(this));
		cachedFSM.AddState(HeroStatePatrol.name, new HeroStatePatrol(this));
		cachedFSM.AddState(HeroStateHit.name, new HeroStateHit(this));
		cachedFSM.AddState(HeroStateDie.name, new HeroStateDie(this));
		cachedFSM.AddState(HeroStateToSnake.name, new HeroStateToSnake(this));
		cachedFSM.AddState(HeroStateSnakeHead.name, new HeroStateSnakeHead(this));
		cachedFSM.AddState(HeroStateSnakePart.name, new HeroStateSnakePart(this));
		cachedFSM.AddState(HeroStateMeleeAttack.name, new HeroStateMeleeAttack(this));
		cachedFSM.AddState(HeroStateRangedAttack.name, new HeroStateRangedAttack(this));
		cachedFSM.AddState(HeroStateVictory.name, new HeroStateVictory(this));

		PoolManager.InitializePoolAndIntancesForPrefab(spawnEffect);
		// Awake runs before OnEnable, so the duplicator sum starts at 0 before any listener can
		// add to it.
		candyDuplicatorBuffRate = 0;
    }

	/// <summary>
	/// OnDisable removes each listener added here with the same name and handler. A disabled hero
	/// therefore stops receiving buff and wave events.
	/// </summary>
	private void OnEnable()
	{
		EventManager<int>.AddListener("SNAKE.BUFF_CANDY_DUPLICATOR_ACTIVATED", OnCandyDuplicatorActivated);
		EventManager<int>.AddListener("BUFF_CANDY_DUPLICATOR_DEACTIVATED", OnCandyDuplicatorDeactivated);
		EventManager<float, float>.AddListener("BUFF_MAGNET_ACTIVATED", OnMagnetActivated);
		EventManager<float, float>.AddListener("BUFF_MAGNET_DEACTIVATED", OnMagnetDeactivated);
		EventManager<float>.AddListener("BUFF_PLAYER_ATTACKRATE_ACTIVATED", OnAttackRateActivated);
		EventManager<float>.AddListener("BUFF_PLAYER_ATTACKRATE_DEACTIVATED", OnAttackRateDeactivated);
		EventManager<float>.AddListener("BUFF_PLAYER_ATTACKRANGE_ACTIVATED", OnAttackRangeActivated);
		EventManager<float>.AddListener("BUFF_PLAYER_ATTACKRANGE_DEACTIVATED", OnAttackRangeDeactivated);
		EventManager.AddListener("SNAKE.ALL_WAVES_DONE", OnAllWavesDone);
	}

	private void OnDisable()
	{
		EventManager<int>.RemoveListener("SNAKE.BUFF_CANDY_DUPLICATOR_ACTIVATED", OnCandyDuplicatorActivated);
		EventManager<int>.RemoveListener("BUFF_CANDY_DUPLICATOR_DEACTIVATED", OnCandyDuplicatorDeactivated);
		EventManager<float, float>.RemoveListener("BUFF_MAGNET_ACTIVATED", OnMagnetActivated);
		EventManager<float, float>.RemoveListener("BUFF_MAGNET_DEACTIVATED", OnMagnetDeactivated);
		EventManager<float>.RemoveListener("BUFF_PLAYER_ATTACKRATE_ACTIVATED", OnAttackRateActivated);
		EventManager<float>.RemoveListener("BUFF_PLAYER_ATTACKRATE_DEACTIVATED", OnAttackRateDeactivated);
		EventManager<float>.RemoveListener("BUFF_PLAYER_ATTACKRANGE_ACTIVATED", OnAttackRangeActivated);
		EventManager<float>.RemoveListener("BUFF_PLAYER_ATTACKRANGE_DEACTIVATED", OnAttackRangeDeactivated);
		EventManager.RemoveListener("SNAKE.ALL_WAVES_DONE", OnAllWavesDone);
	}

	/// <summary>
	/// Runs on each spawn. Gear is rebuilt only when no weapon is attached, so a hero respawned
	/// with a weapon keeps it. The idle state is forced at the end.
	/// </summary>
	protected override void SpawnDelegate()
	{
		base.SpawnDelegate();
		DorveroTools.ChangeGameObjectLayer(gameObject, "Characters");
		if(weapon == null)
			RestoreHeroEquipment();
        direction = DorveroTools.GenerateRandomDirectionXZ();
		cachedFSM.SetState(HeroStateIdle.name, true);
	}

	/// <summary>
	/// Requires a weapon. The weapon's type alone chooses between the melee and ranged attack
	/// states.
	/// </summary>
	public void Attack()
	{
		if (weapon.type == EWeaponType.Melee)
			cachedFSM.SetState(HeroStateMeleeAttack.name, true);
		else
			cachedFSM.SetState(HeroStateRangedAttack.name, true);

		EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_08_ATTACK);
	}

	/// <summary>
	/// Does nothing while timeScale is 0. Each call pushes one timed sample to the front of the
	/// history. A follower then fits x and z curves through the leader's samples and moves to where
	/// the leader was 0.3 s earlier.
	/// </summary>
	public void UpdateTransform()
	{
		if (Time.timeScale > 0)
		{
			if (leader == null)
			{
				// Without a leader, this call only records the hero's own trail.
				positions.Insert(0, cachedTransform.position);
				timestamps.Insert(0, Time.time);
			}
			else
			{
				// Kept to find the direction of this call's movement.
				var oldPosition = cachedTransform.position;
				positions.Insert(0, leader.cachedTransform.position);
				timestamps.Insert(0, Time.time);
				// The curves are rebuilt from the whole history on every call. If two samples
				// share a time (two calls in one frame), AddKey refuses the later, older one.
				var xCurve = new AnimationCurve();
				var zCurve = new AnimationCurve();
				for (var i = 0; i < positions.Count; i++)
				{
					xCurve.AddKey(timestamps[i], positions[i].x);
					zCurve.AddKey(timestamps[i], positions[i].z);
				}
				// With samples every 0.1 s, Time.time - 0.3 lands on the fourth-newest sample, so
				// the follower is about 0.3 s behind on the leader's path. Y is forced to 0.
				cachedTransform.position = new Vector3(xCurve.Evaluate(Time.time - 0.3f), 0, zCurve.Evaluate(Time.time - 0.3f));
                // Turns only when the hero actually moved, which avoids LookRotation on a zero
                // vector.
                if ((cachedTransform.position - oldPosition).magnitude > 0)
                {
                    // The Slerp factor deltaTime * 20 covers about a third of the remaining turn
                    // per frame at 60 fps.
                    cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(cachedTransform.position - oldPosition), Time.deltaTime * 20);
                }

			}
			// Each call inserts one sample, and this check trims back to 23. At 60 fps, 23 samples
			// span about 0.38 s, enough to cover the 0.3 s delay.
			if (positions.Count == 24)
			{
				positions.RemoveAt(23);
				timestamps.RemoveAt(23);
			}
		}

    }

	/// <summary>
	/// Runs after Update, so the model's yaw is set after this frame's movement.
	/// </summary>
	void LateUpdate()
	{
		modelYRotation.Update();
		modelTransform.localEulerAngles = new Vector3(0, modelYRotation.value, 0);
	}

	/// <summary>
	/// Also stores the new level for this heroID through UserDataManager.
	/// </summary>
	public void LevelUp()
	{
		heroLevel++;
        MonoSingleton<UserDataManager>.Instance.AddOrUpdateCharacterLevel(heroID, heroLevel);
	}

	/// <summary>
	/// Clears both parallel lists, so they stay lined up by index.
	/// </summary>
	public void ClearPositionCache()
    {
        positions.Clear();
        timestamps.Clear();
    }

	public void ActivateShield(int hits)
	{
		shieldHits += hits;
	}

	public void DeactivateShield(int hits)
	{
		// Subtracts the hits and floors the result at 0. With 1 hit stored, removing 3 leaves 0.
		shieldHits = Mathf.Max(shieldHits -= hits, 0);
	}

	/// <summary>
	/// Only ranged weapons use the attack-range multiplier. Melee weapons and a missing weapon get
	/// 1.
	/// </summary>
	public float GetAttackRangeMultiplier()
	{
		if (weapon is RangedWeapon)
			return attackRangeMultiplier;
		return 1;
	}

	/// <summary>
	/// When the store is ready, re-equips this hero's saved hat, body, shoes and gear, skipping
	/// empty slots. If no gear was saved, the current weapon is destroyed and replaced: Melee1 if
	/// heroID counts as purchased, otherwise a 50/50 choice of WaterPistol or Stick. Before the
	/// store is ready, the Melee1 object is loaded straight from Resources.
	/// </summary>
	public void RestoreHeroEquipment()
	{
		bool equipped = false;
		if (MonoSingleton<StoreService>.Instance.storeInitialized)
		{
			foreach (CharacterEquipment chars in MonoSingleton<UserDataManager>.Instance.GetEquipmentList())
			{
				if (chars.characterID == heroID)
				{
					if (chars.hatID != string.Empty)
						equipmentManager.EquipItem(MonoSingleton<StoreService>.Instance.GetStoreProductById(chars.hatID), false);
					if (chars.bodyID != string.Empty)
						equipmentManager.EquipItem(MonoSingleton<StoreService>.Instance.GetStoreProductById(chars.bodyID), false);
					if (chars.shoesID != string.Empty)
						equipmentManager.EquipItem(MonoSingleton<StoreService>.Instance.GetStoreProductById(chars.shoesID), false);
					if (chars.gearID != string.Empty)
					{
						Debug.Log("Equipped weapon");
						equipped = true;
						equipmentManager.EquipItem(MonoSingleton<StoreService>.Instance.GetStoreProductById(chars.gearID), false);
					}
					// Stops at the first saved entry for this hero, so later entries with the same
					// characterID are ignored.
					break;
				}
			}
			// Also true when this hero has no saved entry at all.
			if (!equipped)
			{
				if (weapon != null)
					Destroy(weapon.gameObject);
				if (MonoSingleton<UserDataManager>.Instance.HasPurchasedProduct(heroID))
				{
					equipmentManager.EquipItem(MonoSingleton<StoreService>.Instance.GetStoreProductById("Melee1"), false);
				}
				else
				{
					Debug.Log("Equipping default weapon");
					//If random produces over 0.5 give them a melee weapon
					if(UnityEngine.Random.value<0.5f)
						SetWeapon((Instantiate(Resources.Load("Prefabs/Weapons/Hero/Ranged/WaterPistol")) as GameObject).GetComponent<WeaponBase>());
					else
						SetWeapon((Instantiate(Resources.Load("Prefabs/Weapons/Hero/Melee/Stick")) as GameObject).GetComponent<WeaponBase>());
				}
			}
		}
		else
			SetWeapon((Instantiate(Resources.Load("Store/Gear/Melee1/Melee1Object")) as GameObject).GetComponent<WeaponBase>());
		Debug.Log("Hero equipment restored: " + heroID);
	}

	public void Grow()
	{
		StartCoroutine(ScaleCoroutine(0, 1, 0.5f));
	}

	/// <summary>
	/// The head subtracts its own defense plus the snake's defender sum, sends the rest to shared
	/// energy, and shows the energy fraction on its bar. Any other hero uses its own defense, plus
	/// its class value if it is a Defender, and loses its own health.
	/// </summary>
	public override void TakeDamage(int damage)
	{
		float totalDefense = GetDefense();

		int actualDamage = damage;
		if(gameObject == GameManager.snake.head.gameObject)
		{
			totalDefense += GameManager.snake.GetDefendersValue();
			// The (int) cast truncates, so defense 3.9 blocks 3. Then 10 damage becomes 7, and 2
			// damage clamps to 0 rather than healing.
			actualDamage = Mathf.Clamp(damage - (int)totalDefense, 0, int.MaxValue);
			MonoSingleton<EnergyManager>.Instance.RemoveEnergy(actualDamage);
			var energyPercentage = (float)MonoSingleton<EnergyManager>.Instance.currentEnergy/(float)MonoSingleton<EnergyManager>.Instance.GetMaxEnergy();
			// Ceiling of a fraction between 0 and 1 makes health 1 while any energy remains and 0
			// once it is empty.
			health = Mathf.CeilToInt(energyPercentage);
			healthBar.value = energyPercentage;
			healthBar.alpha = 5;
		}
		else
		{
			if (classHeroStats.characterClass == ClassHeroStats.EHeroClass.Defender)
				totalDefense += classHeroStats.GetClassLevelValue(heroLevel);
			actualDamage = Mathf.Clamp(damage - (int)totalDefense, 0, int.MaxValue);
			health -= actualDamage;
			healthBar.value = (float)health/(float)GetMaxHealth();
			healthBar.alpha = 5;
		}
		// The bar value decides the breakup, not health. For the head, that means the energy
		// fraction reaching 0.
		if (healthBar.value <= 0)
		{
			GameManager.snake.BreakupAtIndex(GameManager.snake.IndexOf(this));
		}

		Tint(Color.red, 1);
	}

	/// <summary>
	/// The base comes from stats[level], while the per-level bonus uses heroLevel.
	/// </summary>
	public override int GetMaxHealth()
	{
		// With palLifeIncreasePerLevel 5 at heroLevel 3, this adds 10 life.
		int lifeIncreasePerLevel = MonoSingleton<ConfigurationManager>.Instance.GetInt("palLifeIncreasePerLevel") * (heroLevel - 1);
		if (equipmentManager != null)
			return stats[level].baseHealth + lifeIncreasePerLevel + equipmentManager.GetTotalEquipmentValue("Life");
		return stats[level].baseHealth + lifeIncreasePerLevel;
	}

	/// <summary>
	/// Only bullets whose owner has an Enemy count. Bullets are also ignored while the hero is in
	/// the hit or die state, so one reaction isn't interrupted by another.
	/// </summary>
	void OnBulletHit(Bullet bullet)
	{
		if(bullet.owner.GetComponent<Enemy>() != null && cachedFSM.currentState != null && cachedFSM.currentState.name != HeroStateHit.name && cachedFSM.currentState.name != HeroStateDie.name)
		{
			var hitEffect = PrefabManager.GetInstance(PrefabManager.hitEffectPrefab);
            hitEffect.transform.position = bullet.collisionPoint;
            // Parented to the hero so the hit effect moves with it.
            hitEffect.transform.parent = cachedTransform;
			bullet.Consume();
			// Damage is the bullet's own value plus the shooter's current attack power, which
			// requires the owner to have a CharacterBase.
			GetBulletHit(bullet, bullet.damage + bullet.owner.GetComponent<CharacterBase>().GetAttackPower());
			EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_12_ENEMY_FIRE);
		}
	}

	/// <summary>
	/// Enemy colliders must carry a ChildCollider whose root holds the Enemy. A non-head hero takes
	/// the enemy's full attack power.
	/// </summary>
	public void TakeEnemyHits(Collision collision)
	{
		if(collision.collider.CompareTag("Enemy"))
		{
			Debug.Log(collision.collider.name);
			var enemy = collision.collider.GetComponent<ChildCollider>().root.GetComponent<Enemy>();
			var damage = enemy.GetAttackPower();

			if (gameObject == GameManager.snake.head.gameObject)
			{
				// A shield hit takes the blow: the chain holds and no damage is taken.
				if(GameManager.snake.head.shieldHits>0)
				{
					GameManager.snake.head.shieldHits--;
					damage = 0;
				}
				else
				{
					// Without a shield charge, the snake breaks at index 1 and the head then takes
					// the full attack power.
					GameManager.snake.BreakupAtIndex(1);
				}
			}
			TakeDamage(damage);
			EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_09_TOUCH_ENEMIES);
		}
	}

    public void TakeWallDamage()
    {
    }

	/// <summary>
	/// Hazards matter only when this hero is the head. A shield charge is spent if there is one,
	/// and the snake bounces either way.
	/// </summary>
	public void TakeHazardHits(Collision collision)
	{
		if(collision.collider.CompareTag("Hazard"))
		{
			if(gameObject == GameManager.snake.head.gameObject)
			{
				if(GameManager.snake.head.shieldHits>0)
				{
					GameManager.snake.head.shieldHits--;
				}
				else
				{
                    TakeWallDamage();
					
				}
                GameManager.snake.Bounce();

				AudioManager.PlaySFXAtPoint("G-11_HazardHitC", cachedTransform.position);

				EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_14_WALL_AND_OBSTACLE_COLLISION);
			}
		}
	}

	/// <summary>
	/// Only the head grabs. A free hero joins only while it is idle or patrolling.
	/// </summary>
	public void GrabHero(Collision collision)
	{
		if(collision.collider.CompareTag("Hero"))
		{
			var hero = collision.collider.GetComponent<Hero>();
			if(GameManager.snake.head == this)
			{
				if(!GameManager.snake.Contains(hero))
				{
					if(hero.cachedFSM.currentState != null && (hero.cachedFSM.currentState.name==HeroStateIdle.name || hero.cachedFSM.currentState.name==HeroStatePatrol.name))
					{
						// Cancels any coroutine or pending Invoke on the head before the snake
						// changes.
						StopAllCoroutines();
						CancelInvoke();
						GameManager.snake.GrabHero(hero);
						AudioManager.PlaySFXAtPoint("G-3_HeroCollectedAb", GameManager.snake.head.cachedTransform.position, 1f, Random.Range(0.9f, 1.1f));
						GameManager.snake.Tint(Color.Lerp(Color.white, Color.clear, 0.25f), 0.5f);
					}
				} else
				{
					int idx = GameManager.snake.IndexOf(hero);
					// Touching segments at index 0 to 2 is ignored, so the first few segments can
					// brush the head without splitting the snake.
					if (idx > 2)
					{
						GameManager.snake.BreakupAtIndex(idx);
					}
				}
			}
		}
	}

	public void GrabButterfly(Collision collision)
	{
		if(collision.collider.CompareTag("Butterfly"))
		{
			var butterfly = collision.collider.GetComponent<Butterfly>();
            // Butterflies with a lifeTime of 2 s or less are ignored.
            if (butterfly.lifeTime > 2f)
            {
                EventManager<Butterfly>.Broadcast("SNAKE.GAMEPLAY_BUTTERFLY_COLLECTED", butterfly);
				var grabEffect = PrefabManager.GetInstance(PrefabManager.butterflyGrabPrefab);
				grabEffect.cachedTransform.position = collision.collider.bounds.center;
                butterfly.cachedPoolManaged.Despawn();
                HUDManager.CreatePointsLabel(collision.collider.bounds.center, MonoSingleton<GameManager>.Instance.GetScoreWithMultipliers(butterfly.scoreValue), Color.green);
                AudioManager.PlaySFXAtPoint("G-3_HeroCollectedAb", GameManager.snake.head.cachedTransform.position, 1f, Random.Range(0.9f, 1.1f));
            }
		}
	}

	/// <summary>
	/// Each pickup pays the candy's value once. It may also pay a collector bonus and, under a
	/// duplicator buff, the value again. It then plays a rising-pitch sound and tints the snake.
	/// </summary>
	public void GrabCandy(Collider collider)
	{
		if(collider.gameObject.CompareTag("Candy"))
		{
			var value = collider.gameObject.GetComponent<Candy>().value;
			EventManager<int>.Broadcast("SNAKE.CANDY_COLLECTED", value);
			MonoSingleton<StoreService>.Instance.AddCurrency(value);
			collider.gameObject.GetComponent<PoolManaged>().cachedPoolManaged.Despawn();
			var effect = PrefabManager.GetInstance(PrefabManager.candyGrabEffectPrefab);

			effect.cachedTransform.position = collider.transform.position + new Vector3(0, 1, 0);

			var collectMultipliers = GameManager.snake.GetCollectorsValue();
			// With value 4 and a collector sum of 0.3, this adds 1.2. One extra candy is paid now
			// and 0.2 carries over to the next pickup.
			extraCandy += value * collectMultipliers;

			var extraCandyValue = Mathf.FloorToInt(extraCandy);
			if (extraCandyValue >= 1)
			{
				EventManager<int>.Broadcast("SNAKE.EXTRA_CANDY_COLLECTED", extraCandyValue);
				MonoSingleton<StoreService>.Instance.AddCurrency(extraCandyValue);
				extraCandy -= extraCandyValue;
			}

			// Pays the base value again while any duplicator buff is active, whatever the rate's
			// size.
			if(candyDuplicatorBuffRate > 0)
			{
				EventManager<int>.Broadcast("GAMEPLAY_BUFF_CANDY_COLLECTED", value);
				MonoSingleton<StoreService>.Instance.AddCurrency(value);
			}
				
			// Pitch climbs 0.05 per pickup from 0.75. A quick run of about eleven pickups reaches
			// about 1.25 before the pitch starts over.
			if (Time.time - lastCandyHitTime > 1.0f || candyAudioPitch > 1.25f)
			{
				candyAudioPitch = CANDY_AUDIO_PITCH_BASE;
			}

			AudioManager.PlaySFXAtPoint("G-8_CandyCollectedB", cachedTransform.position, 0.5f, candyAudioPitch);
			candyAudioPitch += 0.05f;
			lastCandyHitTime = Time.time;

			// The candy's color is read again from the same collider after it was despawned.
			GameManager.snake.Tint(Color.Lerp(collider.GetComponent<Candy>().color, Color.clear, 0.25f), 0.5f);

			EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_06_PICKUP_CANDY);
		}
	}

	/// <summary>
	/// The dropped buff is handed to BuffManager, then the drop goes back to its pool.
	/// </summary>
	public void GrabBuff(Collider collider)
	{
		if(collider.gameObject.CompareTag("Buff"))
		{
			var buff = collider.gameObject.GetComponent<BuffDrop>().buff;
			MonoSingleton<BuffManager>.Instance.ActivateBuff(buff);
			collider.gameObject.GetComponent<PoolManaged>().cachedPoolManaged.Despawn();
		}
	}

	/// <summary>
	/// Awards energy equal to the Zzz value and announces the amount through the ENERGY_COLLECTED
	/// event.
	/// </summary>
	public void GrabZzz(Collider collider)
	{
		if(collider.gameObject.CompareTag("Zzz"))
		{
			var value = collider.gameObject.GetComponent<Zzz>().value;
			EventManager<int>.Broadcast("SNAKE.ENERGY_COLLECTED", value);
			MonoSingleton<EnergyManager>.Instance.AwardEnergy(value);
			collider.gameObject.GetComponent<PoolManaged>().cachedPoolManaged.Despawn();

			// The grab effect appears 1 unit above the pickup's center.
			var position = collider.bounds.center + new Vector3(0, 1, 0);
			PrefabManager.GetInstance(PrefabManager.energyGrabEffectPrefab, position, Quaternion.identity);

			AudioManager.PlaySFXAtPoint("U-8_PopupOpenb", GameManager.snake.head.cachedTransform.position, 1f, Random.Range(0.9f, 1.1f));
		}
	}

	/// <summary>
	/// Treasure carries no value here. Only the event reports it.
	/// </summary>
	public void GrabTreasure(Collider collider)
	{
		if (collider.gameObject.CompareTag("Treasure"))
		{
			EventManager.Broadcast("SNAKE.GAMEPLAY_TREASURE_COLLECTED");
			collider.gameObject.GetComponent<PoolManaged>().cachedPoolManaged.Despawn();
			var grabEffect = PrefabManager.GetInstance(PrefabManager.treasureGrabEffectPrefab);
			grabEffect.cachedTransform.position = collider.bounds.center + new Vector3(0, 2, 0);
			AudioManager.PlaySFXAtPoint("G-3_HeroCollectedAb", GameManager.snake.head.cachedTransform.position, 1f, Random.Range(0.9f, 1.1f));
		}
	}

	/// <summary>
	/// Forwards the touched FTUE trigger to listeners of SNAKE.FTUE_TRIGGER.
	/// </summary>
	public void ActivateFTUEStep(Collision collision)
	{
		if(collision.collider.CompareTag("FTUE"))
		{
			var trigger = collision.collider.GetComponent<FTUETrigger>();
			EventManager<FTUETrigger>.Broadcast("SNAKE.FTUE_TRIGGER", trigger);
		}
	}

	public override int GetAttackPower()
	{
		// Base 10 with multiplier 1.5 gives 15. The head adds the snake's attacker sum, and a
		// non-head Attacker adds its class value. The total is rounded to an int.
		var totalAttack = base.GetAttackPower() * attackPowerMultiplier;
		if(gameObject == GameManager.snake.head.gameObject)
		{
			totalAttack+=GameManager.snake.GetAttackersValue();
		}
		else
		{
			if (classHeroStats.characterClass == ClassHeroStats.EHeroClass.Attacker)
				totalAttack+=classHeroStats.GetClassLevelValue(heroLevel);
		}
		return Mathf.RoundToInt(totalAttack);
	}

	public bool IsMagnetActive()
	{
		return magnetActive;
	}

	private void OnCandyDuplicatorActivated(int duplicationRate)
	{
		candyDuplicatorBuffRate += duplicationRate;
	}

	private void OnCandyDuplicatorDeactivated(int duplicationRate)
	{
		candyDuplicatorBuffRate -= duplicationRate;
	}

	/// <summary>
	/// Two magnet buffs of radius 3 give radius 6. Deactivating one leaves 3, so the magnet stays
	/// on.
	/// </summary>
	private void OnMagnetActivated(float radius, float strength)
	{
		magnetRadius += radius;
		magnetStrength += strength;

		if (magnetRadius > 0 && magnetStrength > 0)
			magnetActive = true;
	}

	private void OnMagnetDeactivated(float radius, float strength)
	{
		magnetRadius -= radius;
		magnetStrength -= strength;

		if (magnetRadius <= 0 || magnetStrength <= 0)
			magnetActive = false;
	}

	/// <summary>
	/// Idles now and switches to victory after a delay.
	/// </summary>
	private void OnAllWavesDone()
	{
		cachedFSM.SetState(HeroStateIdle.name, true);
		// Random.Range with ints excludes the maximum, so the delay is 0 or 1.
		cachedFSM.SetStateWithDelay(HeroStateVictory.name, Random.Range(0, 2));
	}
	#region EVENT HANDLERS

	#region ON NOTIFICATIONS FROM PLAYER 

	public void Idle()
	{
		cachedFSM.SetState(HeroStateIdle.name, true);
	}

	public void Patrol()
	{
		cachedFSM.SetState(HeroStatePatrol.name, true);
	}

	public void Aggressive()
	{
	}

	public void Die()
	{
	}

	/// <summary>
	/// Only a patrolling hero is removed. This parameterless method doesn't clash with the static
	/// Object.Destroy(obj) used in RestoreHeroEquipment.
	/// </summary>
	public void Destroy()
	{
		if(cachedFSM.currentState != null && cachedFSM.currentState.name == HeroStatePatrol.name)
		{
			StartCoroutine(DestroyCoroutine());
		}	
	}

	public void SetLevel(int level)
	{
	}

	/// <summary>
	/// Stored in the inherited animation info, where the idle state can read it.
	/// </summary>
	public void SetIdleDurationOverride(float durationOverride)
	{
		statesAnimInfo.idleDurationOverride = durationOverride;
	}

	public void Blink()
	{
	}

	#endregion

	#endregion

	/// <summary>
	/// Blinks for 5 s, then returns the hero to its pool.
	/// </summary>
	IEnumerator DestroyCoroutine()
	{
		// Started by name, so StopAllCoroutines, as GrabHero calls, can end it.
		StartCoroutine("BlinkCoroutine");
		yield return new WaitForSeconds(5);
		cachedPoolManaged.Despawn();
	}

	/// <summary>
	/// Toggles renderers and blob shadow every 0.125 s, four on/off cycles a second. The loop never
	/// ends on its own. The first toggle sets them to enabled.
	/// </summary>
	IEnumerator BlinkCoroutine()
	{
		var enabledState = true;
		while(true)
		{
			yield return new WaitForSeconds(0.125f);
			SetRenderersEnabled(enabledState);
			cachedBlobShadow.enabled = enabledState;
			enabledState = !enabledState;
		}
	}
}

/// <summary>
/// Gives each hero state the Hero it drives. Each subclass sets it in its constructor.
/// </summary>
public class HeroStateBase : StateBase
{
    protected Hero hero;
}

public class HeroStateDie : HeroStateBase
{
    /// <summary>
    /// Hides the base name, so the FSM registers and finds this state as "Die".
    /// </summary>
    public new const string name = "Die";
    string animationName;
    float duration;
    public HeroStateDie(Hero hero) { this.hero = hero; }

    /// <summary>
    /// The coroutine runs up to its first yield before the head check, so a non-head hero is
    /// already despawned here.
    /// </summary>
    public override void OnEnter()
    {
        hero.StartCoroutine(DieCoroutine());
        if (GameManager.snake.head == hero)
        {
            GameManager.snake.isDead=true;
        }

        AudioManager.PlaySFXAtPoint("G-2_HeroDie", hero.cachedTransform.position);
    }

    IEnumerator DieCoroutine()
    {
		var despawnEffect = PrefabManager.GetInstance(PrefabManager.heroDespawnEffectPrefab);
		// The effect is placed at the collider's center, dropped to the ground plane, and raised 1
		// unit.
		var position = hero.cachedCollider.bounds.center;
		position.y = 0;
		despawnEffect.transform.position = position + Vector3.up;

        if (hero == GameManager.snake.head)
        {
            // For the head, the game ends 1 s after death so the despawn effect can play first. The head
            // stays spawned: Continue brings it back (Snake.OnContinueSelected).
            yield return new WaitForSeconds(1f);
            MonoSingleton<GameManager>.Instance.EndGame(false);
        }
        else
        {
            // Any other hero returns to its pool at once.
            hero.cachedPoolManaged.Despawn();
        }
        yield return null;
    }
}
