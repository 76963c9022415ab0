/*
 * Defines the serializable save-data tree: UserData is the root and holds the lists, nested
 * progress, settings, identification and stats objects, and scalar totals. Each parameterless
 * constructor sets starting values, so a freshly built UserData has no null list or nested object.
 * Null values appear only in UserIdentification's three IDs, or where the seven-argument
 * LevelProgress constructor is given a null area.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class UserData {
	public DateTime lastSaveDate;
	public List<string> purchasedProductInventory;
	public List<string> dontShowOptions;
	public List<CharacterEquipment> characterEquipmentList;
	public List<CharacterLevel> characterLevelList;
	public GameProgress gameProgress;
	public GameSettings gameSettings;
	public UserIdentification userIdentification;
	public PlayerStats playerStats;
	/// <summary>
	/// Not assigned in the constructor, so it keeps the int default of 0.
	/// </summary>
	public int lastSelectedHeroIndex;
	public string leaderID;
	public int candyTotal;
	public int energyTotal;
	public bool firstPurchase;
	public bool askShowFTUE;
	public bool skipFTUE;
	/// <summary>
	/// Initialised at its declaration rather than in the constructor. Field initialisers run before
	/// the constructor body, so every new UserData still gets an empty list.
	/// </summary>
	public List<string> FTUEMessagesShown = new List<string>();

	public UserData() {
		lastSaveDate = default(DateTime);
		purchasedProductInventory = new List<string> ();
		characterEquipmentList = new List<CharacterEquipment> ();
		characterLevelList = new List<CharacterLevel>();
		dontShowOptions = new List<string> ();
		gameProgress = new GameProgress ();
		gameSettings = new GameSettings ();
		userIdentification = new UserIdentification ();
		playerStats = new PlayerStats ();
		leaderID = "Pal1";
		candyTotal = 0;
		energyTotal = 0;
		firstPurchase = false;
		// A new profile starts with askShowFTUE true and skipFTUE false.
		askShowFTUE = true;
		skipFTUE = false;
	}

}

[Serializable]
public class LevelProgress {
    public int levelNumber;
    public string levelArea;
    public int starsCollected;
    public int highScore;
    public int treasureCollected;
    public int ghostsCollected;
    public int bestBet;

    public LevelProgress() {
        this.levelNumber = 0;
        this.levelArea = string.Empty;
        this.starsCollected = 0;
        this.highScore = 0;
        this.treasureCollected = 0;
        this.ghostsCollected = 0;
        // Starts at int.MinValue rather than 0, unlike the other counters, so any recorded int
        // compares greater than or equal to it.
        this.bestBet = int.MinValue;
    }

    public LevelProgress(int levelNumber) {
        this.levelNumber = levelNumber;
        this.starsCollected = 0;
        this.levelArea = string.Empty;
        this.highScore = 0;
        this.treasureCollected = 0;
        this.ghostsCollected = 0;
        this.bestBet = int.MinValue;
    }

    /// <summary>
    /// Copies every argument as given, with no checks, so levelArea can be null here, whereas the
    /// other two constructors set it to an empty string.
    /// </summary>
    public LevelProgress(int levelNumber, string levelArea, int starsCollected, int highScore, int treasureCollected, int ghostsCollected, int bestBet) {
        this.levelNumber = levelNumber;
        this.levelArea = levelArea;
        this.starsCollected = starsCollected;
        this.highScore = highScore;
        this.treasureCollected = treasureCollected;
        this.ghostsCollected = ghostsCollected;
        this.bestBet = bestBet;
    }
}
[Serializable]
public class GameProgress {
    public List<LevelProgress> levelProgressList;
    public int lastUnlockedLevel;
    public bool tutorialShown;

    public GameProgress() {
        this.levelProgressList = new List<LevelProgress>();
        // Starts at 1 rather than 0, while tutorialShown keeps its default of false.
        this.lastUnlockedLevel = 1;
    }
}

[Serializable]
public class GameSettings {
    public bool musicActivated;
    public bool sfxActivated;
    public EControlScheme controlScheme;

    public GameSettings() {
        this.musicActivated = true;
        this.sfxActivated = true;
        this.controlScheme = EControlScheme.SWIPE;
    }
}

[Serializable]
public class UserIdentification {
    public string googlePlayID;
    public string gameCenterID;
    public string facebookID;

    public UserIdentification()
    {
        // The IDs start as null, not empty strings, so a test for "no ID" must check for null.
        this.googlePlayID = null;
        this.gameCenterID = null;
        this.facebookID = null;
    }
}

[Serializable]
public class PlayerStats {
    public int candyCollected;
    public int candySpent;

    public PlayerStats() {
        candyCollected = 0;
        candySpent = 0;
    }
}

[Serializable]
public class CharacterLevel {
    public string characterID;
    public int level;

    public CharacterLevel() {
        characterID = string.Empty;
        level = 0;
    }

    public CharacterLevel(string characterID, int level) {
        this.characterID = characterID;
        this.level = level;
    }
}
