// Stand-in for the Upsight analytics/push SDK: sends nothing, only notes the custom events reported; raises no event by itself.
#pragma warning disable CS0067 // events the real service raises; this stand-in never does
using System;
using System.Collections.Generic;

public enum UpsightLogLevel
{
	Info
}

public enum UpsightAndroidPurchaseResolution
{
	UpsightPurchaseResolutionVerified
}

public class UpsightPurchase
{
}

public class UpsightReward
{
}

public static class Upsight
{
	public static void init(string appToken, string appSecret, string gcmProjectNumber)
	{
	}

	public static void requestAppOpen()
	{
	}

	public static void setLogLevel(UpsightLogLevel level)
	{
	}

	public static void registerForPushNotifications()
	{
	}

	public static void sendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions)
	{
	}

	/// <summary>
	/// TEST ONLY: the custom events reported (as JSON), oldest first.
	/// </summary>
	public static readonly List<string> reportedEvents = new List<string>();

	public static void reportCustomEvent(Dictionary<string, object> properties)
	{
		reportedEvents.Add(MiniJSON.Json.Serialize(properties));
	}

	public static void trackInAppPurchase(string sku, int quantity, UpsightAndroidPurchaseResolution resolution, double price, string orderId, string store)
	{
	}
}

public static class UpsightManager
{
	public static event Action<Dictionary<string, object>> openRequestSucceededEvent;
	public static event Action<string> openRequestFailedEvent;
	public static event Action<string> contentWillDisplayEvent;
	public static event Action<string> contentDidDisplayEvent;
	public static event Action<string> contentRequestLoadedEvent;
	public static event Action<string, string> contentRequestFailedEvent;
	public static event Action<string> contentPreloadSucceededEvent;
	public static event Action<string, string> contentPreloadFailedEvent;
	public static event Action<int> badgeCountRequestSucceededEvent;
	public static event Action<string> badgeCountRequestFailedEvent;
	public static event Action trackInAppPurchaseSucceededEvent;
	public static event Action<string> trackInAppPurchaseFailedEvent;
	public static event Action reportCustomEventSucceededEvent;
	public static event Action<string> reportCustomEventFailedEvent;
	public static event Action<string, string> contentDismissedEvent;
	public static event Action<UpsightPurchase> makePurchaseEvent;
	public static event Action<Dictionary<string, object>> dataOptInEvent;
	public static event Action<UpsightReward> unlockedRewardEvent;
	public static event Action<string, string, string> pushNotificationWithContentReceivedEvent;
	public static event Action<string> pushNotificationWithUrlReceivedEvent;

	/// <summary>
	/// TEST ONLY: delivers a push notification carrying a URL, as the push service would. The game never calls it.
	/// </summary>
	public static void RaisePushNotificationWithUrl(string url)
	{
		if (pushNotificationWithUrlReceivedEvent != null)
		{
			pushNotificationWithUrlReceivedEvent(url);
		}
	}
}
