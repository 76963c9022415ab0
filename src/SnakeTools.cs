/*
 * Shared helpers for energy conversion, main-menu detection and real-time waits.
 */
using System.Collections;
using UnityEngine;

public static class SnakeTools
{
	public static int ConvertEnergyToCandy (int energy)
	{
		return energy * ConfigurationManager.Instance.GetInt ("energyToCandy");
	}

	public static bool IsCurrentlyInMainMenu ()
	{
		return Application.loadedLevelName == "MainMenu";
	}

	public static IEnumerator WaitForRealSeconds (float time)
	{
		float start = Time.realtimeSinceStartup;
		// Real time ignores Time.timeScale, so the wait still ends when the scale is 0.
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
	
}
