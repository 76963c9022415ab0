// Plain stand-in for the game's Facebook wrapper: Facebook is not available here, so log-in and sharing end in an error.
using System.Collections;

public class FacebookService : MonoSingleton<FacebookService>
{
	public enum EFBServiceResults
	{
		SUCCESS,
		CANCELLED,
		ERROR
	}

	private const string NotAvailable = "Facebook is not available";

	/// <summary>
	/// May run twice on one instance (MonoSingleton's Awake and Instance both call it): registers once.
	/// </summary>
	public override void Init()
	{
		EventManager.RemoveListener("DORVERO.SERVICES_FACEBOOK_LOGIN", LogIn);
		EventManager.AddListener("DORVERO.SERVICES_FACEBOOK_LOGIN", LogIn);
	}

	private void OnDestroy()
	{
		EventManager.RemoveListener("DORVERO.SERVICES_FACEBOOK_LOGIN", LogIn);
	}

	/// <summary>
	/// The log-in fails; the result is broadcast on the next frame, as a real log-in answers later.
	/// </summary>
	public void LogIn()
	{
		StartCoroutine(BroadcastLogInResult());
	}

	private IEnumerator BroadcastLogInResult()
	{
		yield return null;
		EventManager<EFBServiceResults, FBResult>.Broadcast("DORVERO.SERVICES_FACEBOOK_RESULT", EFBServiceResults.ERROR, new FBResult(null, NotAvailable), MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// The description of the last share the game asked for.
	/// </summary>
	public string lastShareDescription { get; private set; }

	public void Share(string toId, string link, string linkName, string linkCaption, string linkDescription, Facebook.FacebookDelegate callback)
	{
		lastShareDescription = linkDescription;
		if (callback != null)
		{
			callback(new FBResult(null, NotAvailable));
		}
	}

	public void ShareScreenshot(string message)
	{
	}
}
