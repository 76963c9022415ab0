/*
 * Pulls this object toward the snake's head while a magnet effect is active and the head is within
 * the summed magnet radius. Radius and strength start at zero. Start copies them from the head if
 * its magnet is already active, and the magnet activated and deactivated events add to or subtract
 * from them afterwards.
 */
using UnityEngine;

public class Attractable : MonoBehaviour
{
	private float radius;
	private float strength;
	/// <summary>
	/// Static, so setting it in any instance sets it for every Attractable.
	/// </summary>
	private static bool activated;

	void Awake ()
	{
		radius = 0f;
		strength = 0f;
	}

	void Start ()
	{
		if (GameManager.snake.head.IsMagnetActive ()) {
			activated = true;
			radius = GameManager.snake.head.magnetRadius;
			strength = GameManager.snake.head.magnetStrength;
		}
	}

	void OnEnable ()
	{
		EventManager<float,float>.AddListener ("BUFF_MAGNET_ACTIVATED", OnMagnetActivated);
		EventManager<float,float>.AddListener ("BUFF_MAGNET_DEACTIVATED", OnMagnetDeactivated);
	}

	void OnDisable ()
	{
		EventManager<float,float>.RemoveListener ("BUFF_MAGNET_ACTIVATED", OnMagnetActivated);
		EventManager<float,float>.RemoveListener ("BUFF_MAGNET_DEACTIVATED", OnMagnetDeactivated);
	}

	void Update ()
	{
		if (activated && Vector3.Distance (gameObject.transform.position, 
			    GameManager.snake.head.cachedTransform.position) < radius) {
			// Moves at a fixed 10 units per second; the accumulated strength does not affect the
			// speed.
			transform.position = Vector3.MoveTowards (transform.position, 
				GameManager.snake.head.cachedTransform.position, Time.deltaTime * 10f);
		}
	}

	private void OnMagnetActivated (float radius, float strength)
	{
		this.radius += radius;
		this.strength += strength;
		// The parameters shadow the fields, so this tests the broadcast values and not the running
		// totals.
		if (radius > 0f && strength > 0f) {
			activated = true;
		}
	}

	private void OnMagnetDeactivated (float radius, float strength)
	{
		this.radius -= radius;
		this.strength -= strength;
		if (radius <= 0f || strength <= 0f) {
			activated = true;
		}
	}
}
