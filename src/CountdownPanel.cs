using UnityEngine;

/// <summary>
/// Shows the 3-2-1-go countdown before play resumes; HUDManager polls countdownFinished to unpause.
/// </summary>
public class CountdownPanel : GUIPanelBase
{
	//
	// Set in code
	//

	[System.NonSerialized]
	public bool countdownFinished = false;

	//
	// Inspector vars
	//

	public CountdownAnimator countdownAnimator;

	/// <summary>
	/// Listens for the whole life of the panel, since it is inactive between countdowns.
	/// </summary>
	public override void Init()
	{
		EventManager.AddListener("SNAKE.COUNTDOWN_FINISHED", OnCountdownFinished);
	}

	private void OnDestroy()
	{
		EventManager.RemoveListener("SNAKE.COUNTDOWN_FINISHED", OnCountdownFinished);
	}

	public void StartCountdown()
	{
		countdownFinished = false;
		countdownAnimator.Animate();
	}

	/// <summary>
	/// Broadcast when "go" shows; the game is still paused, so the panel leaves without a delay
	/// (an Invoke would wait on the zero time scale).
	/// </summary>
	private void OnCountdownFinished()
	{
		countdownFinished = true;
		Deactivate();
	}
}
