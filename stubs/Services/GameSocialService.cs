// Plain stand-in for the game's Google Play Games wrapper: the service is not available here, so never signed in and nothing is reported.
public class GameSocialService : MonoSingleton<GameSocialService>
{
	public void Login()
	{
	}

	public void Logout()
	{
	}

	public bool IsAuthenticated()
	{
		return false;
	}

	public void ShowAchievements()
	{
	}

	public void ShowLeaderboards()
	{
	}

	public void ReportScoreToLeaderboard(int score, string leaderboardId)
	{
	}

	public void ReportScoreToGeneralLeaderboard(int score)
	{
	}
}
