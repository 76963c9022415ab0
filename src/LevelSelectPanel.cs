/*
 * Shows the level selection screen: picking a level button fills the info panel, caches that
 * level's energy cost and scene name, and may warn about low energy; StartLevel then spends that
 * cost and the current bet and loads the Loader scene. SelectLevel must run before StartLevel, or
 * the cost stays 0 and no scene name is stored.
 */
using UnityEngine;

public class LevelSelectPanel : GUIPanelBase
{
    public LevelInfoPanel levelInfoPanel;
    public NotEnoughEnergyPanel notEnoghEnergyPanel;

    private string selectedLevelSceneName;
    private int energyCost = 0;

    public void SelectLevel(LevelButton levelButton)
    {
        levelInfoPanel.SetLevelInfo(levelButton.gameplayData);
        energyCost = MonoSingleton<EnergyManager>.Instance.GetCostToPlay(levelButton.gameplayData.levelData.levelNumber);
        selectedLevelSceneName = levelButton.gameplayData.levelData.levelSceneName;
        levelInfoPanel.Activate();

        // The warning shows only when energy is short and the player has not turned this warning
        // off.
        if (!MonoSingleton<EnergyManager>.Instance.HasEnoughToPlay(levelButton.gameplayData.levelData.levelNumber) && !MonoSingleton<UserDataManager>.Instance.IsDontShowOption("NotEnoughZZZNoShow"))
        {
            notEnoghEnergyPanel.costToPlay = MonoSingleton<EnergyManager>.Instance.GetCostToPlay(levelButton.gameplayData.levelData.levelNumber);
            notEnoghEnergyPanel.Activate();
        }

    }

    /// <summary>
    /// Runs when the base class's move tween into the in position completes.
    /// </summary>
    protected override void OnActivate()
    {
        #region upsight
        MonoSingleton<UpsightService>.Instance.ReportEvent("level_select_opened", 1, "user_actions", "ui_flow", string.Empty);
        #endregion

        MonoSingleton<LevelSelectJukebox>.Instance.PopulateLevelList();
    }

    public void StartLevel()
    {
        MonoSingleton<BuffManager>.Instance.ClearActiveBuffs();

        MonoSingleton<EnergyManager>.Instance.RemoveEnergy(energyCost);

        MonoSingleton<StoreService>.Instance.SubstractCurrency(MonoSingleton<BetManager>.Instance.GetCurrentBet());
        
        PlayerPrefs.SetString("LevelToLoad", selectedLevelSceneName);
        Application.LoadLevel("Loader");
    }
}
