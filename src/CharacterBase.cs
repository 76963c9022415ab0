/*
 * Base for combat characters: level stats plus optional EquipmentManager bonuses yield speed,
 * health, defense and attack values, and an equipped weapon overrides attack range and rate. Awake
 * hooks the pool callbacks so every spawn refills health and re-enables the collider. Melee and
 * bullet hits spawn an effect and funnel into TakeDamage, which updates a lazily made health bar
 * and flashes red.
 */
using UnityEngine;
using System.Collections;

public class CharacterBase : OptimizedGameObject 
{
	public const float MIN_ATTACK_RATE_MULTIPLIER = 1f;
	public const float MIN_ATTACK_RANGE_MULTIPLIER = 1f;
	
	public Transform modelTransform;
	public Transform healthBarPivot;
	public Transform weaponPivot;
	public Transform spineBone;
	public Stats[] stats;
	[System.NonSerialized]
	public int level;
	[System.NonSerialized]
	public float lastAttackTime;
	public StatesAnimInfo statesAnimInfo;
	private EquipmentManager equipmentManager;
	[System.NonSerialized]
	public int health;
	[System.NonSerialized]
	public float attackPowerMultiplier = 1f;
	[System.NonSerialized]
	public float attackRateMultiplier = 1f;
	[System.NonSerialized]
	public float attackRangeMultiplier = 1f;
	[System.NonSerialized]
	public float radius;
	public WeaponBase weapon;
	[System.NonSerialized]
	public Bullet bullet;
	[System.NonSerialized]
	public CharacterBase target;
	[System.NonSerialized]
	public bool isTarget;
	[System.NonSerialized]
	public CharacterBase contender;
	[System.NonSerialized]
	public Vector3 direction;
	private Renderer[] _renderers;
	public Renderer[] renderers
	{
		get
		{
			// Cached on first access, so renderers added to the model later are missed.
			if(_renderers == null)
			{
				_renderers = modelTransform.GetComponentsInChildren<Renderer>();
			}
			
			return _renderers;
		}
	}
	private HealthBar _healthBar;
	public HealthBar healthBar
	{
		get
		{
			// Made through HUDManager on first access; TakeDamage then overwrites the seeded raw
			// health with a fraction.
			if(_healthBar == null)
			{
				_healthBar = HUDManager.CreateHealthBarForCharacter(this);
				_healthBar.value = health;
			}
			
			return _healthBar;
		}
	}

	protected virtual void Awake ()
	{
		equipmentManager = GetComponent<EquipmentManager>();
		cachedPoolManaged.spawnDelegate += SpawnDelegate;
		cachedPoolManaged.despawnDelegate += DespawnDelegate;
		// Mean of the collider's X and Z bound widths, e.g. 2 and 1 give 1.5.
		radius = (cachedCollider.bounds.size.x + cachedCollider.bounds.size.z) * 0.5f;
	}

	void OnDrawGizmos ()
	{
		// Red when the attack cooldown has elapsed, white while it runs.
		if(Time.time - lastAttackTime > GetAttackRate())
		{
			Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
		}
		else
		{
			Gizmos.color = new Color(1f, 1f, 1f, 0.5f);
		}
		Gizmos.DrawWireSphere(cachedTransform.position, GetAttackRange());
	}

	protected virtual void SpawnDelegate ()
	{
		health = GetMaxHealth();
		cachedCollider.enabled = true;
	}

	protected virtual void DespawnDelegate ()
	{
	}

	public bool IsDead ()
	{
		return health <= 0;
	}

	public Vector3 GetScreenPoint ()
	{
		return GameManager.gameCamera.cachedCamera.WorldToScreenPoint(cachedCollider.bounds.center);
	}

	public bool IsOffScreen ()
	{
		Vector3 screenPoint = GetScreenPoint();
		if(screenPoint.x > 0f && screenPoint.x < Screen.width && screenPoint.y > 0 && screenPoint.y < Screen.height)
		{
			return false;
		}
		
		return true;
	}
	
