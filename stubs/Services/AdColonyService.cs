// Plain stand-in for the game's AdColony wrapper: no ad network here, so no video is ever available.
public class AdColonyService : MonoSingleton<AdColonyService>
{
	public enum EAdColonyResult
	{
		SUCCESS,
		VIDEO_UNAVAILABLE
	}

	public bool IsV4VCAvailable()
	{
		return false;
	}

	public int GetV4VCAmount()
	{
		return 0;
	}

	public void ShowV4VCAd()
	{
		EventManager<EAdColonyResult>.Broadcast("DORVERO.SERVICES_ADCOLONY_RESULT", EAdColonyResult.VIDEO_UNAVAILABLE, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
