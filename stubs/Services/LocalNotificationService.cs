// Plain stand-in for the game's local notification wrapper: no notification centre here, calls do nothing.
public class LocalNotificationService : MonoSingleton<LocalNotificationService>
{
	public void ScheduleLocalNotification(string message, int seconds)
	{
	}

	public void CancelScheduledNotifications()
	{
	}
}
