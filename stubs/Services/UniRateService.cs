// Plain stand-in for the game's UniRate wrapper: no app store here, so no rate prompt is shown; calls are only counted.
public class UniRateService : MonoSingleton<UniRateService>
{
	/// <summary>
	/// How many times the game asked for the rate prompt.
	/// </summary>
	public int promptsShown;

	public void CallRatePrompt()
	{
		promptsShown++;
	}
}
