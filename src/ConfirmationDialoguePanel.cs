using UnityEngine;

/// <summary>
/// Two-button dialog. The texts are localization keys, resolved each time the panel animates in;
/// each button calls its delegate, or just closes the dialog when the delegate is null.
/// </summary>
public class ConfirmationDialoguePanel : GUIPanelBase
{
	//
	// Set in code
	//

	[System.NonSerialized]
	public SimpleDelegate acceptDelegate;
	[System.NonSerialized]
	public SimpleDelegate rejectDelegate;

	//
	// Inspector vars
	//

	public UILabel titleLabel;
	public UILabel messageLabel;
	public UILabel acceptLabel;
	public UILabel rejectLabel;

	protected string titleKey;
	protected string messageKey;
	protected string acceptKey;
	protected string rejectKey;

	/// <summary>
	/// Sets the panel's info using the provided localization keys.
	/// </summary>
	public void SetStringKeys(string titleKey, string messageKey, string acceptKey, string rejectKey)
	{
		this.titleKey   = titleKey;
		this.messageKey = messageKey;
		this.acceptKey  = acceptKey;
		this.rejectKey  = rejectKey;
	}

	protected override void UpdatePanelInfo()
	{
		titleLabel.text   = Language.Get(titleKey);
		messageLabel.text = Language.Get(messageKey);
		acceptLabel.text  = Language.Get(acceptKey);
		rejectLabel.text  = Language.Get(rejectKey);
	}

	/// <summary>
	/// Accept button.
	/// </summary>
	public void Accept()
	{
		if (acceptDelegate != null)
		{
			acceptDelegate();
		}
		else
		{
			Deactivate();
		}
	}

	/// <summary>
	/// Reject button.
	/// </summary>
	public void Reject()
	{
		if (rejectDelegate != null)
		{
			rejectDelegate();
		}
		else
		{
			Deactivate();
		}
	}
}
