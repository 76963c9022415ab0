/// <summary>
/// What WaveManager can tell the things it spawns. It sends these by SendMessage (level, rest time
/// and the spawn messages of the level data), so the names must stay as they are.
/// </summary>
public interface ISpawned
{
	void Idle();
	void Patrol();
	void Aggressive();
	void Die();
	void Destroy();
	void Blink();
	void SetLevel(int level);
	void SetIdleDurationOverride(float durationOverride);
}
