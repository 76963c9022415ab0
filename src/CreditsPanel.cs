using UnityEngine;

/// <summary>
/// Credits screen, opened from the settings.
/// </summary>
public class CreditsPanel : GUIPanelBase
{
	public void Close()
	{
		Deactivate();
	}
}
