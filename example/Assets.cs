// Blank prefabs (the game component each loader asks for, colliders, no art) registered under the Resources paths
// the game loads, plus the pals, gear, buffs and the enemies the level files name.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Register must run before any level scene is built, because LevelScene.HUD reads BuffIndicator,
/// which is set only inside Register's build callback. Several builders here also read back,
/// through Resources.Load, assets that earlier steps registered, so the order of calls in Register
/// matters.
/// </summary>
public static class Assets
{
	/// <summary>
	/// These paths are shared with other code: Register builds the bully and the shooter under the
	/// first two, and StoreObjects builds the pal spawner under the third.
	/// </summary>
	public const string EnemyPath = "Prefabs/Enemies/Bully";
	public const string ShooterPath = "Prefabs/Enemies/Shooter";
	public const string PalSpawnerPath = "Prefabs/Spawners/ClassHeroSpawner";

	/// <summary>
	/// Each name becomes a pooled particle prefab under Prefabs/Particle Effects/. Character Spawn
	/// has to stay in this list, because Butterfly and Pal load it back by that path as their spawn
	/// effect.
	/// </summary>
	static readonly string[] effects = { "Hero Grab Effect", "Character Spawn", "Hero Despawn", "Enemy Despawn", "Hazard Spawn", "Hit",
		"Candy Grab Effect", "Candy10 Grab Effect", "Candy25 Grab Effect", "Candy50 Grab Effect", "Energy Grab Effect", "Butterfly Grab Effect",
		"Treasure Grab Effect" };

	static readonly string[] music = { "Main Theme", "Menu Theme", "Skool", "Spooked", "Twisted", "Weirdo Drums", "You Win", "You Died" };
	static readonly string[] sounds = { "Attack-from-the-Back_TTX027901", "Basketball_Bounce2", "CasinoSlotMachine 6045_64_2", "G-11_HazardHitC",
		"G-12_BouncedFromWallB", "G-14_NewWave", "G-1_HeroDamagedAb", "G-2_HeroDie", "G-3_HeroCollectedAb", "G-4_Celebrate", "G-5_MeleeAttack",
		"G-6_RangeAttackB", "G-7_SnakeMovement", "G-8_CandyCollectedB", "G-9_EnemyHitB", "U-2_BuyButtonB", "U-5_StarAchievedC", "U-8_PopupOpenb", "Antique Cash Register" };

	/// <summary>
	/// This is null until Register's build callback runs. Afterwards it holds the plain
	/// BuffIndicator prefab that LevelScene hands to the HUD's buff table.
	/// </summary>
	public static GameObject BuffIndicator;

	public static void Register()
	{
		// Silent one-second clips under the names the game plays.
		foreach (string clip in music)
		{
			EngineHost.RegisterAsset("Audio/Music/" + clip, AudioClip.Create(clip, 44100, 1, 44100, false, false));
		}
		foreach (string clip in sounds)
		{
			EngineHost.RegisterAsset("Audio/SFX/" + clip, AudioClip.Create(clip, 44100, 1, 44100, false, false));
		}
		// All prefab creation runs in this one Make.Build callback. The audio clips are registered
		// before it, outside the callback.
		Make.Build(() =>
		{
			foreach (string effect in effects)
			{
				Effect("Prefabs/Particle Effects/" + effect);
			}
			// The hero trail is pooled and untagged. It carries HeroTrail instead of the particle
			// system and despawner that Effect adds.
			Make.Add<HeroTrail>(Pooled("Prefabs/Particle Effects/Hero Trail", null));

			foreach (int value in new[] { 1, 10, 25, 50 })
			{
				// The path suffix is the value except for 1. Value 1 gives
				// Prefabs/Collectables/Candy and value 25 gives Prefabs/Collectables/Candy25, and
				// the Candy component stores the same number.
				Make.Add<Candy>(Pickup("Prefabs/Collectables/Candy" + (value == 1 ? "" : value.ToString()), "Candy")).value = value;
			}
			// Energy pickups are tagged Zzz and are worth one each. Treasure keeps whatever
			// default value its component has.
			Make.Add<Zzz>(Pickup("Prefabs/Collectables/Energy", "Zzz")).value = 1;
			Make.Add<Treasure>(Pickup("Prefabs/Collectables/Treasure", "Treasure"));
			// This must come after the effects loop above, because Butterfly loads the Character
			// Spawn effect registered there.
			Butterfly();

			GameObject points = Pooled("Prefabs/GUI/Points Label", null);
			Make.Add<UILabel>(points);
			Make.Add<PointsLabel>(points);
			// The health bar's foreground and background sprites are made as children of the bar's
			// object, so the UIProgressBar can hold them as its widgets before HealthBar is added.
			GameObject healthBar = Asset("Prefabs/GUI/HealthBar");
			UIProgressBar bar = Make.Add<UIProgressBar>(healthBar);
			bar.foregroundWidget = Make.New<UISprite>("Foreground", healthBar.transform);
			bar.backgroundWidget = Make.New<UISprite>("Background", healthBar.transform);
			Make.Add<HealthBar>(healthBar);
			Make.Add<DisabledButtonDetector>(Asset("Prefabs/GUI/disabledButtonAnimator"));
			Make.Add<GetCandyToBuyGun>(Asset("Prefabs/FTUE/GetCandyToBuyGun"));
			// Unlike the Asset helper, this prefab is not passed to EngineHost.RegisterAsset.
			// Other code reaches it only through the static field.
			BuffIndicator = Make.Prefab("BuffIndicator");
			Make.Add<BuffIndicator>(BuffIndicator);

			// These are the hero weapons and the generic sword and gun. The bool chooses a melee
			// setup (stick collider and swing) or a ranged setup (weapon plus its own bullet
			// prefab).
			Weapon("Prefabs/Weapons/Hero/Melee/Stick", true);
			Weapon("Prefabs/Weapons/Hero/Ranged/WaterPistol", false);
			Weapon("Prefabs/Weapons/Melee/Sword", true);
			Weapon("Prefabs/Weapons/Ranged/Gun", false);

			// Store objects come after the effects because pals load Character Spawn. The gear
			// built there goes through the same Weapon helper as above.
			StoreObjects();
			Enemy(EnemyPath);
			// The shooter holds the gear's gun, with a reach of its own.
			WeaponBase gun = Resources.Load<GameObject>("Prefabs/Weapons/Ranged/Gun").GetComponent<WeaponBase>();
			// The load relies on Weapon having registered the Gun path a few lines above, so this
			// block must stay after that call. The 5-unit range is then written onto the
			// WeaponBase component that the load returns.
			gun.range = 5f;
			Enemy(ShooterPath).weapon = gun;
		});
	}

