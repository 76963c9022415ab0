/*
 * Holds a cheat results label; HideCheatsPanel closes the panel at once, with zero delay.
 */
using UnityEngine;

public class CheatsPanel : GUIPanelBase 
{
	public UILabel cheatResultsLabel;
	
	public void HideCheatsPanel()
	{
		Deactivate(0f);
	}

	public void AddCandy()
	{
	}
	
	public void AddZZZ()
	{
	}
	
	public void UnlockLevels()
	{
	}
	
	private void SetUnlockAllLevels(bool enabled)
	{
	}
}
