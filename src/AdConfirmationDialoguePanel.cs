using UnityEngine;

/// <summary>
/// Dialog of the Loader scene offering an ad, filled with ready-made texts (the amounts are
/// already formatted in).
/// </summary>
public class AdConfirmationDialoguePanel : ConfirmationDialoguePanel
{
	private string title;
	private string message;
	private string accept;
	private string reject;

	public void SetStrings(string title, string message, string accept, string reject)
	{
		this.title   = title;
		this.message = message;
		this.accept  = accept;
		this.reject  = reject;
	}

	protected override void UpdatePanelInfo()
	{
		titleLabel.text   = title;
		messageLabel.text = message;
		acceptLabel.text  = accept;
		rejectLabel.text  = reject;
	}
}
