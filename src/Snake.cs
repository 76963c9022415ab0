/*
 * Drives a chain of heroes in which the first list entry is the head and each later one follows
 * the hero before it. Each frame, Update casts a ray ahead of the head and bounces off walls,
 * turns the head toward the steering direction, moves it along its own facing and lets every hero
 * update its transform. GrabHero and BreakupAtIndex grow and cut the chain while keeping per-class
 * running totals for the getters. Listeners registered in OnEnable apply speed buffs, swap the
 * head and restore movement after a continue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Snake : OptimizedGameObject {
	/// <summary>
	/// Speed before speedMultiplier; Start copies it into startSpeed so that a continue can restore
	/// it after a head hit sets it to zero.
	/// </summary>
	public float baseSpeed = 6;
	public float turnSpeed = 15;
	public float heroSpancing = .25f;

	private Vector3 direction;
	private List<Hero> heroes = new List<Hero>();
	
	private float defendersValue = 0;
	private float attackersValue = 0;
	private float collectorsValue = 0;
	private float scorersValue = 0;
	public float speedMultiplier;

	private bool bouncing;
	[NonSerialized]
	public bool isDead;
	
	/// <summary>
	/// Builds the head on first access to an empty chain. Without an initialized store, a pooled
	/// default hero is spawned at the origin, idled, then given SnakeHead with a delay of 4.
	/// Otherwise the current leader is grabbed and moved to the Characters layer. GrabHero runs
	/// first, so heroes[0] exists before use.
	/// </summary>
	public Hero head
	{
		get
		{
			if(heroes.Count==0)
			{
				PoolManaged pm = ((GameObject)Resources.Load("Store/Pal/Pal1/Pal1Object")).GetComponent<PoolManaged>();
				if(!StoreService.Instance.storeInitialized)
				{
					PoolManager.InitializePoolAndIntancesForPrefab(pm);
					PoolManaged spawnedHero = PoolManager.Pools[pm.poolName].SpawnAt(pm.gameObject, Vector3.zero, Quaternion.identity);
					GrabHero(spawnedHero.GetComponent<Hero>());
					heroes[0].cachedTransform.position = Vector3.zero;
					head.cachedFSM.SetState("Idle", true);
					head.cachedFSM.SetStateWithDelay("SnakeHead",4);
				}
				else
				{
					GrabHero(HeroManager.Instance.GetCurrentLeader());
					heroes[0].cachedTransform.position = Vector3.zero;
					DorveroTools.ChangeGameObjectLayer(heroes[0].gameObject, "Characters");
				}
				
			}
			return heroes[0];
			
		}
	}
	
	void Start ()
	{
		SetDirection(Vector3.forward);
		speedMultiplier = 1;
		startSpeed = baseSpeed;
	}
	private float startSpeed;

	void OnEnable()
	{
		EventManager<string>.AddListener("SNAKE.LEADER_CHANGED", OnLeaderChanged);
		EventManager<float>.AddListener("BUFF_PLAYER_SPEED_ACTIVATED", OnPlayerSpeedActivated);
		EventManager<float>.AddListener("BUFF_PLAYER_SPEED_DEACTIVATED", OnPlayerSpeedDeactivated);
		EventManager.AddListener("SNAKE.CONTINUE_SELECTED", OnContinueSelected);
	}

	void OnDisable()
	{
		EventManager<string>.RemoveListener("SNAKE.LEADER_CHANGED", OnLeaderChanged);
		EventManager<float>.RemoveListener("BUFF_PLAYER_SPEED_ACTIVATED", OnPlayerSpeedActivated);
		EventManager<float>.RemoveListener("BUFF_PLAYER_SPEED_DEACTIVATED", OnPlayerSpeedDeactivated);
		EventManager.RemoveListener("SNAKE.CONTINUE_SELECTED", OnContinueSelected);
	}
	
	void Update ()
	{
		if(!bouncing)
		{
			// Looks 1.5 units ahead from one unit above the head; skipped while bouncing, so the
			// turnaround cannot retrigger itself.
			RaycastHit[] hits =  Physics.RaycastAll(head.cachedTransform.position + Vector3.up, direction, 1.5f);
			for(int i=0; i<hits.Length; i++)
			{
				if(hits[i].collider.CompareTag("Wall"))
				{
					// Ends the loop, so several wall hits in one cast cause only one bounce.
					i = hits.Length;
					head.TakeWallDamage();
					Bounce();
					AudioManager.PlaySFXAtPoint("G-12_BouncedFromWallB", cachedTransform.position, 1f, 1f, 0f);
					EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_14_WALL_AND_OBSTACLE_COLLISION, MessengerMode.DONT_REQUIRE_LISTENER);
				}
			}
		}
		if(!bouncing) head.cachedTransform.rotation = Quaternion.Lerp(head.cachedTransform.rotation, Quaternion.LookRotation(direction) , Time.deltaTime * turnSpeed);

		// An Idle or Victory head freezes the snake: translation becomes zero and followers are
		// not updated.
		float velocityMultiplier = (head.cachedFSM.currentState.name == "Idle" || head.cachedFSM.currentState.name == "Victory") ? 0 : 1;
		// Translate uses the head's own forward axis, so the path follows the eased rotation
		// rather than direction itself.
		head.cachedTransform.Translate(Vector3.forward * baseSpeed * speedMultiplier * Time.deltaTime * velocityMultiplier);
		if(velocityMultiplier > 0)
		{
			for(int i=0; i<heroes.Count; i++)
			{
				heroes[i].UpdateTransform();
			}
		}

		// Smoothed copy of the head position, catching up at a rate of 5 per second, published to
		// shaders as a global.
		prevPosition = Vector3.Lerp(prevPosition, head.cachedTransform.position, Time.deltaTime * 5);
		
		Shader.SetGlobalVector("_SnakeHeadPosition", prevPosition);
	}
	private Vector3 prevPosition;
	
	public void Bounce()
	{
		
		// Red lerped a quarter of the way to clear is (0.75, 0, 0, 0.75).
		Tint(Color.Lerp(Color.red, Color.clear, .25f), .5f);
		
		StartCoroutine(BounceCoroutine());
	}
	
	System.Collections.IEnumerator BounceCoroutine()
	{
		bouncing = true;
		UserInput.inputEnabled = false;
		
		Quaternion startRotation = head.cachedTransform.rotation;
		Vector3 endDirection = -direction;
		float t = 0;
		// t grows by deltaTime times turnSpeed, so with turnSpeed 15 the half-turn lasts about a
		// fifteenth of a second; direction flips only after the loop, and steering and input stay
		// off until then.
		while(t <= 1)
		{
			head.cachedTransform.rotation = Quaternion.Lerp(startRotation, Quaternion.LookRotation(endDirection), t);
			yield return null;
			t += Time.deltaTime * turnSpeed;
		}
		direction = endDirection;
		
		UserInput.inputEnabled = true;
		bouncing = false;
	}
	
	private List<Hero> GetTargetHeroes()
	{
		List<Hero> list = new List<Hero>();
		foreach (Hero item in GameManager.waveManager.spawnedHeroes) {
			if(item.cachedFSM.currentState.name == "Idle" || item.cachedFSM.currentState.name == "Patrol")
				list.Add (item);
		}
		return list;
	}
	
		
	private Transform FindHeroTarget(Vector3 forward)
	{
		Transform heroTarget = null;
		List<Hero> targetHeroes = GetTargetHeroes();
		// Starting at 0.95 means that only heroes within roughly 18 degrees of forward qualify,
		// and the highest dot product wins; the result is null if none qualifies.
		float maxAmount = .95f;
		for(int i=0; i<targetHeroes.Count; i++)
		{
			Vector3 d = targetHeroes[i].cachedTransform.position - head.cachedTransform.position;
			float amount  = Vector3.Dot(forward.normalized, d.normalized);
			if(amount > maxAmount)
			{
				maxAmount = amount;
				heroTarget = targetHeroes[i].cachedTransform;
			}
		}
		return heroTarget;
	}
	public void SetDirection(Vector3 newDirection)
	{
		// Rejects an exact reversal: with direction (0,0,1), a request of (0,0,-1) sums to zero
		// and is ignored.
		if(direction + newDirection == Vector3.zero) return;

		direction = newDirection;
	}
	
	public Vector3 GetDirection()
	{
		return direction;
	}

	public int IndexOf(Hero hero)
	{
		return heroes.IndexOf(hero);
	}

	public void GrabHero(Hero hero)
	{
		// The first hero grabbed becomes the head; each later one follows the current tail and is
		// announced through an event.
		hero.cachedTransform.parent = cachedTransform;
		if(heroes.Count == 0)
		{
			hero.cachedFSM.SetState("SnakeHead", true);
		}
		else
		{
			hero.cachedFSM.SetState("ToSnake", true);
			hero.leader = heroes[heroes.Count-1];
			EventManager<Hero>.Broadcast("SNAKE.HERO_COLLECTED", hero);
		}
		
		heroes.Add(hero);
		
		AddClassValue(hero);

		HUDManager.Instance.UpdateSnakeLength(GetCompanionCount());

		if(GetCompanionCount() >= 10) AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.HAVE_10_PALS);
		if(GetCompanionCount() >= 20) AchievementManager.Instance.ReportUnlockedAchievement(EAchivement.HAVE_20_PALS);

		if( heroes.Count == 4 ) EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_15_PALS_CLASS, MessengerMode.DONT_REQUIRE_LISTENER);


	}

	public bool Contains(Hero hero)
	{
		return heroes.Contains(hero);
	}
	
	public Hero[] GetHeroes()
	{
		return heroes.ToArray();
	}
	
	/// <summary>
	/// Detaches every hero from index onward; class values are removed before the list shrinks, save
	/// the head's, which stays in the list.
	/// </summary>
	public void BreakupAtIndex(int index)
	{
		for(int i=index; i<heroes.Count; i++)
		{
			heroes[i].leader = null;
			heroes[i].cachedTransform.parent = null;
			heroes[i].ClearPositionCache();
			if(i > 0) RemoveClassValue(heroes[i]);
			heroes[i].cachedFSM.SetState("Hit", true);
		}
		// A cut at index 0 means the head itself was hit: input is turned off and baseSpeed on
		// GameManager.snake drops to zero until a continue restores startSpeed.
		if(index == 0)
		{
			UserInput.inputEnabled = false;
			GameManager.snake.baseSpeed = 0;
		}
		// Example: with 5 heroes, index 2 removes entries 2 to 4 and leaves 2; index 0 detaches
		// all five but removes only entries 1 to 4.
		index = Mathf.Max(index, 1);
		heroes.RemoveRange(index, heroes.Count - index);

		HUDManager.Instance.UpdateSnakeLength(GetCompanionCount());

		EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_11_SELF_COLLISION, MessengerMode.DONT_REQUIRE_LISTENER);

	}
	
	public float GetScoreMultiplier()
	{
		// Every hero adds 1 and scorers add their class values: 4 heroes with scorersValue 1.5
		// give 5.5.
		return heroes.Count + scorersValue;
	}
	
	public float GetAttackersValue()
	{
		return attackersValue;
	}
	
	public float GetDefendersValue()
	{
		return defendersValue;
	}
	public float GetCollectorsValue()
	{
		return collectorsValue;
	}
	public int GetCompanionCount()
	{
		return heroes.Count;
	}
	
	/// <summary>
	/// A class matching none of the four cases leaves every total unchanged; RemoveClassValue
	/// mirrors this, so grab and removal cancel out as long as heroLevel has not changed.
	/// </summary>
	private void AddClassValue(Hero hero)
	{
		switch(hero.classHeroStats.characterClass)
		{
		case Hero.ClassHeroStats.EHeroClass.Attacker:
			attackersValue += hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		case Hero.ClassHeroStats.EHeroClass.Defender:
			defendersValue += hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		case Hero.ClassHeroStats.EHeroClass.Scorer:
			scorersValue += hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		case Hero.ClassHeroStats.EHeroClass.Collector:
			collectorsValue += hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		}
	}
	private void RemoveClassValue(Hero hero)
	{
		switch(hero.classHeroStats.characterClass)
		{
		case Hero.ClassHeroStats.EHeroClass.Attacker:
			attackersValue -= hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		case Hero.ClassHeroStats.EHeroClass.Defender:
			defendersValue -= hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		case Hero.ClassHeroStats.EHeroClass.Scorer:
			scorersValue -= hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		case Hero.ClassHeroStats.EHeroClass.Collector:
			collectorsValue -= hero.classHeroStats.GetClassLevelValue( hero.heroLevel );
			break;
		}
	}
	public void Tint(Color color, float duration)
	{
		// Fades the tint along the chain: with 3 heroes colorAmount is 0.25, so the head gets the
		// full color, the next is lerped 25% toward clear and the last 50%.
		float colorAmount = 1f / (heroes.Count + 1);
		for(int i=0; i<heroes.Count; i++)
		{
			heroes[i].Tint(Color.Lerp(color, Color.clear, colorAmount*i), duration);
		}
	}

	void OnPlayerSpeedActivated(float newSpeedMultiplier)
	{
		// Buffs stack by multiplication and are undone by division: two 1.5 buffs give 2.25, and
		// ending one returns the multiplier to 1.5.
		speedMultiplier *= newSpeedMultiplier;	
	}

	void OnPlayerSpeedDeactivated(float newSpeedMultiplier)
	{
		speedMultiplier /= newSpeedMultiplier;	
	}

	void OnLeaderChanged(string newLeaderID)
	{
		// At level start (HeroManager.Start) the snake has no head yet: nothing to swap.
		if(StoreService.Instance.storeInitialized && heroes.Count > 0)
			{
			Hero oldLeader = heroes[0];

			Hero newLeader = HeroManager.Instance.GetNewLeader(newLeaderID);

			// The new leader takes the old head's position, rotation and scale, the second hero is
			// repointed to follow it, and the old head goes back to its pool.
			newLeader.transform.position = heroes[0].transform.position;
			newLeader.transform.rotation = heroes[0].transform.rotation;
			
			newLeader.transform.localScale = heroes[0].transform.localScale;

			if(heroes.Count > 1)
				heroes[1].leader = newLeader.GetComponent<Hero>();

			heroes[0] = newLeader;
			
			oldLeader.cachedPoolManaged.Despawn();
		}
	}

	void OnContinueSelected()
	{
		// Undoes the head's death (BreakupAtIndex(0), HeroStateDie): the snake moves and steers again.
		isDead = false;
		UserInput.inputEnabled = true;
		baseSpeed = startSpeed;
		heroes[0].cachedFSM.SetState("SnakeHead", true);
	}
}
