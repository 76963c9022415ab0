/*
 * Holds one level's authored data: its settings plus a list of waves, each with spawners and the
 * elements they spawn. It round-trips that data through BinaryFormatter as a byte array or a file.
 * LevelData and WaveElement write named values themselves and read them back through GetValue,
 * which returns a default for any key absent from older data. Spawner references inside wave
 * elements are saved as indexes and reconnected by Wave once the whole graph is read, and
 * Wave.Clone repeats that repair. The totals methods walk every wave element and inspect the
 * components on its loaded prefab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class GameplayData
{
	/// <summary>
	/// Uses a custom ISerializable form, so each field is stored under its own name and may be
	/// missing when loading.
	/// </summary>
	[Serializable]
	public class LevelData: ISerializable
	{
		public string	levelNameKey = "LEVEL_DEFAULT_NAME";
		public string	levelSceneName = "Game01";
		public string	nextLevelSceneName = string.Empty;
		public int		levelNumber;
		public string	levelArea = string.Empty;
		public bool		skipBetting;
		public float	scoreMultiplier = 1.0f;

		public int		totalDroppedCandy = 500;
		public int		totalDroppedZzz = 10;

		public int		maxTreasureCandy = 1000;
		public int		maxTreasureZzz = 20;

		public int		threeStarScore = 10000;
		public int		twoStarScore = 7500;
		public int		oneStarScore = 5000;

		public string	androidLeaderboardId = string.Empty;
		public string	iosLeaderboardId = string.Empty;

		public bool		autoFillScores = true;

		public int		maxBetPalCount = 20;

		// Needed for serialization, but I don't do anything special with it.
		public LevelData()
		{
		}

		/// <summary>
		/// Deserialization constructor. Every read falls back to the same default as the field
		/// initializer when the key is absent, so data saved before a field existed still loads.
		/// </summary>
		public LevelData(SerializationInfo info, StreamingContext context)
		{
			levelNameKey = (string) GetValue(info, "levelNameKey", typeof(string), "LEVEL_DEFAULT_NAME");
			levelSceneName = (string) GetValue(info, "levelSceneName", typeof(string), "Game01");
			nextLevelSceneName = (string) GetValue(info, "nextLevelSceneName", typeof(string), string.Empty);
			levelNumber = (int) GetValue(info, "levelNumber", typeof(int), 0);
			levelArea = (string) GetValue(info, "levelArea", typeof(string), string.Empty);
			skipBetting = (bool) GetValue(info, "skipBetting", typeof(bool), false);
			scoreMultiplier = (float) GetValue(info, "scoreMultiplier", typeof(float), 1.0f);

			totalDroppedCandy = (int) GetValue(info, "totalDroppedCandy", typeof(int), 500);
			totalDroppedZzz = (int) GetValue(info, "totalDroppedZzz", typeof(int), 10);

			maxTreasureCandy = (int) GetValue(info, "maxTreasureCandy", typeof(int), 1000);
			maxTreasureZzz = (int) GetValue(info, "maxTreasureZzz", typeof(int), 20);

			threeStarScore = (int) GetValue(info, "threeStarScore", typeof(int), 10000);
			twoStarScore = (int) GetValue(info, "twoStarScore", typeof(int), 7500);
			oneStarScore = (int) GetValue(info, "oneStarScore", typeof(int), 5000);

			androidLeaderboardId = (string) GetValue(info, "androidLeaderboardId", typeof(string), string.Empty);
			iosLeaderboardId = (string) GetValue(info, "iosLeaderboardId", typeof(string), string.Empty);

			autoFillScores = (bool) GetValue(info, "autoFillScores", typeof(bool), true);

			maxBetPalCount = (int) GetValue(info, "maxBetPalCount", typeof(int), 20);
		}

		/// <summary>
		/// Writes every field under the name the deserialization constructor reads. A field added
		/// on one side needs the matching key and default on the other.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("levelNameKey", levelNameKey, typeof(string));
			info.AddValue("levelSceneName", levelSceneName, typeof(string));
			info.AddValue("nextLevelSceneName", nextLevelSceneName, typeof(string));
			info.AddValue("levelNumber", levelNumber, typeof(int));
			info.AddValue("levelArea", levelArea, typeof(string));
			info.AddValue("skipBetting", skipBetting, typeof(bool));
			info.AddValue("scoreMultiplier", scoreMultiplier, typeof(float));

			info.AddValue("totalDroppedCandy", totalDroppedCandy, typeof(int));
			info.AddValue("totalDroppedZzz", totalDroppedZzz, typeof(int));

			info.AddValue("maxTreasureCandy", maxTreasureCandy, typeof(int));
			info.AddValue("maxTreasureZzz", maxTreasureZzz, typeof(int));

			info.AddValue("threeStarScore", threeStarScore, typeof(int));
			info.AddValue("twoStarScore", twoStarScore, typeof(int));
			info.AddValue("oneStarScore", oneStarScore, typeof(int));

			info.AddValue("androidLeaderboardId", androidLeaderboardId, typeof(string));
			info.AddValue("iosLeaderboardId", iosLeaderboardId, typeof(string));

			info.AddValue("autoFillScores", autoFillScores, typeof(bool));

			info.AddValue("maxBetPalCount", maxBetPalCount, typeof(int));
		}
	}

	[Serializable]
	public class Waypoint: ICloneable
	{
		/// <summary>
		/// Position is kept as a float array and rebuilt into a new Vector3 on each get. The setter
		/// replaces the array rather than writing into it.
		/// </summary>
		public float[] pos = new float[3];
		public Vector3 position
		{
			get
			{
				return new Vector3(pos[0], pos[1], pos[2]);
			}
			set
			{
				pos = new[] { value.x, value.y, value.z };
			}
		}

		public float radius = 1.0f;

		public object Clone()
		{
			return new Waypoint() { position = position,
									radius = radius };
		}

		public override string ToString()
		{
			return "Waypoint";
		}
	}

	[Serializable]
	public class SpawnMessage: ICloneable
	{
		public ESpawnMessage message;
		public float delay;

		public object Clone()
		{
			return new SpawnMessage() { message = message,
										delay = delay };
		}

		public override string ToString()
		{
			return "Spawn Message (" + message + ")";
		}
	}

	[Serializable]
	public class Spawner: ICloneable
	{
		public string name = "New Spawner";
		public float[] pos = new float[3];
		public float radius = 1.0f;
		public float[] col = new float[] { 1, 1, 1, 1 };

		public List<Waypoint> waypoints = new List<Waypoint>();
		public EWaypointCycling waypointCycling;
		/// <summary>
		/// When this is set, Wave.OnDeserialization overwrites spawnDistribution with Waypoints
		/// after loading.
		/// </summary>
		public bool useWaypoinstForSpawning;
		public ESpawnDistribution spawnDistribution;

		/// <summary>
		/// Not saved. It is built on first read with waypoints.Count + 1 values, one for the
		/// spawner itself (index 0) and one per waypoint, and is then reused as is.
		/// </summary>
		[NonSerialized]
		UniqueRandomSequence waypointIndexRandomSequence;
		public int randomWaypointIndex
		{
			get
			{
				if (waypointIndexRandomSequence == null)
					waypointIndexRandomSequence = new UniqueRandomSequence(waypoints.Count + 1, false);

				return waypointIndexRandomSequence.nextValue;
			}
		}

		public Vector3 position
		{
			get
			{
				return new Vector3(pos[0], pos[1], pos[2]);
			}
			set
			{
				pos = new[] { value.x, value.y, value.z };
			}
		}

		public Color color
		{
			get
			{
				return new Color(col[0], col[1], col[2], col[3]);
			}
			set
			{
				col = new[] {value.r, value.g, value.b, value.a};
			}
		}

		/// <summary>
		/// Deep copy in which each waypoint is cloned. The random-index sequence is not copied, so
		/// the clone builds its own on first use.
		/// </summary>
		public object Clone()
		{
			Spawner theClone = new Spawner();
			theClone.name = name;
			theClone.position = position;
			theClone.radius = radius;
			theClone.color = color;
			theClone.waypointCycling = waypointCycling;
			theClone.useWaypoinstForSpawning = useWaypoinstForSpawning;
			theClone.spawnDistribution = spawnDistribution;

			for (int i = 0; i < waypoints.Count; i++)
				theClone.waypoints.Add(waypoints[i].Clone() as Waypoint);

			return theClone;
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Picks a target for the given step around the spawner or one of its waypoints. Index 0 is
		/// the spawner and index k is waypoints[k - 1], and the result is offset by
		/// DorveroTools.RandomXZPointInsideCircle with that point's radius.
		/// </summary>
		public Vector3 GetWaypointPosition(int cyclingIndex)
		{
			// With no waypoints, every step targets the spawner's circle whatever the cycling
			// mode.
			if (waypoints.Count == 0)
				// Just move in a random direction around the circle
				return position + DorveroTools.RandomXZPointInsideCircle(radius);

			int waypointIndex = 0;
			switch (waypointCycling)
			{
				case EWaypointCycling.Repeat:
					// Repeat wraps over Count + 1 slots, so with 2 waypoints, steps 0 to 5 give 0,
					// 1, 2, 0, 1, 2.
					waypointIndex = (int) Mathf.Repeat(cyclingIndex, waypoints.Count + 1);
					break;
				case EWaypointCycling.PingPong:
					// PingPong bounces between 0 and Count, so with 2 waypoints, steps 0 to 5 give
					// 0, 1, 2, 1, 0, 1.
					waypointIndex = (int) Mathf.PingPong(cyclingIndex, waypoints.Count);
					break;
				case EWaypointCycling.RandomIndex:
					waypointIndex = randomWaypointIndex;
					break;
				// Any other mode keeps index 0 and targets the spawner.
				default:
					break;
			}

			if (waypointIndex == 0)
			{
				// The spawner position
				return position + DorveroTools.RandomXZPointInsideCircle(radius);
			}
			else
			{
				return waypoints[waypointIndex - 1].position +
					   DorveroTools.RandomXZPointInsideCircle(waypoints[waypointIndex - 1].radius);
			}
		}

		/// <summary>
		/// Maps alpha, expected from 0 to 1, to the point at that fraction of the path length. The
		/// path runs from the spawner through every waypoint, and back to the spawner when closed.
		/// outWaypointIndex reports the 1-based waypoint that starts the chosen segment, or 0 for
		/// the first segment from the spawner.
		/// </summary>
		public Vector3 GetPositionAlongWaypoints(float alpha, bool closed, out int outWaypointIndex)
		{
			outWaypointIndex = 0;

			if (waypoints.Count > 0)
			{
				List<Vector3> allPoints = new List<Vector3>();

				// Add the spawner location as first vector
				allPoints.Add(position);

				// Add all the waypoints
				for (int i = 0; i < waypoints.Count; i++)
					allPoints.Add(waypoints[i].position);

				// Add the last waypoint
				allPoints.Add(waypoints[waypoints.Count - 1].position);

				// Add the spawner location as last vector if the behaviour is set to closed.
				if (closed)
					allPoints.Add(position);

				// Add up all the distances up to each segment
				float[] distances = new float[allPoints.Count - 1];
				float totalDistance = 0.0f;
				// distances[i] holds the cumulative length up to the end of segment i.
				for (int i = 0; i < allPoints.Count - 1; i++)
				{
					totalDistance += Vector3.Distance(allPoints[i], allPoints[i + 1]);
					distances[i] = totalDistance;
				}

				float targetDistance = alpha * totalDistance;

				// Search for the segment were the distance of the target point is contained within
				int segmentStart = 0;
				// Stops at the first segment whose cumulative end reaches the target. A
				// zero-length segment, such as the one after the duplicated last waypoint, is
				// therefore never chosen over the segment before it.
				while (distances[segmentStart] < targetDistance)
					segmentStart++;

				// Is this segment not the first one?
				if (segmentStart > 0)
				{
					// Subtract the accumulated total distance from the target distance
					float distanceAlongSpecificSegment = targetDistance;
					float segmentLength = 0.0f;

					distanceAlongSpecificSegment -= distances[segmentStart - 1];
					segmentLength = distances[segmentStart] - distances[segmentStart - 1];

					// Calculate the percentage along the segment
					float sectionAlpha = distanceAlongSpecificSegment / segmentLength;

					// Example: closed path, spawner at the origin, one waypoint at (10,0,0).
					// Distances are 10, 10, 20, and alpha 0.75 gives target 15 and segment 2. That
					// yields sectionAlpha 0.5, the point (5,0,0) on the way back, and an index
					// clamped to 1, the last waypoint.
					outWaypointIndex = Mathf.Min(segmentStart, waypoints.Count);
					return Vector3.Lerp(allPoints[segmentStart],
										allPoints[segmentStart + 1],
										sectionAlpha);
				}
				else
				{
					// Example: open path from the origin to one waypoint at (10,0,0). Alpha 0.5
					// gives target 5 over distances[0] = 10, so the result is (5,0,0) with index
					// 0.
					float sectionAlpha = targetDistance / distances[0];
					outWaypointIndex = 0;
					return Vector3.Lerp(allPoints[0],
										allPoints[1],
										sectionAlpha);
				}
			}

			// With no waypoints, the result is always the spawner position with index 0.
			return position;
		}
	}

	/// <summary>
	/// One entry of a wave: a prefab spawned count times with its level, delay, messages and
	/// placement settings. Saving writes the prefab's resource path instead of the prefab, and
	/// spawnerIndex instead of the spawner reference.
	/// </summary>
	[Serializable]
	public class WaveElement: IComparable, ISerializable, ICloneable
	{
		/// <summary>
		/// Not saved; it is reloaded from prefabPath through Resources.Load during deserialization.
		/// </summary>
		[NonSerialized]
		public PoolManaged prefab;
		public string prefabPath;

		public int level;
		public int count;
		public float spawnDelay;

		public List<SpawnMessage> spawnMessages = new List<SpawnMessage>();

		public ESpawnOrientation spawnOrientation;
		public float spawnOrientationValue;

		public Spawner spawner;
		public ESpawnDistribution spawnDistribution;

		public float scatter;

		public float waypointRestOverride = -1;

		// SerializationHacks
		[NonSerialized]
		public int spawnerIndex = -1;

		/// <summary>
		/// count starts at 1, so a new element spawns one object, and no spawner is set.
		/// </summary>
		public WaveElement()
		{
			count = 1;
			spawnMessages = new List<SpawnMessage>();
			spawner = null;
		}

		/// <summary>
		/// The spawnMessages list already exists here because field initializers run before any
		/// constructor body.
		/// </summary>
		public WaveElement(SerializationInfo info, StreamingContext context)
		{
			prefabPath = (string) GetValue(info, "prefabPath", typeof(string), string.Empty);

			// The prefab is looked up by path straight away. A path that doesn't load is retried
			// once after the known older paths below are renamed.
			prefab = Resources.Load<PoolManaged>(prefabPath);

			// Let's just try and turn the old data into the new
			if (prefab == null)
			{
				Debug.Log (prefabPath + " was not found!");

				if (prefabPath == "Prefabs/Zzz/ZzzObject")
					prefabPath = "Prefabs/Collectables/Energy";

				if (prefabPath == "Prefabs/Collectables/Candy/Candy")
					prefabPath = "Prefabs/Collectables/Candy";

				if (prefabPath == "Prefabs/Candy/Candy")
					prefabPath = "Prefabs/Collectables/Candy";

				if (prefabPath == "Prefabs/Collectables/Candy/Candy10")
					prefabPath = "Prefabs/Collectables/Candy10";

				if (prefabPath == "Prefabs/Collectables/Candy/Candy25")
					prefabPath = "Prefabs/Collectables/Candy25";

				if (prefabPath == "Prefabs/Collectables/Candy/Candy25")
					prefabPath = "Prefabs/Collectables/Candy25";

				if (prefabPath == "Prefabs/Collectables/Candy/Candy50")
					prefabPath = "Prefabs/Collectables/Candy50";

				prefab = Resources.Load<PoolManaged>(prefabPath);

				// If the retry also fails, prefab stays null; ToString, CompareTo and the totals
				// methods all tolerate a null prefab.
				if (prefab == null)
					Debug.LogError("Replacement not found! " + prefabPath);
			}

			level = (int) GetValue(info, "level", typeof(int), 0);
			count = (int) GetValue(info, "count", typeof(int), 1);
			spawnDelay = (float) GetValue(info, "spawnDelay", typeof(float), 0.0f);
			spawnOrientation = (ESpawnOrientation) GetValue(info, "spawnOrientation", typeof(ESpawnOrientation), ESpawnOrientation.Random);
			spawnOrientationValue = (float) GetValue(info, "spawnOrientationValue", typeof(float), 0.0f);
			spawnDistribution = (ESpawnDistribution) GetValue(info, "spawnDistribution", typeof(ESpawnDistribution), ESpawnDistribution.Spawner);
			scatter = (float) GetValue(info, "scatter", typeof(float), 0.0f);
			waypointRestOverride = (float) GetValue(info, "waypointRestOverride", typeof(float), -1.0f);

			// Messages are read as spawnMessage0 onward straight from info with no default, so
			// each key must exist once the count says it does.
			int messageCount = (int) GetValue(info, "spawnMessageCount", typeof(int), 0);
			for (int i = 0; i < messageCount; i++)
				spawnMessages.Add(info.GetValue("spawnMessage" + i, typeof(SpawnMessage)) as SpawnMessage);

			// -1 means no spawner. Wave.OnDeserialization turns any other index back into a
			// reference to that wave's spawner.
			spawnerIndex = (int) GetValue(info, "spawnerIndex", typeof(int), -1);
		}

		public override string ToString()
		{
			if (prefab != null)
				return prefab.name;
			else
				return "WaveElement";
		}

		/// <summary>
		/// Orders hazard prefabs before everything else. Two hazards or two non-hazards compare
		/// equal, and a null prefab counts as a non-hazard.
		/// </summary>
		public int CompareTo(object obj)
		{
			bool thisHazard = prefab != null && prefab.GetComponent<Hazard>() != null;
			bool otherHazard = (obj as WaveElement).prefab != null && (obj as WaveElement).prefab.GetComponent<Hazard>() != null;

			if (thisHazard && otherHazard)
				return 0;
			else if (thisHazard && otherHazard == false)
				return -1;
			else if (thisHazard == false && otherHazard)
				return 1;
			else
				return 0;
		}

		/// <summary>
		/// The prefab and spawner references are shared with the original, not copied. Wave.Clone
		/// repoints spawner at its own cloned spawner when spawnerIndex is set.
		/// </summary>
		public object Clone()
		{
			WaveElement theCopy = new WaveElement();
			theCopy.prefab = prefab;
			theCopy.prefabPath = prefabPath;
			theCopy.level = level;
			theCopy.count = count;
			theCopy.spawnDelay = spawnDelay;

			for (int i = 0; i < spawnMessages.Count; i++)
				theCopy.spawnMessages.Add(spawnMessages[i].Clone() as SpawnMessage);

			theCopy.spawnOrientation = spawnOrientation;
			theCopy.spawnOrientationValue = spawnOrientationValue;
			theCopy.spawner = spawner;
			theCopy.spawnDistribution = spawnDistribution;
			theCopy.scatter = scatter;
			theCopy.waypointRestOverride = waypointRestOverride;
			theCopy.spawnerIndex = spawnerIndex;

			return theCopy;
		}

		/// <summary>
		/// Writes the keys the deserialization constructor reads. The spawner reference itself is
		/// never written, only spawnerIndex.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("prefabPath", prefabPath, typeof(string));
			info.AddValue("level", level, typeof(int));
			info.AddValue("count", count, typeof(int));
			info.AddValue("spawnDelay", spawnDelay, typeof(float));
			info.AddValue("spawnMessageCount", spawnMessages.Count, typeof(int));

			info.AddValue("spawnOrientation", spawnOrientation, typeof(ESpawnOrientation));
			info.AddValue("spawnOrientationValue", spawnOrientationValue, typeof(float));
			info.AddValue("spawnDistribution", spawnDistribution, typeof(ESpawnDistribution));
			info.AddValue("scatter", scatter, typeof(float));
			info.AddValue("waypointRestOverride", waypointRestOverride, typeof(float));

			for (int i = 0; i < spawnMessages.Count; i++)
				info.AddValue("spawnMessage" + i, spawnMessages[i], typeof(SpawnMessage));

			info.AddValue("spawnerIndex", spawnerIndex, typeof(int));
		}

	}

	/// <summary>
	/// Saved with default field serialization. Its OnDeserialization runs only after the whole
	/// object graph is read, so spawners is complete by the time element indexes are resolved into
	/// references.
	/// </summary>
	[Serializable]
	public class Wave: ICloneable, IDeserializationCallback
	{
		public string name = "New Wave";

		public bool timedDestroy;
		public float delay;

		public List<Spawner> spawners = new List<Spawner>();

		public List<WaveElement> waveElements = new List<WaveElement>();

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Deep-copies spawners and elements, then redoes the index-based spawner repair used after
		/// loading. Elements with spawnerIndex -1 keep the reference WaveElement.Clone copied.
		/// </summary>
		public object Clone()
		{
			Wave theClone = new Wave();
			theClone.name = name;

			theClone.timedDestroy = timedDestroy;
			theClone.delay = delay;

			for (int i = 0; i < spawners.Count; i++)
				theClone.spawners.Add(spawners[i].Clone() as Spawner);

			for (int i = 0; i < waveElements.Count; i++)
				theClone.waveElements.Add(waveElements[i].Clone() as WaveElement);

			// Repair cross-references
			for (int i = 0; i < waveElements.Count; i++)
				if (waveElements[i].spawnerIndex > -1)
					theClone.waveElements[i].spawner = theClone.spawners[waveElements[i].spawnerIndex];

			return theClone;
		}

		// SERIALIZATION HACKS
		public void OnDeserialization(object sender)
		{
			// Fix XRefs to Spawners
			for (int i = 0; i < waveElements.Count; i++)
				if (waveElements[i].spawnerIndex > -1)
					waveElements[i].spawner = spawners[waveElements[i].spawnerIndex];

			// Setup proper spawn distribution for waypoint spawners - filthy filthy hack.
			for (int i = 0; i < spawners.Count; i++)
				if (spawners[i].useWaypoinstForSpawning)
					spawners[i].spawnDistribution = ESpawnDistribution.Waypoints;
		}
	}


	public LevelData levelData = new LevelData();

	public List<Wave> waves = new List<Wave>();

	public GameplayData()
	{
	}

	/// <summary>
	/// Logs a warning and returns null when the bytes can't be deserialized. Other exceptions, such
	/// as a failed cast to GameplayData, propagate after the stream is closed.
	/// </summary>
	public static GameplayData Load(byte[] bytes)
	{
		MemoryStream stream = new MemoryStream(bytes);

		try
		{
			BinaryFormatter bf = new BinaryFormatter();
			GameplayData gameplayData = (GameplayData) bf.Deserialize(stream);

			return gameplayData;
		}
		catch (SerializationException e)
		{
			Debug.LogWarning("Failed to load GameplayData: " + e.Message);
		}
		finally
		{
			stream.Close();
		}

		return null;
	}

	/// <summary>
	/// The file is opened before the try, so a missing or unreadable file throws instead of
	/// returning null.
	/// </summary>
	public static GameplayData Load(string path)
	{
		FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);

		try
		{
			BinaryFormatter bf = new BinaryFormatter();
			GameplayData gameplayData = (GameplayData) bf.Deserialize(fileStream);

			return gameplayData;
		}
		catch (SerializationException e)
		{
			Debug.LogWarning("Failed to load GameplayData: " + e.Message);
		}
		finally
		{
			fileStream.Close();
		}

		return null;
	}

	/// <summary>
	/// Serializes into memory first and writes the file in one call, so a serialization failure
	/// leaves any existing file untouched. The failure is logged and rethrown.
	/// </summary>
	public void Save(string path)
	{
		MemoryStream mem = new MemoryStream();

		try
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(mem, this);
			File.WriteAllBytes(path, mem.ToArray());
		}
		catch (SerializationException e)
		{
			Debug.LogWarning("Failed to save GameplayData: " + e.Message);
			throw;
		}
		finally
		{
			mem.Close();
		}
	}

	/// <summary>
	/// ToArray is called after the finally closes the stream, which MemoryStream allows.
	/// </summary>
	public byte[] Save()
	{
		MemoryStream mem = new MemoryStream();
		try
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(mem, this);
		}
		catch (SerializationException e)
		{
			Debug.LogWarning("Failed to save GameplayData: " + e.Message);
			throw;
		}
		finally
		{
			mem.Close();
		}
		return mem.ToArray();
	}

	public int GetTotalCandyCount()
	{
		return GetTotalClassCount<Candy>();
	}

	public int GetTotalEnergyCount()
	{
		return GetTotalClassCount<Zzz>();
	}

	public int GetTotalPalCount()
	{
		return GetTotalClassCount<ClassHeroSpawner>();
	}

	public int GetTotalButterflyCount()
	{
		return GetTotalEnemyCount();
	}

	public int GetTotalTreasureCount()
	{
		return GetTotalClassCount<Treasure>();
	}

	public int GetTotalEnemyCount()
	{
		return GetTotalClassCount<Enemy>();
	}

	/// <summary>
	/// Sums scoreValue times the level's scoreMultiplier times count over every element with an
	/// Enemy, with the level clamped into the stats array. For example, scoreValue 100, multiplier
	/// 1.5 and count 3 add 450; the float sum is rounded once at the end.
	/// </summary>
	public int GetTotalEnemyScore()
	{
		float score = 0.0f;
		int level = 0;

		foreach (Wave wave in waves)
		{
			foreach (WaveElement waveElement in wave.waveElements)
			{
				if (waveElement != null && waveElement.prefab != null)
				{
					Enemy enemy = waveElement.prefab.GetComponent<Enemy>();

					if (enemy != null)
					{
						level = waveElement.level;
						level = Mathf.Clamp(level, 0, enemy.stats.Length - 1);

						float multiplier = enemy.stats[level].scoreMultiplier;

						score += (enemy.scoreValue * multiplier) * waveElement.count;
					}
				}
			}
		}

		return Mathf.RoundToInt(score);
	}

	/// <summary>
	/// Sums count over elements whose prefab has a T component, across all waves, skipping null
	/// elements and null prefabs. A Candy component is weighted by its value, so 4 candies of value
	/// 10 count as 40.
	/// </summary>
	int GetTotalClassCount<T>() where T : Component
	{
		int count = 0;

		foreach (Wave wave in waves)
		{
			foreach (WaveElement waveElement in wave.waveElements)
			{
				if (waveElement != null && waveElement.prefab != null)
				{
					T component = waveElement.prefab.GetComponent<T>();

					if (component != null)
					{
						if (component is Candy)
							count += waveElement.count * component.GetComponent<Candy>().value;
						else
							count += waveElement.count;
					}
				}
			}
		}

		return count;
	}

	/// <summary>
	/// Scans onward from the enumerator's current position. GetValue passes a fresh enumerator each
	/// time, so each lookup walks the entries from the start until the key is found.
	/// </summary>
	static bool SIEHasKey(SerializationInfoEnumerator sie, string key)
	{
		while (sie.MoveNext())
			if (sie.Name == key)
				return true;

		return false;
	}

	/// <summary>
	/// Returns the stored value when the key exists, otherwise defaultValue, so older data missing
	/// newer fields still loads.
	/// </summary>
	static object GetValue(SerializationInfo info, string key, Type t, object defaultValue)
	{
		if (SIEHasKey(info.GetEnumerator(), key))
			return info.GetValue(key, t);
		else
			return defaultValue;
	}

}
