// Plain stand-in for the game's SMS share wrapper: no messaging here, the message is only noted.
public class SMSService : MonoSingleton<SMSService>
{
	/// <summary>
	/// The last message the game asked to share.
	/// </summary>
	public string lastMessage { get; private set; }

	public void Share(string message)
	{
		lastMessage = message;
	}
}
