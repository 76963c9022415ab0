using UnityEngine;

/// <summary>
/// Level camera: keeps the offset it starts with from the snake's head while followTarget is on.
/// </summary>
public class GameCamera : BaseCamera
{
	/// <summary>
	/// Turned off when a level ends, so the view stays where it was. Static, so each new level camera
	/// turns it back on.
	/// </summary>
	public static bool followTarget = true;

	private Vector3 offset;
	private bool offsetTaken;

	void Start()
	{
		followTarget = true;
	}

	void LateUpdate()
	{
		if(followTarget)
		{
			Vector3 headPosition = GameManager.snake.head.cachedTransform.position;
			// Taken on the first frame, after the snake has placed its head.
			if(!offsetTaken)
			{
				offset = cachedTransform.position - headPosition;
				offsetTaken = true;
			}
			cachedTransform.position = headPosition + offset;
		}
	}

	/// <summary>
	/// Called when a hero has joined the snake. The glare is a flash of the picture only, so there
	/// is nothing to do here.
	/// </summary>
	public void EnableGlare()
	{
	}
}
