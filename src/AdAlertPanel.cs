using UnityEngine;

/// <summary>
/// Alert of the Loader scene (candy earned from an ad), filled with ready-made texts; its OK button
/// targets Loader.DismissCandyEarned.
/// </summary>
public class AdAlertPanel : AlertPanel
{
	public void SetStrings(string title, string message, string ok)
	{
		SetStringTexts(title, message, ok);
	}
}