	public void SetRenderersEnabled (bool state)
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = state;
		}
	}
	
	/// <summary>
	/// Eases uniform scale over duration seconds, then snaps to end because the loop can stop
	/// short.
	/// </summary>
	protected IEnumerator ScaleCoroutine (float start, float end, float duration)
	{
		float t = 0f;
		while(t <= duration)
		{
			cachedTransform.localScale = Vector3.one * Mathf.SmoothStep(start, end, t / duration);
			yield return null;
			t += Time.deltaTime;
		}
		cachedTransform.localScale = Vector3.one * end;
	}
	
	/// <summary>
	/// One entry per level; getters index stats[level], so level must stay in range.
	/// </summary>
	[System.Serializable]
	public class Stats
	{
		public float baseSpeed = 1f;
		public int baseHealth = 1;
		public int baseDefense = 1;
		public int baseAttackPower = 1;
		public float baseAttackRange = 1f;
		public float baseAttackRate = 1f;
		public float hueShift;
		public float saturation = 1f;
		public float value = 1f;
		public float scaleMultiplier = 1f;
		public float scoreMultiplier = 1f;
	}

	[System.Serializable]
	public class StatesAnimInfo
	{
		public float idleAnimationSpeed = 1f;
		public float minIdleDuration = 1f;
		public float maxIdleDuration = 1f;
		/// <summary>
		/// Patrol treats -1 as roll a random idle time; any other value skips the pause, and 0 also
		/// drops its easing.
		/// </summary>
		[System.NonSerialized]
		public float idleDurationOverride = -1f;
		public float movementAnimationSpeed = 1f;
		public float movementSpeed = 1f;
		public float turnSpeed = 1f;
		public float attackAnimationSpeed = 1f;
		public float hitAnimationSpeed = 1f;
		public float deathAnimationSpeed = 1f;
	}

	/// <summary>
	/// Places the pooled instance at the first collider found on this object or its children and
	/// starts its Bounce, which the prefab must have.
	/// </summary>
	public PoolManaged DropCollectable (PoolManaged poolManagedPrefab, float maxRadius)
	{
		PoolManaged collectable = PrefabManager.GetInstance(poolManagedPrefab);
		collectable.transform.position = GetComponentInChildren<Collider>().bounds.center;
		collectable.gameObject.GetComponent<Bounce>().BeginBounce();
		return collectable;
	}

	/// <summary>
	/// Each getter adds the EquipmentManager total for its stat name when that component exists,
	/// else returns the level's base value.
	/// </summary>
	public float GetSpeed ()
	{
		if(equipmentManager != null)
		{
			return stats[level].baseSpeed + equipmentManager.GetTotalEquipmentValue("Speed");
		}
		else
		{
			return stats[level].baseSpeed;
		}
	}

	public virtual int GetMaxHealth ()
	{
		if(equipmentManager != null)
		{
			return stats[level].baseHealth + equipmentManager.GetTotalEquipmentValue("Life");
		}
		else
		{
			return stats[level].baseHealth;
		}
	}

	public int GetDefense ()
	{
		if(equipmentManager != null)
		{
			return stats[level].baseDefense + equipmentManager.GetTotalEquipmentValue("Defense");
		}
		else
		{
			return stats[level].baseDefense;
		}
	}

	public virtual int GetAttackPower ()
	{
		if(equipmentManager != null)
		{
			return stats[level].baseAttackPower + equipmentManager.GetTotalEquipmentValue("Strength");
		}
		else
		{
			// The multiplier applies only without an EquipmentManager: 3 × 1.5 = 4.5 rounds to 4,
			// since halves round to even.
			return Mathf.RoundToInt(stats[level].baseAttackPower * attackPowerMultiplier);
		}
	}

	public float GetAttackRange ()
	{
		if(weapon != null)
		{
			// Only ranged weapons use the multiplier: range 5 × 1.5 gives 7.5.
			if(weapon is RangedWeapon)
			{
				return weapon.range * attackRangeMultiplier;
			}
			else
			{
				return weapon.range;
			}
		}
		else
		{
			return stats[level].baseAttackRange;
		}
	}

	public virtual float GetAttackRate ()
	{
		float rate = 0;
		if (weapon != null)
		{
			// Rate is a cooldown in seconds, so a higher multiplier shortens it: 1 / 2 gives 0.5
			// s.
			rate = weapon.rate / attackRateMultiplier;
		}
		else
		{
			rate = stats[level].baseAttackRate;
		}
		return rate;
	}

	public void SetWeapon (WeaponBase weapon, SnakeStore.StoreProduct weaponProduct)
	{
		this.weapon = weapon;
		if(this.weapon != null)
		{
			// Attaches first, then the product's attack_rate, attack_range and damage overwrite
			// the weapon's values; weaponProduct must be non-null.
			SetWeapon (weapon);
			this.weapon.rate = weaponProduct.GetFloatStatValue ("attack_rate");
			this.weapon.range = weaponProduct.GetFloatStatValue ("attack_range");
			this.weapon.damage = weaponProduct.GetFloatStatValue ("damage");
		}
	}

	public void SetWeapon (WeaponBase weapon)
	{
		this.weapon = weapon;
		
		if(this.weapon != null)
		{
			this.weapon.owner = gameObject;
			Constrain constrain = this.weapon.gameObject.GetComponent<Constrain>();
			// With a Constrain it stays under the root and follows weaponPivot and modelTransform
			// by offsets; otherwise it moves under weaponPivot at zero.
			this.weapon.transform.parent = cachedTransform;
			if(constrain != null)
			{
				constrain.SetPositionConstrain(weaponPivot, new Vector3(0, -0.5f, 0.25f));
				constrain.SetRotationConstrain(modelTransform, new Vector3(45, 0, 0));
			}
			else
			{
				this.weapon.transform.parent = weaponPivot;
				this.weapon.transform.localPosition = Vector3.zero;
				this.weapon.transform.localRotation = Quaternion.identity;
			}
			this.weapon.transform.localScale = Vector3.one;
		}
	}

	public void ShowWeapon (bool show)
	{
		if(weapon != null)
		{
			weapon.gameObject.SetActive(show);
		}
	}

	public bool IsEnemyWithinRange (CharacterBase enemy)
	{
		// Uses weapon.range, not GetAttackRange, so weapon must be set; centres 3 apart with enemy
		// radius 1 give 2, inside range 2.5.
		float distance = Vector3.Distance(enemy.cachedCollider.bounds.center, cachedCollider.bounds.center) - enemy.radius;
		if(distance < weapon.range)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void SetTarget (CharacterBase target)
	{
		// Releasing first clears the previous target's flags; target must be non-null.
		ReleaseTarget();
		this.target = target;
		this.target.isTarget = true;
		this.target.contender = this;
	}

	public void ReleaseTarget ()
	{
		if(target != null)
		{
			target.isTarget = false;
			target.contender = null;
			target = null;
		}
	}

	public void GetMeleeHit (MeleeWeapon meleeWeapon, int damage)
	{
		// Recording the attacker as contender lets EnemyStateHit push an enemy away from it.
		contender = meleeWeapon.owner.GetComponent<CharacterBase>();
		PoolManaged hitEffect = PrefabManager.GetInstance(PrefabManager.hitEffectPrefab, meleeWeapon.lastHitWorldPos, Quaternion.identity);
		hitEffect.transform.parent = cachedTransform;
		TakeDamage(damage);
	}

	public void GetBulletHit (Bullet bullet, int damage)
	{
		this.bullet = bullet;
		PoolManaged hitEffect = PrefabManager.GetInstance(PrefabManager.hitEffectPrefab, bullet.collisionPoint, Quaternion.identity);
		hitEffect.transform.parent = cachedTransform;
		bullet.Consume();
		TakeDamage(damage);
	}

	public virtual void TakeDamage (int damage)
	{
		// Health is not clamped, so it can go below zero; IsDead checks <= 0.
		health -= damage;
		healthBar.value = (float)health / (float)GetMaxHealth();
		healthBar.alpha = 5f;
		Tint(Color.red, 1f);
	}

	public void Tint (Color color)
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			// Accessing material gives each renderer its own instance, so only this character is
			// tinted.
			renderers[i].material.SetColor("_TintColor", color);
		}
	}

	public void Tint (Color color, float duration)
	{
		StartCoroutine(TintCoroutine(color, duration));
	}

	protected IEnumerator TintCoroutine (Color color, float duration)
	{
		float t = 0f;
		while(t <= duration)
		{
			// Eases from the colour to black; the last step may stop just short of black.
			Tint(Color.Lerp(color, Color.black, Mathf.SmoothStep(0f, 1f, t / duration)));
			yield return null;
			t += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Buffs stack by multiplying: 1 × 1.5 × 2 = 3; removing the 1.5 gives 2, and removal never
	/// goes below the minimum of 1.
	/// </summary>
	protected void OnAttackRangeActivated (float attackRangeMultiplier)
	{
		this.attackRangeMultiplier *= attackRangeMultiplier;
	}
	
	protected void OnAttackRangeDeactivated (float attackRangeMultiplier)
	{
		this.attackRangeMultiplier = Mathf.Max(this.attackRangeMultiplier / attackRangeMultiplier, MIN_ATTACK_RANGE_MULTIPLIER);
	}
	
	protected void OnAttackRateActivated (float attackRateMultiplier)
	{
		this.attackRateMultiplier *= attackRateMultiplier;
	}
	
	/// <summary>
	/// Rate buffs stack the same way; GetAttackRate divides the weapon cooldown by the result.
	/// </summary>
	protected void OnAttackRateDeactivated (float attackRateMultiplier)
	{
		this.attackRateMultiplier = Mathf.Max(this.attackRateMultiplier / attackRateMultiplier, MIN_ATTACK_RATE_MULTIPLIER);
	}
}
