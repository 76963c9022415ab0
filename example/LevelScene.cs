// The level scenes ("Game01", "Game02" as the level files name them): managers, snake, input, camera, a walled
// arena with its ground, and the HUD with its panels.
using System.Collections.Generic;
using UnityEngine;

public static class LevelScene
{
	/// <summary>
	/// This is half the inner width of the arena. The ground and walls are sized from it, so
	/// changing it resizes both.
	/// </summary>
	public const float ArenaHalfSize = 12f;

	/// <summary>
	/// The level number goes only to Levels.FileName, which names the wave data file the
	/// WaveManager reads.
	/// </summary>
	public static void Build(int level)
	{
		// The service loader comes first, as in every other scene builder in Scenes.
		Scenes.ServiceLoader();
		Make.New<BuffManager>("BuffManager");
		Make.New<GameManager>("GameManager");
		Make.New<WaveManager>("WaveManager").gameplayDataFileName = Levels.FileName(level);
		Make.New<PrefabManager>("PrefabManager");
		Make.New<BulletManager>("BulletManager");
		Make.New<Snake>("Snake");
		Make.New<HeroManager>("HeroManager");
		Make.New<UserInput>("UserInput");
		Make.New<LightingManager>("LightingManager");
		Make.New<BlobShadowRenderer>("BlobShadowRenderer");
		Make.New<EditorTempManagers>("EditorTempManagers");

		// The camera sits 16 units up and 9 back on z, turned toward the arena center.
		GameCamera camera = Scenes.MainCamera<GameCamera>("GameCamera");
		camera.transform.position = new Vector3(0f, 16f, -9f);
		camera.transform.LookAt(Vector3.zero);
		Arena();

		// HUD is built under the UI root before the arrows and tutorial. It reads
		// Assets.BuffIndicator, so Assets.Register must already have run.
		Transform ui = Scenes.UI();
		HUD(ui);
		Make.New<SocialSlider>("SocialSlider", ui);
		Scenes.Arrows(ui);
		Scenes.Tutorial(ui);

		// Each indicator list gets two entries: one list for enemies, one for heroes.
		OffScreenIndicatorManager indicators = Make.New<OffScreenIndicatorManager>("OffScreenIndicators", ui);
		indicators.offScreenIndicatorList = Indicators("EnemyIndicator", indicators.transform);
		indicators.heroOffScreenIndicatorList = Indicators("HeroIndicator", indicators.transform);
	}

	/// <summary>
	/// Ground (tagged Ground, just below y = 0, with the floor reflection), four walls (tagged Wall) around it, a hazard
	/// (tagged Hazard) off the start line, and the high-quality-only decorations the quality setting switches.
	/// </summary>
	static void Arena()
	{
		GameObject ground = Make.New("Ground", null, "Ground");
		// The ground box is 1 unit high with its center at -0.51, so its top is at y -0.01.
		ground.transform.position = new Vector3(0f, -0.51f, 0f);
		// The box is 28 units wide (24 of arena plus 2 on each side), so it reaches under the
		// walls.
		Make.Add<BoxCollider>(ground).size = new Vector3(ArenaHalfSize * 2f + 4f, 1f, ArenaHalfSize * 2f + 4f);
		Make.Add<FloorReflection>(ground);
		Make.New("Decorations", null, "HighQuality");
		GameObject hazard = Make.New("Hazard", null, "Hazard");
		// The hazard sits at x -6, z 8. Its collider is raised half a unit so it rests on the
		// ground.
		hazard.transform.position = new Vector3(-6f, 0f, 8f);
		Make.Add<BoxCollider>(hazard).center = Vector3.up * 0.5f;
		Make.Add<StaticHazard>(hazard);

		for (int i = 0; i < 4; i++)
		{
			GameObject wall = Make.New("Wall" + (i + 1), null, "Wall");
			// Each pass turns forward by 90 degrees. With 12.5 as the distance, i = 0 puts the
			// wall at z 12.5, i = 1 at x 12.5, then z -12.5 and x -12.5. So the one-unit walls
			// stand just outside the half size, spanning y 0 to 2.
			Vector3 side = Quaternion.Euler(0f, 90f * i, 0f) * Vector3.forward;
			wall.transform.position = side * (ArenaHalfSize + 0.5f) + Vector3.up;
			// Even walls run along x and odd walls along z. At 26 units long they span -13 to 13,
			// which covers the corners where they meet.
			Make.Add<BoxCollider>(wall).size = i % 2 == 0 ? new Vector3(ArenaHalfSize * 2f + 2f, 2f, 1f) : new Vector3(1f, 2f, ArenaHalfSize * 2f + 2f);
		}
	}

