/*
 * Runs an enemy character through a finite state machine whose six states are registered by name
 * in Awake. Melee collisions and bullet hits apply damage and switch to Hit unless the enemy is
 * already in Hit or Die. On spawn it resets its state and disables its collider, then grows from
 * zero scale and flashes a red tint for three seconds, turning the collider back on when the tint
 * ends. SetLevel sets health and hue and splits the score between the enemy and the butterfly it
 * can spawn. Buff listeners are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : CharacterBase, ISpawned
{
	public const float HERO_SCAN_FREQUENCY = 0.125f;

	public int scoreValue = 0;

	float ghostScorePercentage = 0;
	int butterflyScore = 0;
	int enemyScore = 0;

	[System.NonSerialized]
	public bool isPatroller = false;

	[System.NonSerialized]
	public bool isAggressive = false;

	[System.NonSerialized]
	public float previousHeroScanTime = 1f;

	List<Collider> collidersList = new List<Collider>();

	#region Tint

	/// <summary>
	/// Six pulses, each rising to 1 and falling to 0, a quarter unit apart; SpawnTintCoroutine uses
	/// the last key's time (3) as the curve length.
	/// </summary>
	static readonly AnimationCurve tintIntensityCurve = new AnimationCurve(new Keyframe(0.25f, 1f), new Keyframe(0.50f, 0f), 		// on, off 		/ 1
																		   new Keyframe(0.75f, 1f), new Keyframe(1.00f, 0f), 		// on, off 		/ 2
																		   new Keyframe(1.25f, 1f), new Keyframe(1.50f, 0f), 		// on, off 		/ 3
																		   new Keyframe(1.75f, 1f), new Keyframe(2.00f, 0f), 		// on, off 		/ 4
																		   new Keyframe(2.25f, 1f), new Keyframe(2.50f, 0f), 		// on, off 		/ 5
																		   new Keyframe(2.75f, 1f), new Keyframe(3.00f, 0f)); 	// on, off 		/ 6

	#endregion

	#region UNITY METHODS

	protected override void Awake()
	{
		base.Awake();

		// These names must match the strings passed to SetState and compared against
		// currentState.name throughout this class.
		cachedFSM.AddState("Idle", new EnemyStateIdle(this));
		cachedFSM.AddState("Patrol", new EnemyStatePatrol(this));
		cachedFSM.AddState("MeleeAttack", new EnemyStateMeleeAttack(this));
		cachedFSM.AddState("RangedAttack", new EnemyStateRangedAttack(this));
		cachedFSM.AddState("Hit", new EnemyStateHit(this));
		cachedFSM.AddState("Die", new EnemyStateDie(this));
	}

	void OnEnable()
	{
		EventManager<float>.AddListener("BUFF_ENEMY_ATTACK_RANGE_ACTIVATED", OnAttackRangeActivated);
		EventManager<float>.AddListener("BUFF_ENEMY_ATTACK_RANGE_DEACTIVATED", OnAttackRangeDeactivated);
		EventManager<float>.AddListener("BUFF_ENEMY_ATTACK_RATE_ACTIVATED", OnAttackRateActivated);
		EventManager<float>.AddListener("BUFF_ENEMY_ATTACK_RATE_DEACTIVATED", OnAttackRateDeactivated);
	}

	void OnDisable()
	{
		EventManager<float>.RemoveListener("BUFF_ENEMY_ATTACK_RANGE_ACTIVATED", OnAttackRangeActivated);
		EventManager<float>.RemoveListener("BUFF_ENEMY_ATTACK_RANGE_DEACTIVATED", OnAttackRangeDeactivated);
		EventManager<float>.RemoveListener("BUFF_ENEMY_ATTACK_RATE_ACTIVATED", OnAttackRateActivated);
		EventManager<float>.RemoveListener("BUFF_ENEMY_ATTACK_RATE_DEACTIVATED", OnAttackRateDeactivated);
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.collider.CompareTag("MeleeWeapon"))
		{
			MeleeWeapon meleeWeapon = collision.collider.GetComponent<MeleeWeapon>();
			meleeWeapon.lastHitWorldPos = collision.contacts[0].point;

			FiniteStateMachine attackerFSM = meleeWeapon.owner.GetComponent<FiniteStateMachine>();
			// Contact only counts while the weapon's owner is in its MeleeAttack state, so
			// touching an idle weapon deals no damage.
			if(attackerFSM != null && attackerFSM.currentState != null && attackerFSM.currentState.name == "MeleeAttack")
			{
				// Damage is the weapon damage plus the owner's attack power, truncated: 10 + 2.5
				// gives 12.
				GetMeleeHit(meleeWeapon, (int)(meleeWeapon.damage + meleeWeapon.owner.GetComponent<CharacterBase>().GetAttackPower()));
				// Hit is not restarted while already playing and never replaces Die, so a dying
				// enemy stays dying.
				if( cachedFSM.currentState != null &&
					cachedFSM.currentState.name != "Hit" &&
					cachedFSM.currentState.name != "Die")
				{
					cachedFSM.SetState("Hit", true);
				}
			}
		}
	}

	void OnCollisionExit(Collision collision)
	{
		if(collidersList.Contains(collision.collider) == true)
			collidersList.Remove(collision.collider);
	}

	void OnBulletHit(Bullet bullet)
	{
		// Same flow as a melee hit, but without checking what state the shooter is in.
		GetBulletHit(bullet, bullet.damage + bullet.owner.GetComponent<CharacterBase>().GetAttackPower());
		if( cachedFSM.currentState != null 						&& 
			cachedFSM.currentState.name != "Hit"	&& 
			cachedFSM.currentState.name != "Die")
		{
			cachedFSM.SetState("Hit", true);
		}
	}

	#endregion

	#region ISpawned INTERFACE

	protected override void SpawnDelegate()
	{
		// Resets state left from any previous spawn before the enemy appears.
		health = GetMaxHealth();

		isPatroller = false;
		isAggressive = false;

		collidersList.Clear();
		// The collider stays off until SpawnTintCoroutine ends, so the enemy cannot be hit while
		// growing and flashing.
		cachedCollider.enabled = false;

		GrowAndTint();

		if(weapon != null)
		{
			// Each spawn gets its own instance of the weapon.
			GameObject weaponInstance = GameObject.Instantiate(weapon.gameObject) as GameObject;
			SetWeapon(weaponInstance.GetComponent<WeaponBase>());
		}

		Invoke("Raise_FTUE_EVENT", 1f);
	}
	
	void Raise_FTUE_EVENT()
	{
		EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_07_ENEMY, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	#endregion

	void GrowAndTint()
	{
		// Scales from 0 to this level's scale multiplier over half a second.
		StartCoroutine(ScaleCoroutine(0f, stats[level].scaleMultiplier, 0.5f));
		StartCoroutine(SpawnTintCoroutine(3.0f, Color.red));
	}

	protected IEnumerator SpawnTintCoroutine(float duration, Color tintColor)
	{
		float curveDuration = tintIntensityCurve.keys[tintIntensityCurve.keys.Length - 1].time;
		// Maps seconds onto curve time: a 3-unit curve over 3 seconds gives speed 1.
		float speed = curveDuration / duration;

		float t = 0.0f;
		while(t <= duration)
		{
			for(int i = 0; i < renderers.Length; i++)
			{
				for(int j = 0; j < renderers[i].materials.Length; j++)
				{
					// Alpha follows the curve at half strength, so the tint peaks at 0.5.
					renderers[i].materials[j].SetColor("_TintColor", new Color(tintColor.r, 
																			   tintColor.g, 
																			   tintColor.b, 
																			   tintIntensityCurve.Evaluate(t) * 0.5f));
				}
			}

			yield return null;
			// t advances after the yield, so the first frame is drawn at t = 0.
			t += Time.deltaTime * speed;
		}
		cachedCollider.enabled = true;
	}
	
	public override void TakeDamage(int damage)
	{
		base.TakeDamage(damage);

		// Runs on every damaging hit taken below half health, each scheduling another event one
		// second later.
		if( healthBar.value < 0.5f)
		{
			Invoke("StartStoreFutue", 1f);
		}
			
	}

	void StartStoreFutue()
	{
		EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_10_ENTER_STORE, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void TryAttack()
	{
		// target is overwritten even with null, which clears any earlier target; ranged attack
		// when armed, melee otherwise.
		target = GetHeroWithinAttackRange();
		if(target != null)
		{
			if(weapon != null)
				cachedFSM.SetState("RangedAttack", true);
			else
				cachedFSM.SetState("MeleeAttack", true);
		}
	}

	CharacterBase GetHeroWithinAttackRange()
	{
		Hero[] snakeHeroes = GameManager.snake.GetHeroes();
		for(int i = 0; i < snakeHeroes.Length; i++)
		{
			// Compares squared distances to avoid a square root; the first hero in array order
			// that is in range and not in Hit wins.
			float sqrDist = (snakeHeroes[i].cachedTransform.position - cachedTransform.position).sqrMagnitude;
			float sqrRange = GetAttackRange() * GetAttackRange();

			if( sqrDist < sqrRange && 
				snakeHeroes[i].cachedFSM.currentState != null &&
				snakeHeroes[i].cachedFSM.currentState.name != "Hit")
			{
				return snakeHeroes[i];
			}
		}
		return null;
	}
public PoolManaged SpawnButterfly()
	{
		Butterfly butterfly = PrefabManager.GetInstance(PrefabManager.butterflyPrefab).GetComponent<Butterfly>();

		butterfly.scoreValue = GetButterflyScore();
		// The butterfly starts at the centre of the enemy's collider and carries the butterfly
		// share of the score.
		butterfly.cachedTransform.position = cachedCollider.bounds.center;
		butterfly.cachedFSM.SetState("Patrol", true);

		EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_13_BUTTERFLY, MessengerMode.DONT_REQUIRE_LISTENER);

		return butterfly.cachedPoolManaged;
	}

	#region STATS RELATED METHODS

	public int GetEnemyScore()
	{
		return enemyScore;
	}

	public int GetButterflyScore()
	{
		return butterflyScore;
	}

	public override float GetAttackRate()
	{
		return stats[level].baseAttackRate;
	}

	#endregion

	#region PUBLIC METHODS

	public void Idle()
	{
		cachedFSM.SetState("Idle", true);
	}

	/// <summary>
	/// Aggressive, unlike Patrol, only sets its flag and changes no state.
	/// </summary>
	public void Patrol()
	{
		isPatroller = true;
		cachedFSM.SetState("Patrol", true);
	}

	public void Aggressive()
	{
		isAggressive = true;
	}

	public void Die()
	{
		cachedFSM.SetState("Die", true);
	}

	public void Destroy()
	{
	}

	#endregion

	public void SetLevel(int level)
	{
		this.level = level;
		health = GetMaxHealth();

		for(int i = 0; i < renderers.Length; i++)
			renderers[i].material.SetFloat("_HueShift", stats[level].hueShift);

		// Example: scoreValue 100 and multiplier 1.5 give 150; with a percentage of 0.3 the
		// butterfly gets 45 and the enemy gets 105. Truncation leaves any remainder with the
		// enemy, so the two parts always add up to challengeScore.
		int challengeScore = (int) (scoreValue * stats[level].scoreMultiplier);
		ghostScorePercentage = Mathf.Clamp(MonoSingleton<ConfigurationManager>.Instance.GetFloat("ghostScorePercentage"), 0f, 1f);
		butterflyScore = (int) (challengeScore * ghostScorePercentage);
		enemyScore = challengeScore - butterflyScore;
	}

	public void SetIdleDurationOverride(float durationOverride)
	{
		statesAnimInfo.idleDurationOverride = durationOverride;
	}


	public void Blink()
	{
		StartCoroutine(BlinkCoroutine());
	}

	IEnumerator BlinkCoroutine()
	{
		// Uses its own list of child renderers, not the field of the same name; the loop never
		// ends on its own and toggles visibility every 0.25 seconds, starting with enabled.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();

		bool enabledState = true;

		while(true)
		{
			yield return new WaitForSeconds(0.25f);

			for(int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = enabledState;
			}

			enabledState = !enabledState;
		}
	}
}
