/*
 * Boots the game, runs it until the main menu shows (limit 60), then checks that configuration,
 * user data, store, energy, versioning and saved preferences were all set up.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootSceneReachesTheMainMenuWithStartUpDone()
	{
		Game.Start();
		Assert.Equal("Boot", Application.loadedLevelName);
		// On failure, the message is the current screen text, which shows where start-up stalled.
		Assert.True(Game.RunUntil(Game.MainMenuUp, 60f), Game.Screen());

		Assert.Equal(10, ConfigurationManager.Instance.GetInt("costToPlay"));
		Assert.Equal(1, UserDataManager.Instance.GetLastUnlockedLevel());
		Assert.True(StoreService.Instance.storeInitialized);
		// A fresh start must leave energy full.
		Assert.Equal(ConfigurationManager.Instance.GetInt("maxPlayerEnergy"), EnergyManager.Instance.currentEnergy);
		Assert.True(VersioningService.Instance.IsReady());
		Assert.True(SecurePlayerPrefs.HasKey("UserData"));
		Assert.Contains("VersionLabel: V 1.0.0", Game.Screen());
	}
}
