/*
 * Drives the reset-progress flow: Init configures a yes/no dialogue and a follow-up alert with
 * localization keys, and hooks the dialogue's accept and reject delegates. Showing the dialogue
 * reports an analytics event. Accepting tells the settings panel to reset progress, closes the
 * dialogue and opens the alert, while rejecting only closes the dialogue.
 */
using UnityEngine;

public class ResetConfirmationPanel : GUIPanelBase
{
    public SettingsPanel settingsPanel;
    public ConfirmationDialoguePanel resetDialoguePanel;
    public AlertPanel resetAlertPanel;
        

    /// <summary>
    /// Sets the localization keys and callbacks of the dialogue panels.
    /// </summary>
    public override void Init ()
    {
        resetDialoguePanel.SetStringKeys("SETTINGS_RESET_PROGRESS", "SETTINGS_RESET_PROGRESS_DIALOGUE", "MISC_BUTTON_SELECTION_YES", "MISC_BUTTON_SELECTION_NO");
        resetAlertPanel.SetStringKeys("SETTINGS_RESET_PROGRESS", "SETTINGS_RESET_PROGRESS_DONE", "MISC_BUTTON_SELECTION_OK");

        // Init must run first so the dialogue's accept and reject buttons reach this panel.
        resetDialoguePanel.acceptDelegate = AcceptReset;
        resetDialoguePanel.rejectDelegate = RejectReset;
    }



    public void ShowResettingDialogue ()
    {
        // Report dialogue shown
        UpsightService.Instance.ReportEvent("reset_progress_shown", 1, "user_actions", "ui_flow", "alerts");
        resetDialoguePanel.Activate();
    }


    private void HideResettingDialogue ()
    {
        resetDialoguePanel.Deactivate();
    }



    private void AcceptReset ()
    {
        // Delete all user data
        settingsPanel.ResetProgress();

        HideResettingDialogue();
        resetAlertPanel.Activate();
    }

    private void RejectReset ()
    {
        HideResettingDialogue();
    }

    private void AcceptResetAlert ()
    {
        resetAlertPanel.Deactivate();
    }

}