	/// <summary>
	/// The objects StoreService loads per product of the inventory (src/Resources/Store/storeInventory.json).
	/// </summary>
	static void StoreObjects()
	{
		// Each product needs an id and a category, and pals also need a defName. Products are read
		// in file order, and that order decides the pals' classes.
		TextAsset inventory = Resources.Load("Store/storeInventory.json") as TextAsset;
		// There are four buckets, one per hero class value. They are filled while pals are read,
		// so that the spawner below can be given one array per class.
		List<PoolManaged>[] palsByClass = Enumerable.Range(0, 4).Select(i => new List<PoolManaged>()).ToArray();
		int palIndex = 0;
		foreach (JToken product in JObject.Parse(inventory.text)["prodList"])
		{
			string id = (string)product["id"];
			// Products whose category is none of the three below create nothing.
			switch ((string)product["category"])
			{
				case "Gear":
					// Gear is melee unless its id starts with Range. Its object sits at
					// Store/Gear/<id>/<id>Object.
					Weapon("Store/Gear/" + id + "/" + id + "Object", !id.StartsWith("Range"));
					break;
				case "Buff":
					Buff(id);
					break;
				case "Pal":
					// Pals take classes round robin in inventory order. The first pal gets class
					// value 0, the fifth wraps back to 0, and the sixth gets 1. The cast and the
					// four buckets assume EHeroClass values 0 to 3.
					Hero.ClassHeroStats.EHeroClass heroClass = (Hero.ClassHeroStats.EHeroClass)(palIndex++ % 4);
					palsByClass[(int)heroClass].Add(Pal(id, (string)product["defName"], heroClass));
					break;
			}
		}

		// Pals of every class for the waves (a class with none borrows the first pal).
		GameObject spawner = Pooled(PalSpawnerPath, null);
		Make.Add<BoxCollider>(spawner);
		ClassHeroSpawner classSpawner = Make.Add<ClassHeroSpawner>(spawner);
		// This is the first pal of the lowest class value that has any. With no pals at all it is
		// null, and every class array below then holds a single null.
		PoolManaged fallback = palsByClass.SelectMany(pals => pals).FirstOrDefault();
		// A class with pals gets all of them in inventory order. An empty class gets a one-element
		// array holding the fallback.
		Func<int, PoolManaged[]> pals = c => palsByClass[c].Count > 0 ? palsByClass[c].ToArray() : new[] { fallback };
		classSpawner.defenders = pals((int)Hero.ClassHeroStats.EHeroClass.Defender);
		classSpawner.attackers = pals((int)Hero.ClassHeroStats.EHeroClass.Attacker);
		classSpawner.collectors = pals((int)Hero.ClassHeroStats.EHeroClass.Collector);
		classSpawner.scorers = pals((int)Hero.ClassHeroStats.EHeroClass.Scorer);
	}

