// Stand-in for the NGUI event camera and event trigger: only the members the game's scripts use; the host delivers touches itself.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// A touch in progress; only its movement since the press is kept.
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
	}

	/// <summary>
	/// Receives the OnPress/OnDrag of touches that no widget takes (the host sends them).
	/// </summary>
	public static GameObject fallThrough;

	/// <summary>
	/// Screen position of the last touch (the host sets it before sending the touch messages).
	/// </summary>
	public static Vector2 lastTouchPosition;

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public Camera cachedCamera
	{
		get { return GetComponent<Camera>(); }
	}
}

public class UIEventTrigger : MonoBehaviour
{
	/// <summary>
	/// The trigger whose click moves the tutorial on, set by the tutorial panel and level buttons.
	/// </summary>
	public static UIEventTrigger next;

	/// <summary>
	/// The trigger the tutorial arrow points at.
	/// </summary>
	public static UIEventTrigger pointed;
}
