/*
 * Warns the player that energy is short. Init sets the alert's keys, each refresh formats the body
 * with costToPlay, and activation shows a tutorial arrow at the energy button. Closing the panel
 * or opening the store hides all arrows and, if the toggle is on, saves the don't-show-again
 * choice.
 */
using UnityEngine;

public class NotEnoughEnergyPanel : GUIPanelBase {
    public AlertPanel alertPanel;
    public UIToggle dontShowAgainToggle;

    public int costToPlay;

    void OnEnable()
    {
		EventManager.AddListener("SNAKE.STORE_OPENED", OnStoreOpened);
    }

	void OnDisable()
	{
		EventManager.RemoveListener("SNAKE.STORE_OPENED", OnStoreOpened);
	}

    public override void Init()
    {
        alertPanel.SetStringKeys("NOT_ENOUGH_ENERGY_TITLE", "NOT_ENOUGH_ENERGY_BODY", "ALERT_OK_BUTTON");
    }

    protected override void UpdatePanelInfo()
    {
        // The body is overwritten after the base refresh, so costToPlay must be set before the
        // panel updates.
        base.UpdatePanelInfo();
        OverrideBody();
    }

    public void SaveDontShowAgain()
    {
        MonoSingleton<UserDataManager>.Instance.SaveDontShowOption("NotEnoughZZZNoShow");
    }

    protected override void OnActivate()
    {
        EventManager<ArrowPanel.EArrowPosition>.Broadcast("DORVERO.GAMEPLAY_SHOW_ARROW", ArrowPanel.EArrowPosition.ZZZ_BUTTON);
    }

    protected override void OnDeactivate()
    {
        HideEverything();
    }

    void OverrideBody()
    {
        alertPanel.messageLabel.text = string.Format(Language.Get("NOT_ENOUGH_ENERGY_BODY"), costToPlay);
    }

    void HideEverything()
    {
        if (dontShowAgainToggle.value)
        {
            SaveDontShowAgain();
        }
        
        EventManager.Broadcast("DORVERO.GAMEPLAY_HIDE_ALL_ARROWS");
    }

	void OnStoreOpened(){
		HideEverything();
		Deactivate(0);
	}
}