	static GameObject Asset(string path)
	{
		// The prefab is made from the last path segment, so Prefabs/GUI/HealthBar gives HealthBar.
		// A path without a slash uses the whole string, since LastIndexOf returns -1 and the
		// substring then starts at 0.
		GameObject go = Make.Prefab(path.Substring(path.LastIndexOf('/') + 1));
		EngineHost.RegisterAsset(path, go);
		return go;
	}

	/// <summary>
	/// Every pooled prefab gets a PoolManaged with an instance count of five. A null tag leaves the
	/// tag as it is.
	/// </summary>
	static GameObject Pooled(string path, string tag)
	{
		GameObject go = Asset(path);
		if (tag != null)
		{
			go.tag = tag;
		}
		Make.Add<PoolManaged>(go).instanceCount = 5;
		return go;
	}

	static void Effect(string path)
	{
		GameObject go = Pooled(path, null);
		// The particle system is a one-shot burst: it does not loop and its particles live half a
		// second. AutoDespawnShuriken is added after it, on the same object.
		ParticleSystem particles = Make.Add<ParticleSystem>(go);
		particles.loop = false;
		particles.startLifetime = 0.5f;
		Make.Add<AutoDespawnShuriken>(go);
	}

	static GameObject Pickup(string path, string tag)
	{
		GameObject go = Pooled(path, tag);
		// The trigger collider reports touches without blocking movement. Shadow, attraction and
		// bounce go on the root, and the Billboard is a child object.
		Make.Add<BoxCollider>(go).isTrigger = true;
		Make.Add<BlobShadow>(go);
		Make.Add<Attractable>(go);
		Make.Add<Bounce>(go);
		Make.New<Billboard>("Billboard", go.transform);
		return go;
	}

	static void Butterfly()
	{
		GameObject go = Pooled("Prefabs/Collectables/Butterfly", "Butterfly");
		// Unlike the pickups, the butterfly's collider is not a trigger, and it is driven by its
		// own state machine.
		Make.Add<BoxCollider>(go);
		Make.Add<FiniteStateMachine>(go);
		Butterfly butterfly = Make.Add<Butterfly>(go);
		butterfly.scoreValue = 50;
		butterfly.spawnEffect = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Character Spawn");
	}

	static void Weapon(string path, bool melee)
	{
		GameObject go = Asset(path);
		if (melee)
		{
			// A stick (local up): held tilted forward, level during the swing that spins it round once.
			BoxCollider stick = Make.Add<BoxCollider>(go);
			// The collider runs along local y from the pivot up to 2.5 units (center 1.25, half of
			// 2.5) and is 0.4 units thick.
			stick.center = new Vector3(0f, 1.25f, 0f);
			stick.size = new Vector3(0.4f, 2.5f, 0.4f);
			go.tag = "MeleeWeapon";
			Make.Add<Constrain>(go);
			Make.Add<MeleeWeapon>(go);
			return;
		}
		// A ranged weapon gets a separate pooled bullet prefab, made from the weapon object's name
		// plus Bullet. It is not registered under a path and is reached only through bulletPrefab.
		GameObject bullet = Make.Prefab(go.name + "Bullet");
		Make.Add<PoolManaged>(bullet).instanceCount = 5;
		Bullet bulletScript = Make.Add<Bullet>(bullet);
		bulletScript.speed = 10f;
		Make.Add<RangedWeapon>(go).bulletPrefab = bulletScript;
	}

	/// <summary>
	/// A buff object named after its product (BuffBase takes its id from the name) with the buff class of that name (a Call… id:
	/// CallClassBuff calling that class) and the values its class needs, and its drop.
	/// </summary>
	static void Buff(string id)
	{
		// Every id starting with Call uses CallClassBuff. Any other id is looked up as <id>Buff in
		// BuffBase's assembly, so Speed resolves to SpeedBuff.
		Type buffType = id.StartsWith("Call") ? typeof(CallClassBuff) : typeof(BuffBase).Assembly.GetType(id + "Buff");
		GameObject buff = Asset("Store/Buffs/" + id + "/" + id + "Object");
		BuffBase buffBase = (BuffBase)Make.Add(buff, buffType);
		// Every buff lasts 30 seconds. The switch below then sets only the fields of the matched
		// type, and buff types with no case keep their defaults.
		buffBase.duration = 30f;
		switch (buffBase)
		{
			// The class is read from the id after its four-letter Call prefix, with trailing s
			// letters trimmed. CallDefenders gives Defenders and then Defender. Enum.Parse throws
			// if the rest names no class.
			case CallClassBuff call: call.characterClass = Enum.Parse<Hero.ClassHeroStats.EHeroClass>(id.Substring(4).TrimEnd('s')); break;
			case ShieldBuff shield: shield.hitCount = 3; break;
			case CandyDuplicatorBuff candy: candy.candyDuplicationRate = 1; break;
			case SpeedBuff speed: speed.speedMultiplier = 1.5f; break;
			case IncreaseEnergyDropsBuff drops: drops.extraDropPercentage = 0.5f; break;
			case EnemyAttackRangeBuff range: range.attackRangeMultiplier = 2f; break;
			case MagnetBuff magnet: magnet.radius = 5f; magnet.strength = 1f; break;
		}

		// This is the pickup that grants the buff. It is pooled, tagged Buff, has a trigger
		// collider, and points at the buff object's BuffBase.
		GameObject drop = Pooled("Store/Buffs/" + id + "/" + id + "Drop", "Buff");
		Make.Add<BoxCollider>(drop).isTrigger = true;
		Make.Add<BuffDrop>(drop).buff = buff.GetComponent<BuffBase>();
	}