	static void HUD(Transform ui)
	{
		// Every HUD panel is a direct child of the HUDManager and is also assigned to one of its
		// fields.
		HUDManager hud = Make.New<HUDManager>("HUDManager", ui);
		Transform h = hud.transform;

		HUDPanel overlay = Scenes.Panel<HUDPanel>("HUDPanel", h);
		overlay.candyCounterLabel = Make.Label("CandyCounter", overlay.transform);
		overlay.scoreCounterLabel = Make.Label("ScoreCounter", overlay.transform);
		overlay.snakeCountLabel = Make.Label("SnakeCount", overlay.transform);
		overlay.waveLabel = Make.Label("WaveLabel", overlay.transform);
		overlay.energyBarLabel = Make.Label("EnergyLabel", overlay.transform);
		overlay.buffTable = Make.New<BuffTable>("BuffTable", overlay.transform);
		// The buff table needs a UITable on its own object. The indicator it uses is the prefab
		// made in Assets.
		Make.Add<UITable>(overlay.buffTable.gameObject);
		overlay.buffTable.buffIndicatorInstance = Assets.BuffIndicator;
		hud.overlayPanel = overlay;

		PausePanel pause = Scenes.Panel<PausePanel>("PausePanel", h);
		pause.waveLabel = Make.Label("WaveLabel", pause.transform);
		pause.companionCountLabel = Make.Label("CompanionCount", pause.transform);
		pause.zzzCountLabel = Make.Label("EnergyCount", pause.transform);
		// The restart button checks energy and the buff purchase button checks candy.
		pause.restartButton = Scenes.CurrencyButton("RestartButton", pause.transform, true, false);
		pause.buffPurchaseButton = Scenes.CurrencyButton("BuffPurchaseButton", pause.transform, false, true);
		// The confirmation dialog is placed under the HUDManager rather than inside the pause
		// panel, following the rule in Scenes.Panel.
		pause.purchaseConfirmationPanel = Scenes.Panel<PurchaseConfirmationDialoguePanel>("BuffPurchaseConfirmationPanel", h);
		hud.pausePanel = pause;

		GameOverPanel gameOver = Scenes.Panel<GameOverPanel>("GameOverPanel", h);
		gameOver.levelScoreLabel = Make.Label("LevelScore", gameOver.transform);
		gameOver.totalCandyLabel = Make.Label("TotalCandy", gameOver.transform);
		gameOver.energyLabel = Make.Label("Energy", gameOver.transform);
		gameOver.starSection = Scenes.Stars(gameOver.transform);
		gameOver.restartButton = Scenes.CurrencyButton("RestartButton", gameOver.transform, true, false);
		gameOver.continueButton = Scenes.CurrencyButton("ContinueButton", gameOver.transform, false, true);
		// Both game-over buttons get a background sprite child named 01 Background.
		foreach (CurrencyButton button in new[] { gameOver.restartButton, gameOver.continueButton })
		{
			Make.New<UISprite>("01 Background", button.transform);
		}
		hud.gameOverPanel = gameOver;

		LevelCompletePanel complete = Scenes.Panel<LevelCompletePanel>("LevelCompletePanel", h);
		complete.levelScoreLabel = Make.Label("LevelScore", complete.transform);
		complete.totalCandyLabel = Make.Label("TotalCandy", complete.transform);
		complete.totalEnergyLabel = Make.Label("TotalEnergy", complete.transform);
		complete.starSection = Scenes.Stars(complete.transform);
		complete.restartButton = Scenes.CurrencyButton("RestartButton", complete.transform, true, false);
		complete.nextButton = Scenes.CurrencyButton("NextButton", complete.transform, true, false);
		// The stats section points back at its panel and holds the bet, ghost-grid and unlock
		// parts as children.
		LevelStatsSection stats = Make.New<LevelStatsSection>("LevelStatsSection", complete.transform);
		stats.levelCompletePanel = complete;
		stats.betComponent = Make.New<BetStatComponent>("BetComponent", stats.transform).gameObject;
		stats.ghostGrid = Make.New<StatGhostGrid>("GhostGrid", stats.transform);
		// The ghost grid needs a UIGrid on its own object. Its Ghost sprite child is the template
		// it uses.
		Make.Add<UIGrid>(stats.ghostGrid.gameObject);
		stats.ghostGrid.ghostSprite = Make.New<UISprite>("Ghost", stats.ghostGrid.transform).gameObject;
		UnlockComponent unlock = Make.New<UnlockComponent>("UnlockComponent", stats.transform);
		unlock.lockObject = Make.New<UIWidget>("Lock", unlock.transform).gameObject;
		unlock.coverSprite = Make.New<UISprite>("Cover", unlock.transform).gameObject;
		unlock.baseSprite = Make.New<UITexture>("Portrait", unlock.transform).gameObject;
		unlock.lightRays = Make.New<UITexture>("LightRays", unlock.transform).gameObject;
		stats.unlockComponent = unlock;
		stats.unlockComponentGO = unlock.gameObject;
		complete.levelStatsSection = stats;
		hud.levelCompletePanel = complete;

		CountdownPanel countdown = Scenes.Panel<CountdownPanel>("CountdownPanel", h);
		countdown.countdownAnimator = Make.New<CountdownAnimator>("CountdownAnimator", countdown.transform);
		countdown.countdownAnimator.countdownLabel = Make.Label("CountdownLabel", countdown.countdownAnimator.transform);
		// The countdown lasts three seconds.
		countdown.countdownAnimator.totalDuration = 3f;
		hud.countdownPanel = countdown;

		// The store and player bar come from the same builders the main menu uses.
		hud.storePanel = Scenes.Store(h);
		hud.playerBarPanel = Scenes.PlayerBar(h);
		hud.healthBarsPanel = Make.New<UIPanel>("HealthBars", h);
		hud.messageLabelCardinal = Make.Label("CardinalMessage", h);
		hud.messageLabelChocolate = Make.Label("ChocolateMessage", h);
	}

	static List<OffScreenIndicator> Indicators(string name, Transform parent)
	{
		// This makes two indicators named name plus 1 and 2, such as EnemyIndicator1 and
		// EnemyIndicator2, each with a sprite.
		List<OffScreenIndicator> list = new List<OffScreenIndicator>();
		for (int i = 0; i < 2; i++)
		{
			GameObject indicator = Make.New(name + (i + 1), parent);
			Make.Add<UISprite>(indicator);
			list.Add(Make.Add<OffScreenIndicator>(indicator));
		}
		return list;
	}
}
