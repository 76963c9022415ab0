/*
 * Keeps the player's save data in memory and persists it. Each mutator edits the single UserData
 * object, and most then call Save, which writes it as JSON, encrypted, into PlayerPrefs. Init
 * restores the local copy and then requests the server copy. When the reply arrives, MergeUserData
 * keeps the newer copy as the base and folds in purchases, equipment, levels, ids and counters
 * from the other. Pausing and quitting push the current state to the server, and setters that skip
 * Save rely on a later Save to persist.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using SnakeStore;
using System.Collections.Generic;
using Newtonsoft.Json;


public class UserDataManager : MonoSingleton<UserDataManager>
{
	private UserData userData;
	private GameProgress gameProgress;
	
	/// <summary>
	/// userData is created before RestoreUserData so LoadFromServer can read its identification
	/// even when nothing is stored. It is created again afterwards in case deserialization produced
	/// null.
	/// </summary>
	public override void Init(){

        userData = new UserData();	

        RestoreUserData();	
		
		if(userData == null){
			userData = new UserData();
		}
    }

    /// <summary>
    /// Unity passes true when the app is paused or sent to the background; the state is then saved
    /// locally and posted to the server.
    /// </summary>
    private void OnApplicationPause(bool loseFocus)
    {
        if (loseFocus)
        {
            Debug.Log("On Application Pause");
            MonoSingleton<UserDataManager>.Instance.SaveToServer();
        }
    }

    protected override void OnApplicationQuit()
    {
        if (this.userData != null)
        {
            Debug.Log("On Application Quit");
            MonoSingleton<UserDataManager>.Instance.SaveToServer();
        }
        base.OnApplicationQuit();
    }

    public List<string> GetPurchasedProductsList(){
		return userData.purchasedProductInventory;
	}

	/// <summary>
	/// There is no duplicate check, so the same id can be stored twice.
	/// </summary>
	public void AddPurchasedProduct(string productId){
		userData.purchasedProductInventory.Add(productId);
		Save();
	}
	
	/// <summary>
	/// Entries with an empty characterID are ignored. An existing entry for the same character is
	/// replaced wholesale; otherwise the new one is appended. Both paths save.
	/// </summary>
	public void AddOrUpdateCharacterEquipment(CharacterEquipment newCharacterEquipment){
			if(!string.IsNullOrEmpty(newCharacterEquipment.characterID)){
				for(int i = 0; i < userData.characterEquipmentList.Count; i++){
					if(userData.characterEquipmentList[i].characterID == newCharacterEquipment.characterID){
						userData.characterEquipmentList[i] = newCharacterEquipment;
						Save();
						return;
					} 
				}
				userData.characterEquipmentList.Add(newCharacterEquipment);
				Save();
			}
	}
	
	/// <summary>
	/// A stored level never drops: an existing entry keeps the higher of the stored and given
	/// values, so stored 5 and given 3 stays 5. Unknown heroes are appended with the given level.
	/// </summary>
	public void AddOrUpdateCharacterLevel(string heroID, int level){
		for(int i = 0; i < userData.characterLevelList.Count; i++){
			if(userData.characterLevelList[i].characterID == heroID){
				userData.characterLevelList[i] = new CharacterLevel(heroID, Mathf.Max(userData.characterLevelList[i].level, level));
				Save();
				return;
			} 
		}
		userData.characterLevelList.Add(new CharacterLevel(heroID, level));
		Save();
	}

	/// <summary>
	/// Heroes without an entry report level 1.
	/// </summary>
	public int GetHeroLevel(string heroID){
		for(int i = 0; i < userData.characterLevelList.Count; i++){
			if(userData.characterLevelList[i].characterID == heroID){
				return userData.characterLevelList[i].level;
			} 
		}
		return 1;
	}

	public List<CharacterEquipment> GetEquipmentList(){
		return userData.characterEquipmentList;
	}

	/// <summary>
	/// Unknown characters get a fresh CharacterEquipment that is not stored; changes to it persist
	/// only through AddOrUpdateCharacterEquipment.
	/// </summary>
	public CharacterEquipment GetEquipment(string palID){
		foreach (var item in userData.characterEquipmentList) {
			if(item.characterID == palID){
				return item;
			}
		}
		return new CharacterEquipment(palID);
	}

	/// <summary>
	/// Does not call Save, so the removal is written only by the next Save.
	/// </summary>
	public void RemovePurchasedProduct(string productId){
		userData.purchasedProductInventory.Remove(productId);
	}
	
	public bool HasPurchasedProduct(string productId){
		return userData.purchasedProductInventory.Contains(productId);
	}

	public int GetLastSelectedHeroIndex(){
		return userData.lastSelectedHeroIndex;
	}


	/// <summary>
	/// Stamps lastSaveDate with the local clock before serializing; MergeUserData compares this
	/// stamp to pick the newer copy. The JSON is stored under the UserData key, encrypted with the
	/// configuration password, and then flushed to disk.
	/// </summary>
	public void Save(){
		userData.lastSaveDate = DateTime.Now;

        string userDataSerialized = SerializeUserData();

        if (null != userDataSerialized)
        {
            SecurePlayerPrefs.SetString("UserData", userDataSerialized, MonoSingleton<ConfigurationManager>.Instance.GetPassword());
            PlayerPrefs.Save();
        }
	}
	
	/// <summary>
	/// Does not call Save; the value is written by the next Save.
	/// </summary>
	public void SetCurrency(int newCurrency){
		userData.candyTotal = newCurrency;
	}

	public void SetEnergy(int newEnergy){
		userData.energyTotal = newEnergy;
		Save();
	}

	public int GetCurrency(){
		return userData.candyTotal;
	}
	
	/// <summary>
	/// A negative stored total reads as 0.
	/// </summary>
	public int GetEnergy(){
		return Mathf.Max(0, userData.energyTotal);
	}

	/// <summary>
	/// levelProgressList is indexed by level number, and an existing entry keeps the best of each
	/// stat. For a number past the end, default entries fill the gap first so the index still
	/// equals the level. With 2 entries and levelNumber 5, defaults for 2, 3 and 4 are added, then
	/// level 5 lands at index 5.
	/// </summary>
	public void SetLevelProgress(int levelNumber, string levelArea, int starsCollected, int score, int treasureCollected, int ghostsCollected, int bestBet){
		// If has the key overwrite, keeping the best values
		if(levelNumber < userData.gameProgress.levelProgressList.Count){
			LevelProgress lp = userData.gameProgress.levelProgressList[levelNumber];
			userData.gameProgress.levelProgressList[levelNumber] = new LevelProgress(
				levelNumber,
				levelArea,
				Mathf.Max(lp.starsCollected, starsCollected),
				Mathf.Max(lp.highScore, score),
				Mathf.Max(lp.treasureCollected, treasureCollected),
				Mathf.Max(lp.ghostsCollected, ghostsCollected),
				Mathf.Max(lp.bestBet, bestBet));
		}
		// If not add a new level progress with the extras filled with the default progress
		else {
			for (int i = userData.gameProgress.levelProgressList.Count; i <= levelNumber - 1; i++) {
				userData.gameProgress.levelProgressList.Add(new LevelProgress(i));
			}
            userData.gameProgress.levelProgressList.Add(new LevelProgress(levelNumber, levelArea, starsCollected, score, treasureCollected, ghostsCollected, bestBet));
		}
		Save();
	}
	
	/// <summary>
	/// Each key is stored once; none of the FTUE methods call Save.
	/// </summary>
	public void MarkFTUEDone(string ftueKey){
		if(!userData.FTUEMessagesShown.Contains(ftueKey)){
			userData.FTUEMessagesShown.Add(ftueKey);
		}
	}
	
	public bool IsFTUEDone(string ftueKey){
		return userData.FTUEMessagesShown.Contains(ftueKey);
	}
	
	public void ResetFTUE(){
		userData.FTUEMessagesShown = new List<string>();
	}
	
	public bool HasFTUEStarted(){
		return userData.FTUEMessagesShown.Count > 0;
	}

	/// <summary>
	/// Levels beyond the list get a default LevelProgress that is not stored.
	/// </summary>
	public LevelProgress GetLevelProgress(int levelNumber){
		if(levelNumber < userData.gameProgress.levelProgressList.Count){
			return userData.gameProgress.levelProgressList[levelNumber];
		}
		else {
			return new LevelProgress(levelNumber);
		}
	}

	public List<LevelProgress> GetLevelProgressList(){
		return userData.gameProgress.levelProgressList;
	}
	
	public bool HasLevelProgress(int levelNumber){
		return levelNumber < userData.gameProgress.levelProgressList.Count;
	}

	/// <summary>
	/// The unlocked level never decreases.
	/// </summary>
	public void SetUnlockedLevel(int levelNumber){
		userData.gameProgress.lastUnlockedLevel = Mathf.Max(userData.gameProgress.lastUnlockedLevel, levelNumber);
		Save();
	}
	
	/// <summary>
	/// Levels 1 and below are always unlocked. With lastUnlockedLevel 4, levels 2 to 4 are unlocked
	/// but 5 is not.
	/// </summary>
	public bool IsLevelUnlocked(int levelNumber){
		if(levelNumber <= 1){
			return true;
		}
		if(levelNumber <= userData.gameProgress.lastUnlockedLevel){
			return true;
		}
		return false;
	}

	public int GetLastUnlockedLevel(){
		return userData.gameProgress.lastUnlockedLevel;
	}

	public void SaveDontShowOption(string key){
		if(!userData.dontShowOptions.Contains(key))
		{
			userData.dontShowOptions.Add(key);
			Save();
		}
	}

	public bool IsDontShowOption(string key){
		if(userData.dontShowOptions.Contains(key)){
			return true;
		}
		return false;
	}

	public void SetControlScheme(EControlScheme controlScheme){
		userData.gameSettings.controlScheme = controlScheme;
		Save();
	}

	public EControlScheme GetControlScheme(){
		return userData.gameSettings.controlScheme;
	}

	public void SetUserIdentifier(string id){
		userData.userIdentification.googlePlayID = id;
		Save();
	}

	public void SetFacebookIdentifier(string id){
		userData.userIdentification.facebookID = id;
		Save();
	}

	/// <summary>
	/// Once the total reaches 50000, the achievement is reported on every call, not only on the
	/// call that crosses the threshold.
	/// </summary>
	public void IncrementCandySpent(int count){
		userData.playerStats.candySpent += count;
		if(GetCandySpent() >= 50000){
			MonoSingleton<AchievementManager>.Instance.ReportUnlockedAchievement(EAchivement.SPEND_50000_CANDY);
		}
		Save();
	}
	
	/// <summary>
	/// The two thresholds are checked independently, so a total of 1000000 or more reports both
	/// achievements on each call.
	/// </summary>
	public void IncrementCandyCollected(int count){
		userData.playerStats.candyCollected += count;
		if(GetCandyCollected() >= 100000){
			MonoSingleton<AchievementManager>.Instance.ReportUnlockedAchievement(EAchivement.COLLECT_100000_CANDY);
		}
		if(GetCandyCollected() >= 1000000){
			MonoSingleton<AchievementManager>.Instance.ReportUnlockedAchievement(EAchivement.COLLECT_1000000_CANDY);
		}
		Save();
	}

	public int GetCandySpent(){
		return userData.playerStats.candySpent;
	}

	public int GetCandyCollected(){
		return userData.playerStats.candyCollected;
	}

    /// <summary>
    /// Saves locally first, which refreshes lastSaveDate, then posts the full save JSON. The
    /// coroutine only waits for completion and does not read the response.
    /// </summary>
    public void SaveToServer()
    {
        Save();

        string url = @"https://contentapi.example/json/oneway/SnakeStatus";
        string savestate = SerializeUserData();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        byte[] body = Encoding.UTF8.GetBytes(savestate);

        WWW www = new WWW(url, body, headers);
        StartCoroutine(WaitForRequest(www));
    }

    private IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
    }

    /// <summary>
    /// Sends only the identification JSON; WaitForSavestateRequest handles the reply.
    /// </summary>
    public void LoadFromServer()
    {
        Debug.Log("Loading from server");

        string url = @"https://contentapi.example/json/oneway/GetSnakeStatus";
        string userid = SerializeUserIdentification();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        byte[] body = Encoding.UTF8.GetBytes(userid);

        WWW www = new WWW(url, body, headers);
        StartCoroutine(WaitForSavestateRequest(www));
    }

    private IEnumerator WaitForSavestateRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            Debug.Log("WWW OK!: " + www.text);

            UserData deserializedUserData = DeserializeUserData(www.text);

            // Both branches merge, because MergeUserData itself picks the newer copy by
            // lastSaveDate. The merged result is then saved locally.
            if (deserializedUserData.lastSaveDate >= userData.lastSaveDate){
                Debug.Log("Using stored userdata");
                MergeUserData(deserializedUserData);
            }
            else {
                Debug.Log("Merged user data with server data.");
                MergeUserData(deserializedUserData);
            }
            Save();
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    /// <summary>
    /// When nothing is stored locally, the UserData created in Init is kept; the server request is
    /// sent either way.
    /// </summary>
    private void RestoreUserData()
    {
        if (SecurePlayerPrefs.HasKey("UserData"))
        {
            userData = DeserializeUserData(SecurePlayerPrefs.GetString("UserData", MonoSingleton<ConfigurationManager>.Instance.GetPassword()));
            Debug.Log("Restored userdata: " + SerializeUserData());
        }

        Debug.Log("UserData Restored");

        LoadFromServer();
    }

    private string SerializeUserData()
    {
        string serialized = JsonConvert.SerializeObject(userData);
        return serialized;
    }

    /// <summary>
    /// On malformed JSON the error is logged and a fresh UserData is returned, so callers get
    /// defaults instead of an exception.
    /// </summary>
    private UserData DeserializeUserData(string userDatajson)
    {
        UserData deserializedUserData = new UserData();

        try
        {
            deserializedUserData = JsonConvert.DeserializeObject<UserData>(userDatajson);
        }
        catch (Exception e)
        {
            Debug.LogError("There was an error when deserializing the userdata json");
            Debug.LogError(e);
        }

        return deserializedUserData;
    }

    /// <summary>
    /// Replaces the in-memory data without merging or saving.
    /// </summary>
    public void DeserializeAndRestoreUserData(string userDatajson)
    {
        userData = DeserializeUserData(userDatajson);
    }

    public string SerializeUserIdentification()
    {
        string serialized = JsonConvert.SerializeObject(userData.userIdentification);
        return serialized;
    }

    public void SetLeaderID(string newID)
    {
        userData.leaderID = newID;
        Save();
    }

    public string GetLeaderID()
    {
        return userData.leaderID;
    }

    /// <summary>
    /// Clears equipment, options, progress, settings, stats and FTUE state. Purchases, character
    /// levels, identification and firstPurchase are kept. SaveToServer already saves locally before
    /// posting.
    /// </summary>
    public void ResetProgress()
    {
        userData.characterEquipmentList = new List<CharacterEquipment>();
        userData.dontShowOptions = new List<string>();
        userData.gameProgress = new GameProgress();
        userData.gameSettings = new GameSettings();
        userData.playerStats = new PlayerStats();
        Debug.Log("Reset Progress");
        Debug.Log(userData.gameProgress.lastUnlockedLevel);
        ResetFTUE();
        SaveToServer();
        Save();
    }

    public void SetFirstPurchase()
    {
        userData.firstPurchase = true;
        Save();
    }

    public bool HasDoneFirstPurchase()
    {
        return userData.firstPurchase;
    }

    /// <summary>
    /// Sums highScore across every level entry, including default gap entries.
    /// </summary>
    public int GetTotalPlayerScore()
    {
        int score = 0;
        foreach (LevelProgress levelProgress in userData.gameProgress.levelProgressList)
        {
            score += levelProgress.highScore;
        }
        return score;
    }

    /// <summary>
    /// Matches by characterID only.
    /// </summary>
    public bool HasCharacterEquipment(CharacterEquipment characterEquipment)
    {
        foreach (CharacterEquipment charEquip in userData.characterEquipmentList)
        {
            if (charEquip.characterID == characterEquipment.characterID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Merges the given userdata with the current one
    /// </summary>
    /// <param name='otherUserData'>
    /// Other user data.
    /// </param>
    public void MergeUserData(UserData otherUserData)
    {

        UserData oldUserData;

        // The copy with the later or equal lastSaveDate becomes userData, so a tie favours the
        // incoming copy. The other copy only contributes through the steps below.
        if (otherUserData.lastSaveDate >= userData.lastSaveDate)
        {
            oldUserData = userData;
            userData = otherUserData;
        }
        else
        {
            oldUserData = otherUserData;
        }

        // Purchases are combined without duplicates.
        foreach (string otherPurchasedProduct in oldUserData.purchasedProductInventory)
        {
            if (!userData.purchasedProductInventory.Contains(otherPurchasedProduct))
            {
                userData.purchasedProductInventory.Add(otherPurchasedProduct);
            }
        }

        // Equipment from the old copy is added only for characters the newer copy lacks, and each
        // addition saves.
        foreach (CharacterEquipment otherCharacterEquipment in oldUserData.characterEquipmentList)
        {
            if (!HasCharacterEquipment(otherCharacterEquipment))
            {
                AddOrUpdateCharacterEquipment(otherCharacterEquipment);
            }
        }

        // Keeps the higher level per hero and saves on each call.
        foreach (CharacterLevel otherCharacterLevel in oldUserData.characterLevelList)
        {
            AddOrUpdateCharacterLevel(otherCharacterLevel.characterID, otherCharacterLevel.level);
        }

        // Non-empty ids from the old copy overwrite those in the newer copy.
        if (!string.IsNullOrEmpty(oldUserData.userIdentification.facebookID))
        {
            userData.userIdentification.facebookID = oldUserData.userIdentification.facebookID;
        }

        if (!string.IsNullOrEmpty(oldUserData.userIdentification.gameCenterID))
        {
            userData.userIdentification.gameCenterID = oldUserData.userIdentification.gameCenterID;
        }

        if (!string.IsNullOrEmpty(oldUserData.userIdentification.googlePlayID))
        {
            userData.userIdentification.googlePlayID = oldUserData.userIdentification.googlePlayID;
        }

        // Level progress is taken wholesale from whichever copy has more entries; it is not merged
        // per level.
        if (oldUserData.gameProgress.levelProgressList.Count > userData.gameProgress.levelProgressList.Count)
        {
            userData.gameProgress.levelProgressList = oldUserData.gameProgress.levelProgressList;
        }

        // The unlocked level and both candy counters keep the maximum of the two copies. Each flag
        // becomes true if either copy set it.
        userData.gameProgress.lastUnlockedLevel = Mathf.Max(userData.gameProgress.lastUnlockedLevel, oldUserData.gameProgress.lastUnlockedLevel);

        if (userData.playerStats.candyCollected < oldUserData.playerStats.candyCollected)
        {
            userData.playerStats.candyCollected = oldUserData.playerStats.candyCollected;
        }

        if (userData.playerStats.candySpent < oldUserData.playerStats.candySpent)
        {
            userData.playerStats.candySpent = oldUserData.playerStats.candySpent;
        }

        if (oldUserData.firstPurchase)
        {
            userData.firstPurchase = true;
        }

        if (oldUserData.askShowFTUE)
        {
            userData.askShowFTUE = true;
        }

        if (oldUserData.skipFTUE)
        {
            userData.skipFTUE = true;
        }
    }
}
