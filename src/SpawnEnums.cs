// Enums of the level data (GameplayData). Level files store them as numbers: keep names, order and
// values.

/// <summary>
/// Where a wave element's instances are placed: around the spawner, at random waypoints, spread
/// along the waypoint path, or along the path closed back to the spawner.
/// </summary>
public enum ESpawnDistribution
{
	Spawner = 0,
	Waypoints = 1,
	Path = 2,
	ClosedPath = 3
}

/// <summary>
/// Heading of spawned instances: random, spread evenly plus an offset, or 0.
/// </summary>
public enum ESpawnOrientation
{
	Random = 0,
	Distributed = 1,
	Fixed = 2
}

/// <summary>
/// Order in which patrols visit a spawner's waypoints.
/// </summary>
public enum EWaypointCycling
{
	Repeat = 0,
	PingPong = 1,
	RandomIndex = 2
}

/// <summary>
/// Messages sent to a spawned object after a delay; each name is an ISpawned method.
/// </summary>
public enum ESpawnMessage
{
	Idle = 0,
	Patrol = 1,
	Aggressive = 2,
	Die = 3,
	Destroy = 4,
	Blink = 5
}
