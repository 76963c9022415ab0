// The three small levels the host ships (the third costs energy and skips betting), made with the game's own
// GameplayData classes and saved with GameplayData.Save, as the level editor would write them. The two betting levels
// hold twelve pals: a snake that collects them (13 with its head) meets the lowest bet's ten companions with three over.
using UnityEngine;

public static class Levels
{
	public const int Count = 3;

	public static string SceneName(int level)
	{
		return string.Format("Game{0:00}", level);
	}

	/// <summary>
	/// The key a level button registers its data under (its gameplayDataFileName).
	/// </summary>
	public static string FileName(int level)
	{
		return string.Format("Level{0:00}", level);
	}

	/// <summary>
	/// The level file, as a TextAsset a level button holds.
	/// </summary>
	public static TextAsset File(int level)
	{
		return EngineHost.CreateTextAsset(FileName(level), Data(level).Save());
	}

	/// <summary>
	/// The level as the game reads it from its file (prefabs resolved from Resources).
	/// </summary>
	public static GameplayData Load(int level)
	{
		return GameplayData.Load(Data(level).Save());
	}

	static GameplayData Data(int level)
	{
		bool betting = level < 3;
		GameplayData data = new GameplayData();
		data.levelData = new GameplayData.LevelData
		{
			levelNameKey = "LEVEL_" + level + "_NAME",
			levelSceneName = SceneName(level),
			nextLevelSceneName = level < Count ? SceneName(level + 1) : string.Empty,
			levelNumber = level,
			levelArea = "School",
			scoreMultiplier = level,
			totalDroppedCandy = 20 * level,
			totalDroppedZzz = 2,
			maxTreasureCandy = 100,
			maxTreasureZzz = 5,
			oneStarScore = 200 * level,
			twoStarScore = 400 * level,
			threeStarScore = 600 * level,
			autoFillScores = false,
			maxBetPalCount = betting ? 13 : 20,
			skipBetting = !betting
		};

		// Wave 1: a row of pals to collect (eight on a betting level, else two), candy, one enemy standing guard.
		GameplayData.Wave first = Wave("Wave 1");
		Spawner(first, "Pals", new Vector3(-7f, 0f, 5f), 1.5f, new Vector3(5f, 0f, 5f));
		Spawner(first, "Candy", new Vector3(-5f, 0f, 0f), 2f);
		Spawner(first, "Enemies", new Vector3(6f, 0f, 6f), 1f, new Vector3(6f, 0f, -6f), new Vector3(-6f, 0f, -6f));
		Element(first, Assets.PalSpawnerPath, 0, betting ? 8 : 2, 0, ESpawnMessage.Idle).spawnDistribution = ESpawnDistribution.Path;
		Element(first, "Prefabs/Collectables/Candy", 1, 3, 0);
		Element(first, "Prefabs/Collectables/Candy10", 1, 1, 0);
		Element(first, Assets.EnemyPath, 2, 1, 0, ESpawnMessage.Idle, ESpawnMessage.Aggressive);
		data.waves.Add(first);

		// Wave 2: a row of four more pals (one on level 3) and enemies (more on level 2, one of them shooting), energy, a treasure and a magnet.
		GameplayData.Wave second = Wave("Wave 2");
		Spawner(second, "Pals", new Vector3(-7f, 0f, -1f), 1.5f, new Vector3(5f, 0f, -1f));
		Spawner(second, "Enemies", new Vector3(5f, 0f, -5f), 2f);
		Element(second, Assets.PalSpawnerPath, 0, betting ? 4 : 1, 0, ESpawnMessage.Idle).spawnDistribution = ESpawnDistribution.Path;
		Element(second, "Prefabs/Collectables/Energy", 0, 1, 0);
		Element(second, "Prefabs/Collectables/Treasure", 0, 1, 0);
		Element(second, "Store/Buffs/Magnet/MagnetDrop", 0, 1, 0);
		Element(second, Assets.EnemyPath, 1, level, level - 1, ESpawnMessage.Idle, ESpawnMessage.Aggressive);
		if (level == 2)
		{
			// On its own spot, below the row of pals: its shots would hit a Bully standing next to it.
			Spawner(second, "Shooter", new Vector3(-3f, 0f, -5f), 0.5f);
			Element(second, Assets.ShooterPath, 2, 1, 1, ESpawnMessage.Idle, ESpawnMessage.Aggressive);
		}
		data.waves.Add(second);
		return data;
	}

	static GameplayData.Wave Wave(string name)
	{
		return new GameplayData.Wave { name = name };
	}

	static void Spawner(GameplayData.Wave wave, string name, Vector3 position, float radius, params Vector3[] waypoints)
	{
		GameplayData.Spawner spawner = new GameplayData.Spawner { name = name, position = position, radius = radius };
		foreach (Vector3 waypoint in waypoints)
		{
			spawner.waypoints.Add(new GameplayData.Waypoint { position = waypoint, radius = 0.5f });
		}
		wave.spawners.Add(spawner);
	}

	static GameplayData.WaveElement Element(GameplayData.Wave wave, string prefabPath, int spawnerIndex, int count, int level, params ESpawnMessage[] messages)
	{
		GameplayData.WaveElement element = new GameplayData.WaveElement
		{
			prefabPath = prefabPath,
			spawnerIndex = spawnerIndex,
			spawner = wave.spawners[spawnerIndex],
			count = count,
			level = level,
			spawnOrientation = ESpawnOrientation.Random
		};
		foreach (ESpawnMessage message in messages)
		{
			element.spawnMessages.Add(new GameplayData.SpawnMessage { message = message, delay = 0.5f });
		}
		wave.waveElements.Add(element);
		return element;
	}
}
