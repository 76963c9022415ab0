using UnityEngine;

/// <summary>
/// One-button message box. Its texts are localization keys (SetStringKeys) or ready-made texts
/// (SetStringTexts); the labels are written at once and again each time the panel animates in.
/// </summary>
public class AlertPanel : GUIPanelBase
{
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UILabel okLabel;

	private string title;
	private string message;
	private string ok;
	private bool literalTexts;

	/// <summary>
	/// The message text this panel wrote last; a host panel may replace it with a formatted one
	/// (NotEnoughEnergyPanel), which is then left alone.
	/// </summary>
	private string writtenMessage;

	/// <summary>
	/// Sets the panel's texts from localization keys.
	/// </summary>
	public void SetStringKeys(string titleKey, string messageKey, string okKey)
	{
		SetTexts(titleKey, messageKey, okKey, false);
	}

	/// <summary>
	/// Sets the panel's texts as they are, without localization.
	/// </summary>
	public void SetStringTexts(string title, string message, string ok)
	{
		SetTexts(title, message, ok, true);
	}

	private void SetTexts(string title, string message, string ok, bool literalTexts)
	{
		this.title = title;
		this.message = message;
		this.ok = ok;
		this.literalTexts = literalTexts;

		WriteLabels(true);
	}

	protected override void UpdatePanelInfo()
	{
		WriteLabels(messageLabel.text == writtenMessage);
	}

	private void WriteLabels(bool writeMessage)
	{
		titleLabel.text = GetText(title);
		okLabel.text = GetText(ok);

		if (writeMessage)
		{
			writtenMessage = GetText(message);
			messageLabel.text = writtenMessage;
		}
	}

	private string GetText(string text)
	{
		return literalTexts ? text : Language.Get(text);
	}
}
