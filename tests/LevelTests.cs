/*
 * Runs the game through a test harness (Game, EngineHost) and checks how a level behaves: starting
 * it from the level select, playing, winning, losing, continuing, pausing, buffs and waves. Every
 * test starts fresh. Menu resets the game, fixes the random seed and marks every tutorial done.
 * Level then loads a numbered level directly. Steer plays one frame as a player would by pressing
 * arrow keys toward a chosen target. Play repeats Steer until a condition holds or a time budget
 * runs out. Tests read the game's singletons directly, and many end by checking that
 * EngineHost.ErrorCount stayed at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Start a level, play it, win, lose, pause.
public class LevelTests
{
	/// <summary>
	/// A fresh game at the main menu of a player who has seen the tutorials, with the level select opened once
	/// (it hands the level files to GameplayDataManager).
	/// </summary>
	static void Menu()
	{
		Game.Start();
		// The seed is fixed after Start so that random spawns, and therefore the targets Steer
		// picks, repeat from run to run.
		UnityEngine.Random.seed = 7;
		// Waits up to 60 s of game time for the main menu; if it never appears, the failure
		// message is a dump of the screen.
		Assert.True(Game.RunUntil(Game.MainMenuUp, 60f), Game.Screen());
		// Every FTUE_EVENTS value is marked done by its name, so no tutorial step can interrupt
		// the taps below.
		foreach (FTUE_EVENTS tutorial in Enum.GetValues(typeof(FTUE_EVENTS)))
		{
			UserDataManager.Instance.MarkFTUEDone(tutorial.ToString());
		}
		Game.Wait(1f);
		Game.Tap("MainMenuPanel", "Play");
		Game.Wait(1f);
		// Later tests read GameplayDataManager for a level file right after Menu, so they rely on
		// this panel having opened.
		Assert.True(Shown("LevelSelectPanel"));
	}

	/// <summary>
	/// Goes to the level through Game.LoadLevel after a fresh Menu, without the level buttons or
	/// the bet screen.
	/// </summary>
	static void Level(int level)
	{
		Menu();
		Game.LoadLevel(level);
		Game.Wait(0.1f);
	}

	/// <summary>
	/// Finds every object of type T through FindObjectsOfType; Unity returns active objects only,
	/// so pooled or hidden ones are left out.
	/// </summary>
	static T[] All<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	/// <summary>
	/// Returns the name of the hero's current FSM state, or null if it has none. Tests compare it
	/// with "Idle", "Patrol" and "SnakeHead".
	/// </summary>
	static string State(Hero hero)
	{
		return hero.cachedFSM.currentState == null ? null : hero.cachedFSM.currentState.name;
	}

	/// <summary>
	/// One frame played as a player would: an arrow key towards the nearest ghost (they fly away), else the nearest
	/// pal or pickup, else a point beside an enemy (the swing reaches it there; running into it would break the snake);
	/// with a goal, straight to it.
	/// </summary>
	static void Steer(Transform goal = null)
	{
		Snake snake = GameManager.snake;
		Vector3 head = snake.head.cachedTransform.position;
		// With a goal, it is the only target. Without one, the candidates are Butterfly objects
		// whose lifeTime is over 2, sorted nearest first by squared distance.
		List<Vector3> goals = goal != null ? new List<Vector3> { goal.position } : All<Butterfly>().Where(b => b.lifeTime > 2f).Select(b => b.transform.position).OrderBy(g => (g - head).sqrMagnitude).ToList();
		// Used only when no Butterfly qualifies. It gathers heroes outside the snake that are Idle
		// or on Patrol, plus every Collectable, Treasure and BuffDrop, sorted by squared distance
		// to the head.
		goals = goals.Count > 0 ? goals : All<Hero>().Where(h => !snake.Contains(h) && (State(h) == "Idle" || State(h) == "Patrol")).Select(h => h.transform.position)
			.Concat(All<Collectable>().Select(c => c.transform.position)).Concat(All<Treasure>().Select(c => c.transform.position))
			.Concat(All<BuffDrop>().Select(c => c.transform.position))
			.OrderBy(g => (g - head).sqrMagnitude).ToList();
		Enemy enemy = WaveManager.Instance.GetAliveEnemies().FirstOrDefault();
		if (goals.Count == 0 && enemy != null)
		{
			// Aims 2.5 units beside the enemy along x, on the head's side. Example: head at x 0
			// and enemy at x 4 gives a target at x 1.5.
			goals.Add(enemy.cachedTransform.position + new Vector3(head.x < enemy.cachedTransform.position.x ? -2.5f : 2.5f, 0f, 0f));
		}
		// d is the offset from the head to the nearest target, or zero when there is none, so with
		// no target Steer only steps a frame.
		Vector3 d = goals.Count > 0 ? goals[0] - head : Vector3.zero, direction = snake.GetDirection();
		// Steers along x first. A left or right key is pressed only when the target is more than
		// 0.4 off in x and the snake is not already moving along x, because a key along the
		// current axis does not change the heading.
		if (Mathf.Abs(d.x) > 0.4f && Mathf.Abs(direction.x) < 0.5f)
		{
			Game.Press(d.x > 0f ? KeyCode.RightArrow : KeyCode.LeftArrow);
		}
		else if (Mathf.Abs(d.x) <= 0.4f && Mathf.Abs(d.z) > 0.4f && Mathf.Abs(direction.z) < 0.5f)
		{
			// Up or down is used only once x is within 0.4 of the target and the snake is not
			// already moving along z.
			Game.Press(d.z > 0f ? KeyCode.UpArrow : KeyCode.DownArrow);
		}
		else
		{
			// With no key to press, a bare frame step still advances time, so each call counts as
			// one frame.
			EngineHost.Step();
		}
	}

	/// <summary>
	/// Adds FrameTime for each Steer call, so maxSeconds is measured in game time. until() runs
	/// once per frame, which lets callers record values in it. It is checked once more at the end,
	/// so a condition met on the last frame still passes.
	/// </summary>
	static bool Play(Func<bool> until, float maxSeconds, Transform goal = null)
	{
		for (float t = 0f; t < maxSeconds && !until(); t += EngineHost.FrameTime)
		{
			Steer(goal);
		}
		return until();
	}

	static bool Shown(string panel)
	{
		// Game.Find returns null for an object not on screen; that is what Shown tests for.
		return Game.Find(panel) != null;
	}

	[Fact]
	public void PlayPaysTheBetAndTheLoaderActivatesTheLevel()
	{
		Menu();
		StoreService.Instance.AddCurrency(100);
		Assert.True(Game.Tap("LevelButton01", "Click"));
		Assert.True(Game.Tap("LevelInfoPanel", "ShowBetOrContinue"));
		Game.Wait(1f);
		// One press and release of the right arrow raises the bet one step, to 1; StartLevel then
		// takes it from the 100 candy, leaving 99.
		Assert.True(Game.Tap("RightArrow", "OnPress", "true"));
		Assert.True(Game.Tap("RightArrow", "OnPress", "false"));
		Assert.True(Game.Tap("LevelSelectPanel", "StartLevel"));

		Assert.Equal(99, StoreService.Instance.GetTotalCurrency());
		// Energy as the wave began.
		Assert.Equal(50, EnergyManager.Instance.currentEnergy);
		// StartLevel records the level scene in PlayerPrefs and switches to the Loader scene
		// first.
		Assert.Equal("Game01", PlayerPrefs.GetString("LevelToLoad"));
		Assert.Equal("Loader", Application.loadedLevelName);
		UIProgressBar bar = Game.Find("ProgressBar").GetComponent<UIProgressBar>();
		// The loader's bar must fill, with no ad confirmation shown, before the level scene takes
		// over.
		Assert.True(Game.RunUntil(() => bar.value >= 1f, 5f));
		Assert.False(Shown("AdConfirmationDialoguePanel"));
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Game01", 5f));
		// Six seconds in, the first wave is running and the bet of 1 has carried over into the
		// level.
		Game.Wait(6f);
		Assert.Equal(1, WaveManager.Instance.GetCurrentWave());
		Assert.Equal(1, BetManager.Instance.GetCurrentBet());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void KeysAxesAndTouchesSteerAndTheHeadCollectsFightsAndCountsOnTheHud()
	{
		// The level with three pals: the plain steering below keeps so short a snake untangled.
		Level(3);
		Snake snake = GameManager.snake;
		Transform head = snake.head.cachedTransform;
		// The first key turns the snake right. Left is the reverse of that heading, so it leaves
		// the direction unchanged.
		Game.Press(KeyCode.RightArrow);
		Assert.Equal(Vector3.right, snake.GetDirection());
		Game.Press(KeyCode.LeftArrow);
		Assert.Equal(Vector3.right, snake.GetDirection());
		// The axis is held for one frame and then reset, so it cannot keep steering after the
		// check.
		Game.Axis("Vertical", -1f);
		EngineHost.Step();
		Game.Axis("Vertical", 0f);
		Assert.Equal(-Vector3.forward, snake.GetDirection());
		// A swipe of 140 px to the left from screen centre turns the snake toward negative x.
		Game.Swipe(new Vector2(640f, 360f), new Vector2(500f, 360f));
		Assert.Equal(-Vector3.right, snake.GetDirection());
		Vector2 headOnScreen = GameManager.gameCamera.cachedCamera.WorldToScreenPoint(head.position);
		// A touch with no length, 200 px above the head's screen point, steers up (positive z),
		// like a tap above the head.
		Game.Swipe(headOnScreen + new Vector2(0f, 200f), headOnScreen + new Vector2(0f, 200f));
		Assert.Equal(Vector3.forward, snake.GetDirection());
		// Left into the hazard: it bounces the snake back; left alone, so does the wall ahead.
		Assert.True(Game.RunUntil(() => head.position.z >= 7.8f, 3f));
		Game.Press(KeyCode.LeftArrow);
		Assert.True(Game.RunUntil(() => snake.GetDirection() == Vector3.right, 3f));
		Assert.True(head.position.x > -6f);
		Assert.True(Game.RunUntil(() => snake.GetDirection() == -Vector3.right, 4f));
		Assert.True(head.position.x < LevelScene.ArenaHalfSize);

		// The longest chain is recorded inside the until callback on every frame, because the
		// count can drop when the snake breaks.
		int longest = 0;
		Assert.True(Play(() => { longest = Math.Max(longest, snake.GetCompanionCount()); return GameManager.Instance.gameOver; }, 150f), Game.Screen());
		GameManager game = GameManager.Instance;
		// The game ends during the second wave.
		Assert.Equal(2, WaveManager.Instance.GetCurrentWave());
		Assert.True(longest >= 3);
		Assert.True(game.GetCollectedCandyTotal() > 0);
		// The store started empty in this test, so its whole balance is the candy collected in the
		// level.
		Assert.Equal(game.GetCollectedCandyTotal(), StoreService.Instance.GetTotalCurrency());
		Assert.True(game.collectedEnergy > 0);
		Assert.Equal(1, game.collectedTreasures);
		Assert.True(game.collectedButterflies > 0);
		Assert.True(game.GetLevelScore() > 0);
		Assert.Single(HUDManager.Instance.overlayPanel.buffTable.GetComponentsInChildren<BuffIndicator>());
		// The HUD score counter can lag behind the total, so the test waits up to 2 s for it to
		// match.
		Assert.True(Game.RunUntil(() => Game.Screen().Contains("ScoreCounter: " + game.GetTotalScore()), 2f));
		string screen = Game.Screen();
		Assert.Contains("CandyCounter: " + game.GetCollectedCandyTotal(), screen);
		Assert.Contains("SnakeCount: " + snake.GetCompanionCount() + "/4", screen);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void BreakingTheSnakeTakesBackWhatItsPalsAddedToTheScoreAndClassValues()
	{
		Level(1);
		Snake snake = GameManager.snake;
		// Reads the score multiplier and the three class values together, so they can be compared
		// as one array before pals join and after.
		Func<float[]> values = () => new[] { snake.GetScoreMultiplier(), snake.GetAttackersValue(), snake.GetDefendersValue(), snake.GetCollectorsValue() };
		float[] headAlone = values();
		Assert.True(Play(() => snake.GetCompanionCount() >= 5, 60f));
		// Key B knocks the pals off. The count falls back to the head alone, and every value must
		// return exactly to the head-only reading.
		Game.Press(KeyCode.B);
		Assert.Equal(1, snake.GetCompanionCount());
		Assert.Equal(headAlone, values());
	}

	[Fact]
	public void AShootingEnemyHitsTheSnakeFromRangeAndFallsLikeTheOthers()
	{
		Level(2);
		Enemy shooter = null;
		// The shooter is assigned inside the predicate: it is the first live enemy whose weapon is
		// a RangedWeapon.
		Assert.True(Play(() => (shooter = WaveManager.Instance.GetAliveEnemies().FirstOrDefault(e => e.weapon is RangedWeapon)) != null, 90f));
		// It waits three seconds after its spawn before it fires.
		Play(() => false, 3f);
		Hero hit = null;
		float distance = 0f;
		// Steers toward the shooter until some hero's bullet names the shooter as owner. The
		// distance is read on that same frame.
		Assert.True(Play(() =>
		{
			distance = Vector3.Distance(shooter.cachedTransform.position, GameManager.snake.head.cachedTransform.position);
			hit = GameManager.snake.GetHeroes().FirstOrDefault(h => h.bullet != null && h.bullet.owner == shooter.gameObject);
			return hit != null;
		}, 30f, shooter.cachedTransform));
		// More than 2 units apart when the hit lands, so the shooter hit from range rather than up
		// close.
		Assert.True(distance > 2f);
		Assert.True(hit.healthBar.value < 1f);
		// Plays on, with no fixed target, until the shooter drops out of the live enemies.
		Assert.True(Play(() => !WaveManager.Instance.GetAliveEnemies().Contains(shooter), 90f));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void WinningPaysTheBetOnceUnlocksTheNextLevelAndItsPalAndNextLoadsIt()
	{
		Level(1);
		// A bet of 100 candy on a level whose bet tops out at three companions: target 3, prize 200.
		StoreService.Instance.AddCurrency(100);
		BetManager.Instance.GenerateBetValues(1, 3);
		BetManager.Instance.SetCurrentBet(100);
		Assert.Equal(3, BetManager.Instance.GetCompanionTarget());
		// Plays until the chain exactly meets the companion target of 3.
		Assert.True(Play(() => GameManager.snake.GetCompanionCount() == 3, 60f));
		GameManager game = GameManager.Instance;
		// The store balance minus the candy picked up in this run, so the payout can be isolated
		// below.
		int candy = StoreService.Instance.GetTotalCurrency() - game.GetCollectedCandyTotal();

		// E ends the level as a win; the release-build test shows this key works only in a debug
		// build.
		Game.Press(KeyCode.E);
		Assert.True(Game.RunUntil(() => Shown("LevelCompletePanel"), 6f));
		Game.Wait(5f);
		Assert.Equal(0f, Time.timeScale);
		// Checked after five more seconds, so a prize paid twice would show in the balance.
		Assert.Equal(candy + game.GetCollectedCandyTotal() + 200, StoreService.Instance.GetTotalCurrency());
		int score = game.GetTotalScore() + 200;
		// Star thresholds are 200, 400 and 600 on the score plus the 200 prize. Example: a total
		// score of 250 gives 450, which earns 2 stars.
		int stars = score >= 600 ? 3 : score >= 400 ? 2 : score >= 200 ? 1 : 0;
		LevelProgress progress = UserDataManager.Instance.GetLevelProgress(1);
		Assert.Equal(stars, progress.starsCollected);
		Assert.Equal(score, progress.highScore);
		Assert.Equal(3, progress.bestBet);
		Assert.Equal(2, UserDataManager.Instance.GetLastUnlockedLevel());
		Assert.True(UserDataManager.Instance.HasPurchasedProduct("Pal2"));
		// The saved UserData string, read back with the configured password, must include the new
		// pal.
		Assert.Contains("Pal2", SecurePlayerPrefs.GetString("UserData", ConfigurationManager.Instance.GetPassword()));
		Assert.Contains("TotalCandy: +" + game.GetCollectedCandyTotal(), Game.Screen());

		Game.Tap("HUDManager", "LoadNextLevel");
		// LoadNextLevel restores timeScale to 1 at once, before Game02 has finished loading.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Game02", 10f));
		Game.Wait(0.5f);
		Assert.Equal(2, WaveManager.Instance.gameplayData.levelData.levelNumber);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void HeadDeathShowsGameOverAndContinueForCandyResumesPlay()
	{
		Level(3);
		StoreService.Instance.AddCurrency(100);
		// In wave 1, mid-field (the dead head is knocked 5 units aside), the last energy cannot take a hit.
		Transform field = GameManager.snake.head.cachedTransform;
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetCurrentWave() == 1 && field.position.magnitude < 3f, 15f));
		// One energy left and 5 damage kill the head.
		EnergyManager.Instance.SetEnergy(1);
		GameManager.snake.head.TakeDamage(5);
		Assert.True(Game.RunUntil(() => Shown("GameOverPanel"), 5f));
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Energy: 0/50", Game.Screen());

		Game.Tap("HUDManager", "Continue");
		// Continue costs the level's energy price in candy, times the wave progress: 10 x 5 x 1/2.
		Assert.Equal(75, StoreService.Instance.GetTotalCurrency());
		// Energy as the wave began.
		Assert.Equal(50, EnergyManager.Instance.currentEnergy);
		// The countdown starts at 3 while time is still frozen; play resumes within 6 s.
		Assert.Contains("CountdownLabel: 3", Game.Screen());
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Game.RunUntil(() => Time.timeScale == 1f, 6f));
		Hero head = GameManager.snake.head;
		Assert.True(head.gameObject.activeInHierarchy);
		Assert.Equal("SnakeHead", State(head));
		// A swipe across the heading turns the snake.
		Vector3 turn = new Vector3(GameManager.snake.GetDirection().z, 0f, -GameManager.snake.GetDirection().x);
		Game.Swipe(new Vector2(640f, 360f), new Vector2(640f + 150f * turn.x, 360f + 150f * turn.z));
		Assert.Equal(turn, GameManager.snake.GetDirection());
		Vector3 at = head.cachedTransform.position;
		Game.Wait(0.5f);
		// Moving more than 2 units in half a second shows the head is really moving again.
		Assert.True(Vector3.Distance(at, head.cachedTransform.position) > 2f);
		Assert.False(GameManager.Instance.IsLevelOver());
		// A pal knocked off the snake (debug key B) stands up again: the snake is no longer dead.
		Assert.True(Play(() => GameManager.snake.GetCompanionCount() >= 2, 30f));
		// Index 1 is the pal right behind the head.
		Hero pal = GameManager.snake.GetHeroes()[1];
		Game.Press(KeyCode.B);
		Assert.True(Game.RunUntil(() => State(pal) == "Patrol", 4f));
	}

	[Fact]
	public void RetryReloadsForItsCostAndQuitAfterADeathReturnsToTheLevelSelect()
	{
		Level(3);
		// 5.5 s in, then key F forces the game over.
		Game.Wait(5.5f);
		Game.Press(KeyCode.F);
		Assert.True(Game.RunUntil(() => Shown("GameOverPanel"), 5f));
		int energy = EnergyManager.Instance.currentEnergy;
		Game.Tap("HUDManager", "Restart");
		// The retry costs the level's energy price times the wave progress: 10 x 1/2.
		Assert.Equal(energy - 5, EnergyManager.Instance.currentEnergy);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Game03", 10f));
		Game.Wait(1f);

		// A second death, caused the same way, leads to Quit.
		EnergyManager.Instance.SetEnergy(1);
		GameManager.snake.head.TakeDamage(5);
		Assert.True(Game.RunUntil(() => Shown("GameOverPanel"), 5f));
		Game.Tap("HUDManager", "Quit");
		// Quit returns to the main menu scene with the level select showing, not the main menu
		// panel.
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && Shown("LevelSelectPanel"), 10f));
		Game.Wait(1f);
		Assert.False(Shown("MainMenuPanel"));
		// Touches steer again in the next level.
		Game.LoadLevel(1);
		Game.Wait(0.5f);
		Game.Swipe(new Vector2(640f, 360f), new Vector2(500f, 360f));
		Assert.Equal(-Vector3.right, GameManager.snake.GetDirection());
	}

	[Fact]
	public void PauseFreezesTheLevelAndResumeCountsDownFirst()
	{
		Level(1);
		// Six seconds in, so the head is moving when the pause comes.
		Game.Wait(6f);
		Transform head = GameManager.snake.head.cachedTransform;
		Game.Tap("HUDManager", "Pause");
		Vector3 at = head.position;
		Game.Wait(2f);
		// With the game paused, the head has not moved after 2 s.
		Assert.Equal(at, head.position);
		string screen = Game.Screen();
		Assert.Contains("[PausePanel]", screen);
		Assert.Contains("WaveLabel: Wave: 1/2", screen);
		Assert.Contains("CompanionCount: -9", screen);

		// Unpause shows the countdown first and keeps the head still for 2 s; time resumes within
		// 3 s more.
		Game.Tap("HUDManager", "Unpause");
		Assert.Contains("CountdownLabel: 3", Game.Screen());
		Game.Wait(2f);
		Assert.Equal(at, head.position);
		Assert.True(Game.RunUntil(() => Time.timeScale == 1f, 3f));
		Game.Wait(0.5f);
		Assert.NotEqual(at, head.position);

		// Coming back to the app leaves the level running; going to the background pauses it.
		EngineHost.SendApplicationPause(false);
		EngineHost.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("PausePanel"));
		EngineHost.SendApplicationPause(true);
		EngineHost.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Shown("PausePanel"));
	}

	[Fact]
	public void ASpeedBuffTakenTwiceShowsTwoStacksAndEachDeactivationTakesOneBackOnce()
	{
		Level(1);
		Snake snake = GameManager.snake;
		BuffBase speed = StoreService.Instance.GetStoreProductById("Speed").productObject.GetComponent<BuffBase>();
		BuffTable table = HUDManager.Instance.overlayPanel.buffTable;
		BuffManager.Instance.ActivateBuff(speed);
		BuffManager.Instance.ActivateBuff(speed);
		// The two stacks multiply: 1.5 × 1.5 = 2.25.
		Assert.Equal(2.25f, snake.speedMultiplier, 3);
		// Both stacks share one indicator, whose label shows the count, x2.
		BuffIndicator indicator = Assert.Single(table.GetComponentsInChildren<BuffIndicator>());
		Assert.True(indicator.buffLabel.enabled);
		Assert.Equal("x2", indicator.buffLabel.text);

		BuffManager.Instance.DeactivateBuff(speed);
		EngineHost.Step();
		Assert.Single(table.GetComponentsInChildren<BuffIndicator>());
		// One deactivation removes one stack and keeps the indicator: 2.25 ÷ 1.5 = 1.5.
		Assert.Equal(1.5f, snake.speedMultiplier, 3);
		BuffManager.Instance.DeactivateBuff(speed);
		// At the run's end nothing is left to deactivate.
		BuffManager.Instance.DeactivateAllBuffs();
		EngineHost.Step();
		Assert.Empty(table.GetComponentsInChildren<BuffIndicator>());
		// The speed is back to exactly 1, so no stack was taken back twice, even with the extra
		// DeactivateAllBuffs call.
		Assert.Equal(1f, snake.speedMultiplier, 3);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AShieldHitSparesTheChainAndAHeadDeathThenContinueKeepsTheHeadsClassValue()
	{
		Level(1);
		StoreService.Instance.AddCurrency(100);
		Snake snake = GameManager.snake;
		Func<float[]> values = () => new[] { snake.GetScoreMultiplier(), snake.GetAttackersValue(), snake.GetDefendersValue(), snake.GetCollectorsValue() };
		float[] headAlone = values();
		Assert.True(Play(() => snake.GetCompanionCount() >= 3, 60f));
		int count = snake.GetCompanionCount();
		BuffManager.Instance.ActivateBuff(StoreService.Instance.GetStoreProductById("Shield").productObject.GetComponent<BuffBase>());
		// Straight into the enemy: the shield takes the blow.
		Enemy enemy = WaveManager.Instance.GetAliveEnemies().First();
		Transform head = snake.head.cachedTransform;
		int energy = EnergyManager.Instance.currentEnergy;
		// Steers straight at the enemy until the head is within 0.9 units.
		Assert.True(Play(() => Vector3.Distance(head.position, enemy.cachedTransform.position) < 0.9f, 30f, enemy.cachedTransform));
		EngineHost.Step();
		// The shield absorbed the blow: the chain is not shorter and the energy is unchanged.
		Assert.True(snake.GetCompanionCount() >= count);
		Assert.Equal(energy, EnergyManager.Instance.currentEnergy);

		EnergyManager.Instance.SetEnergy(1);
		snake.head.TakeDamage(5);
		Assert.True(Game.RunUntil(() => Shown("GameOverPanel"), 5f));
		Game.Tap("HUDManager", "Continue");
		Assert.True(Game.RunUntil(() => Time.timeScale == 1f, 6f));
		// After the head dies and play continues, the values equal the head-only reading taken
		// before any pal joined.
		Assert.Equal(headAlone, values());
	}

	[Fact]
	public void EnemiesTurnAggressiveOnlyWhenTheLevelSaysSoAndAHitLastsItsClipAtItsSpeed()
	{
		Level(1);
		Enemy enemy = null;
		Assert.True(Game.RunUntil(() => (enemy = WaveManager.Instance.GetAliveEnemies().FirstOrDefault()) != null, 10f));
		// The enemy is not aggressive at spawn but is one second later.
		Assert.False(enemy.isAggressive);
		Game.Wait(1f);
		Assert.True(enemy.isAggressive);

		// A hit clip played at twice its speed: the hit is over in half the clip's length.
		enemy.statesAnimInfo.hitAnimationSpeed = 2f;
		Func<string> state = () => enemy.cachedFSM.currentState == null ? null : enemy.cachedFSM.currentState.name;
		// Plays until the enemy's FSM enters the "Hit" state.
		Assert.True(Play(() => state() == "Hit", 60f));
		float hit = 0f;
		// Counts game time spent in Hit. The 3 s cap ends the loop if the state never leaves.
		for (; state() == "Hit" && hit < 3f; hit += EngineHost.FrameTime)
		{
			EngineHost.Step();
		}
		Assert.InRange(hit, 0.4f, 0.6f);
	}

	[Fact]
	public void AKnockedOffPalStaysInsideTheWallsAndOneWithoutAWeaponIsGrabbedWithANewOne()
	{
		Level(1);
		Snake snake = GameManager.snake;
		Hero pal = null;
		// Waits for a free hero standing Idle.
		Assert.True(Game.RunUntil(() => (pal = All<Hero>().FirstOrDefault(h => !snake.Contains(h) && State(h) == "Idle")) != null, 10f));
		// The weapon object is destroyed and the field set to null. The step lets the Destroy take
		// effect before steering starts.
		UnityEngine.Object.Destroy(pal.weapon.gameObject);
		pal.weapon = null;
		EngineHost.Step();
		// Steers to that pal until the snake picks it up; it must then carry a weapon again.
		Assert.True(Play(() => snake.Contains(pal), 30f, pal.transform));
		Assert.True(pal.weapon != null);

		// A pal knocked off as the head turns away from a wall: it is not thrown through the wall.
		Transform head = snake.head.cachedTransform;
		// Allows 0.5 units beyond the arena half size before a hero counts as through the wall.
		float inside = LevelScene.ArenaHalfSize + 0.5f;
		for (int i = 0; i < 10; i++)
		{
			Assert.True(Play(() => snake.GetCompanionCount() >= 2, 60f));
			// The head turns 1.5 short of a wall; its pal comes as close a moment later.
			Assert.True(Game.RunUntil(() => Mathf.Max(Mathf.Abs(head.position.x), Mathf.Abs(head.position.z)) > LevelScene.ArenaHalfSize - 1.6f, 10f));
			Game.Wait(0.3f);
			Game.Press(KeyCode.B);
			Game.Wait(1.5f);
			// Checks every hero. The failure message gives the hero's name and position.
			Assert.All(All<Hero>(), h => Assert.True(Mathf.Abs(h.transform.position.x) < inside && Mathf.Abs(h.transform.position.z) < inside, h.name + " " + h.transform.position));
		}
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AReleaseBuildTakesNoDebugKeyToWinOrLose()
	{
		Level(3);
		// With DebugBuild off, the debug keys E and F must not win or lose the level.
		EngineHost.DebugBuild = false;
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetCurrentWave() == 1, 6f));
		Game.Press(KeyCode.E);
		Game.Press(KeyCode.F);
		Game.Wait(5f);
		Assert.False(GameManager.Instance.gameOver);
		Assert.False(Shown("LevelCompletePanel") || Shown("GameOverPanel"));
	}

	[Fact]
	public void ATimedWaveClearedBeforeItsClockBringsTheNextWaveOnce()
	{
		Level(3);
		// Changes the already loaded data for level 3's first wave before that wave starts: it
		// becomes timed, with a 12 s delay.
		GameplayData.Wave first = GameplayDataManager.Instance.GetGameplayData(Levels.FileName(3)).waves[0];
		first.timedDestroy = true;
		first.delay = 12f;
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetCurrentWave() == 1, 6f));
		// Its one enemy falls at once: the wave is cleared long before its clock runs out.
		WaveManager.Instance.GetAliveEnemies().Single().Die();
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetCurrentWave() == 2, 8f));
		// By this point the first wave's 12 s delay has passed, yet the game is not over and
		// enemies are still alive.
		Game.Wait(8f);
		Assert.False(GameManager.Instance.gameOver);
		Assert.NotEmpty(WaveManager.Instance.GetAliveEnemies());
	}

	[Fact]
	public void AWaveElementWithoutAPrefabIsSkippedFromTheStartToTheEnd()
	{
		Menu();
		// A level file naming a prefab the game does not hold: that element has no prefab.
		GameplayData data = GameplayDataManager.Instance.GetGameplayData(Levels.FileName(1));
		// Adds an element naming a missing prefab to the second wave of level 1.
		data.waves[1].waveElements.Add(new GameplayData.WaveElement { prefabPath = "Prefabs/Collectables/Missing" });
		Assert.True(Game.Tap("LevelButton01", "Click"));
		Assert.True(Game.Tap("LevelInfoPanel", "ShowBetOrContinue"));
		Game.Wait(1f);
		// Starts with no bet placed; the level must load and run to a win without errors.
		Assert.True(Game.Tap("LevelSelectPanel", "StartLevel"));
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "Game01", 10f));
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetCurrentWave() == 1, 8f));
		Game.Press(KeyCode.E);
		Assert.True(Game.RunUntil(() => Shown("LevelCompletePanel"), 6f));
		Game.Wait(2f);
		// The skipped element must leave the treasure percentage at 0.
		Assert.Contains("treasureLabel: 0%", Game.Screen());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void CandyBackFromThePoolAfterBlinkingAwayIsSeenAgain()
	{
		Level(3);
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetCurrentWave() == 1, 6f));
		Game.Wait(1f);
		// A snapshot of the first wave's collectables, used to spot pooled objects reused later.
		Collectable[] firstWave = WaveManager.Instance.spawnedCollectables.ToArray();
		// The wave's enemy falls: the candy left lying blinks and shrinks away.
		WaveManager.Instance.GetAliveEnemies().Single().Die();
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetCurrentWave() == 2, 8f));
		// An enemy of the next wave falls and drops candy from the same pool.
		WaveManager.Instance.GetAliveEnemies().First().Die();
		Game.Wait(0.6f);
		// After 0.6 s, any of those objects active again came back from the pool, and each must
		// show a full alpha of 1.
		Collectable[] back = firstWave.Where(c => c.gameObject.activeInHierarchy).ToArray();
		Assert.NotEmpty(back);
		Assert.All(back, c => Assert.Equal(1f, c.GetComponentInChildren<Billboard>().alpha));
	}

	[Fact]
	public void BetThresholdsFromTheConfigurationHoldOnADeviceWithCommaDecimals()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// Switches to a culture that writes decimals with a comma. The finally block restores the
		// original culture even if an assertion fails.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
		try
		{
			Menu();
			StoreService.Instance.AddCurrency(200);
			Assert.True(Game.Tap("LevelButton01", "Click"));
			Assert.True(Game.Tap("LevelInfoPanel", "ShowBetOrContinue"));
			// Thresholds 100, 100^1.05 (126) and 126^1.05 (161): a bet of 120 wins one companion more.
			BetManager.Instance.SetCurrentBet(120);
			Assert.Equal(120, BetManager.Instance.GetCurrentBet());
			Assert.Equal(11, BetManager.Instance.GetCompanionTarget());
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AScoreJumpingPastTwoThresholdsAwardsBothStars()
	{
		Level(1);
		Game.Press(KeyCode.E);
		Assert.True(Game.RunUntil(() => Shown("LevelCompletePanel"), 6f));
		LevelCompletePanel panel = (LevelCompletePanel)HUDManager.Instance.levelCompletePanel;
		// Level 1 gives a star at 200 and a second at 400.
		panel.UpdateLevelScore(500f);
		Assert.True(panel.starSection.starArr[0].IsAwarded());
		Assert.True(panel.starSection.starArr[1].IsAwarded());
	}

	[Fact]
	public void AnOffScreenEnemysArrowSitsOnTheEdgeTheWayItPoints()
	{
		Level(1);
		Assert.True(Game.RunUntil(() => WaveManager.Instance.GetAliveEnemies().Length > 0, 10f));
		// The enemy walks off the screen's left side, above the middle.
		WaveManager.Instance.GetAliveEnemies()[0].cachedTransform.position = new Vector3(-40f, 0f, 10f);
		EngineHost.Step();
		// Exactly one indicator is visible, one with alpha above 0.
		OffScreenIndicator indicator = All<OffScreenIndicator>().Single(i => i.GetComponent<UISprite>().alpha > 0f);
		Vector3 at = indicator.transform.localPosition.normalized, points = indicator.transform.rotation * Vector3.right;
		// A dot product above 0.999 means the arrow points within about 2.6° of the line from
		// screen centre to its own position.
		Assert.True(Vector3.Dot(at, points) > 0.999f, at + " " + points);
		// Left half and upper half, matching the enemy's negative x and positive z.
		Assert.True(at.x < 0f && at.y > 0f);
	}
}