	/// <summary>
	/// A character body: model with animation clips and a renderer, pivots, collider, state machine, shadow.
	/// </summary>
	static T Character<T>(GameObject go, string modelName) where T : CharacterBase
	{
		// The collider's center is raised half a unit, so a box of default unit size spans y 0 to
		// 1 from the character's origin.
		Make.Add<BoxCollider>(go).center = new Vector3(0f, 0.5f, 0f);
		Make.Add<FiniteStateMachine>(go);
		Make.Add<BlobShadow>(go);
		// Animation and mesh live on a model child. The weapon pivot and spine hang under the
		// model, while the health bar pivot hangs under the root.
		GameObject model = Make.New(modelName, go.transform);
		Make.Add<Animation>(model);
		Make.New<MeshRenderer>("Mesh", model.transform);
		T character = Make.Add<T>(go);
		character.modelTransform = model.transform;
		character.weaponPivot = Make.New("WeaponPivot", model.transform).transform;
		character.weaponPivot.localPosition = Vector3.up;
		character.healthBarPivot = Make.New("HealthBarPivot", go.transform).transform;
		character.spineBone = Make.New("Spine", model.transform).transform;
		// Every character built here moves at 3 and turns at 5 in its animation state info. Pals
		// and enemies differ only in their stats.
		character.statesAnimInfo = new CharacterBase.StatesAnimInfo { movementSpeed = 3f, turnSpeed = 5f };
		return character;
	}

	static PoolManaged Pal(string id, string name, Hero.ClassHeroStats.EHeroClass heroClass)
	{
		GameObject go = Pooled("Store/Pal/" + id + "/" + id + "Object", "Hero");
		Hero hero = Character<Hero>(go, "Hero");
		hero.heroID = id;
		hero.heroName = name;
		hero.heroLevel = 1;
		hero.classHeroStats = new Hero.ClassHeroStats { characterClass = heroClass, classLevelValues = new List<float> { 1f, 2f, 3f, 4f } };
		// There are three stat levels. Level 0 has health 10 and attack 2, and level 2 has health
		// 20 and attack 4. Range 3, rate 1 and speed 6 stay the same at every level.
		hero.stats = Enumerable.Range(0, 3).Select(level => new CharacterBase.Stats { baseHealth = 10 + 5 * level, baseAttackPower = 2 + level, baseAttackRange = 3f, baseAttackRate = 1f, baseSpeed = 6f }).ToArray();
		hero.spawnEffect = Resources.Load<PoolManaged>("Prefabs/Particle Effects/Character Spawn");
		EquipmentManager equipment = Make.Add<EquipmentManager>(go);
		equipment.hatPosition = Make.New<EquipmentPosition>("HatPosition", hero.modelTransform).transform;
		// The hat slot is a child of the model and follows the spine bone that Character created.
		equipment.hatPosition.GetComponent<EquipmentPosition>().positoinInModel = hero.spineBone;
		// This returns the PoolManaged that Pooled added, so StoreObjects can put the pal in a
		// class bucket.
		return go.GetComponent<PoolManaged>();
	}

	static Enemy Enemy(string path)
	{
		GameObject go = Pooled(path, "Enemy");
		Enemy enemy = Character<Enemy>(go, "Model");
		// ChildCollider is given the enemy's own root transform.
		Make.Add<ChildCollider>(go).root = go.transform;
		enemy.scoreValue = 100;
		// Enemies scale to 4, 8 and 12 health and 1, 2 and 3 attack. Compared with pals, their
		// range is shorter (1.5), their rate is 2 and their speed is slower (2).
		enemy.stats = Enumerable.Range(0, 3).Select(level => new CharacterBase.Stats { baseHealth = 4 + 4 * level, baseAttackPower = 1 + level, baseAttackRange = 1.5f, baseAttackRate = 2f, baseSpeed = 2f }).ToArray();
		return enemy;
	}
}
