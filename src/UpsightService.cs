/*
 * Wraps the Upsight SDK as a singleton. Start initializes the SDK with the Android credentials,
 * reports an app open and registers for push notifications, and every resume from pause repeats
 * the open and requests the game-restored placement. Callers request content by enum placement or
 * report nested custom events. SDK callbacks arrive through static events on UpsightManager, which
 * stay hooked while the component is enabled. Most handlers only log, but a push notification that
 * carries a URL is parsed, so that gift amounts in its query are granted through the store and
 * energy singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpsightService : MonoSingleton<UpsightService> {

	public string androidAppToken;
	public string androidAppSecret;
	public string gcmProjectNumber;
	public string iosAppToken;
	public string iosAppSecret;

	#region UNITY FUNCTIONS

	/// <summary>
	/// Init must come first, because the open request, the log level and the push registration all
	/// go to the SDK that it sets up.
	/// </summary>
	void Start(){
		Upsight.init(androidAppToken, androidAppSecret, gcmProjectNumber);
        Upsight.requestAppOpen();
		Upsight.setLogLevel(UpsightLogLevel.Info);
		Upsight.registerForPushNotifications();
	}

	/// <summary>
	/// Handlers are attached on enable and detached on disable, so a disabled or destroyed service
	/// stops getting SDK callbacks; every event added here needs a matching removal in OnDisable.
	/// </summary>
	void OnEnable(){
		UpsightManager.openRequestSucceededEvent += openRequestSucceededEvent;
		UpsightManager.openRequestFailedEvent += openRequestFailedEvent;
		UpsightManager.contentWillDisplayEvent += contentWillDisplayEvent;
		UpsightManager.contentDidDisplayEvent += contentDidDisplayEvent;
		UpsightManager.contentRequestLoadedEvent += contentRequestLoadedEvent;
		UpsightManager.contentRequestFailedEvent += contentRequestFailedEvent;
		UpsightManager.contentPreloadSucceededEvent += contentPreloadSucceededEvent;
		UpsightManager.contentPreloadFailedEvent += contentPreloadFailedEvent;
		UpsightManager.badgeCountRequestSucceededEvent += badgeCountRequestSucceededEvent;
		UpsightManager.badgeCountRequestFailedEvent += badgeCountRequestFailedEvent;
		UpsightManager.trackInAppPurchaseSucceededEvent += trackInAppPurchaseSucceededEvent;
		UpsightManager.trackInAppPurchaseFailedEvent += trackInAppPurchaseFailedEvent;
		UpsightManager.reportCustomEventSucceededEvent += reportCustomEventSucceededEvent;
		UpsightManager.reportCustomEventFailedEvent += reportCustomEventFailedEvent;
		UpsightManager.contentDismissedEvent += contentDismissedEvent;
		UpsightManager.makePurchaseEvent += makePurchaseEvent;
		UpsightManager.dataOptInEvent += dataOptInEvent;
		UpsightManager.unlockedRewardEvent += unlockedRewardEvent;
		UpsightManager.pushNotificationWithContentReceivedEvent += pushNotificationWithContentReceivedEvent;
		UpsightManager.pushNotificationWithUrlReceivedEvent += pushNotificationWithUrlReceivedEvent;
	}

	void OnDisable(){
		UpsightManager.openRequestSucceededEvent -= openRequestSucceededEvent;
		UpsightManager.openRequestFailedEvent -= openRequestFailedEvent;
		UpsightManager.contentWillDisplayEvent -= contentWillDisplayEvent;
		UpsightManager.contentDidDisplayEvent -= contentDidDisplayEvent;
		UpsightManager.contentRequestLoadedEvent -= contentRequestLoadedEvent;
		UpsightManager.contentRequestFailedEvent -= contentRequestFailedEvent;
		UpsightManager.contentPreloadSucceededEvent -= contentPreloadSucceededEvent;
		UpsightManager.contentPreloadFailedEvent -= contentPreloadFailedEvent;
		UpsightManager.badgeCountRequestSucceededEvent -= badgeCountRequestSucceededEvent;
		UpsightManager.badgeCountRequestFailedEvent -= badgeCountRequestFailedEvent;
		UpsightManager.trackInAppPurchaseSucceededEvent -= trackInAppPurchaseSucceededEvent;
		UpsightManager.trackInAppPurchaseFailedEvent -= trackInAppPurchaseFailedEvent;
		UpsightManager.reportCustomEventSucceededEvent -= reportCustomEventSucceededEvent;
		UpsightManager.reportCustomEventFailedEvent -= reportCustomEventFailedEvent;
		UpsightManager.contentDismissedEvent -= contentDismissedEvent;
		UpsightManager.makePurchaseEvent -= makePurchaseEvent;
		UpsightManager.dataOptInEvent -= dataOptInEvent;
		UpsightManager.unlockedRewardEvent -= unlockedRewardEvent;
		UpsightManager.pushNotificationWithContentReceivedEvent -= pushNotificationWithContentReceivedEvent;
		UpsightManager.pushNotificationWithUrlReceivedEvent -= pushNotificationWithUrlReceivedEvent;
	}

	/// <summary>
	/// A pauseStatus of false means the app is resuming, so a new open is reported and the restored
	/// placement is requested; going into pause does nothing.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if(!pauseStatus){
			Upsight.requestAppOpen();
            SendContentRequest(UpsightService.EPlacementLocation.GAME_RESTORED);
		}
	}

	#endregion

	#region UPSIGHT FUNCTIONS

    /// <summary>
    /// The placement name is the enum member's name in lower case, so LEVEL_COMPLETE is sent as
    /// level_complete.
    /// </summary>
    public void SendContentRequest(UpsightService.EPlacementLocation location){
        Debug.Log("Asking for a content request from Upsight in : "+PlacementEnumToString(location));
        Upsight.sendContentRequest(PlacementEnumToString(location), false, false, null);
    }

    /// <summary>
    /// Because this is an iterator, it does nothing unless it is run with StartCoroutine; it waits
    /// on the DorveroTools.WaitForRealSeconds coroutine and then sends the request.
    /// </summary>
    public IEnumerator SendContentRequestDelayed(UpsightService.EPlacementLocation location, float waitTime){
        yield return StartCoroutine(DorveroTools.WaitForRealSeconds(waitTime));
        SendContentRequest(location);
    }

	private string PlacementEnumToString(EPlacementLocation location){
		return location.ToString().ToLower();
	}

	#endregion
	
	#region EVENT HANDLING

	/// <summary>
	/// MiniJSON turns the dictionary back into JSON text so that the log shows all of its contents.
	/// </summary>
	private void openRequestSucceededEvent(Dictionary<string, object> dict){
		Debug.Log("openRequestSucceededEvent: " + MiniJSON.Json.Serialize(dict));
	}

	private void openRequestFailedEvent(string error){
		Debug.Log("openRequestFailedEvent: " + error);
	}

	private void contentWillDisplayEvent(string placementID){
		Debug.Log("contentWillDisplayEvent: " + placementID);
	}

	private void contentDidDisplayEvent(string placementID){
		Debug.Log("contentDidDisplay: " + placementID);
	}

	private void contentRequestLoadedEvent(string placement){
		Debug.Log("contentRequestLoadedEvent: " + placement);
	}

	private void contentRequestFailedEvent(string placement, string error){
		Debug.Log(string.Format("contentRequestFailedEvent. placement: {0}, error: {1}", placement, error));
	}

	private void contentPreloadSucceededEvent(string placement){
		Debug.Log("contentPreloadSucceededEvent: " + placement);
	}

	private void contentPreloadFailedEvent(string placement, string error){
		Debug.Log(string.Format("contentPreloadFailedEvent. placement: {0}, error: {1}", placement, error));
	}

	private void badgeCountRequestSucceededEvent(int badgeCount){
		Debug.Log("badgeCountRequestSucceededEvent: " + badgeCount);
	}

	private void badgeCountRequestFailedEvent(string error){
		Debug.Log("badgeCountRequestFailedEvent: " + error);
	}

	private void trackInAppPurchaseSucceededEvent(){
		Debug.Log("trackInAppPurchaseSucceededEvent");
	}

	private void trackInAppPurchaseFailedEvent(string error){
		Debug.Log("trackInAppPurchaseFailedEvent: " + error);
	}

	private void reportCustomEventSucceededEvent(){
		Debug.Log("reportCustomEventSucceededEvent");
	}

	private void reportCustomEventFailedEvent(string error){
		Debug.Log("reportCustomEventFailedEvent: " + error);
	}

	private void contentDismissedEvent(string placement, string dismissType){
		Debug.Log(string.Format("contentDismissedEvent. placement: {0}, dismissType: {1}", placement, dismissType));
	}

	private void makePurchaseEvent(UpsightPurchase purchase){
		Debug.Log("makePurchaseEvent: " + purchase);
	}

	private void dataOptInEvent(Dictionary<string, object> dict){
		Debug.Log("dataOptInEvent: " + MiniJSON.Json.Serialize(dict));
	}

	private void unlockedRewardEvent(UpsightReward reward){
		Debug.Log("unlockedRewardEvent: " + reward);
	}

	private void pushNotificationWithContentReceivedEvent(string messageID, string contentUnitID, string campaignID){
		Debug.Log(string.Format("pushNotificationWithContentReceivedEvent. messageID: {0}, contentUnitID: {1}, campaignID: {2}", messageID, contentUnitID, campaignID));
	}

	/// <summary>
	/// This is the only handler that acts on its payload: the URL is passed to ParseUri for gift
	/// handling.
	/// </summary>
	private void pushNotificationWithUrlReceivedEvent(string url){
		Debug.Log("pushNotificationWithUrlReceivedEvent: " + url);
		ParseUri(url);
	}

	#endregion

	#region INTERNAL FUNCTIONS

	/// <summary>
	/// System.Uri throws UriFormatException on a relative or malformed string, and nothing here
	/// catches it, so a bad URL ends the handler at this point.
	/// </summary>
	private void ParseUri(string uri){
		Debug.Log("Parsing uri: "+uri);
		System.Uri url = new System.Uri(uri);
		Debug.Log("Scheme: "+url.Scheme);
		// System.Uri lowercases the scheme, so the match ignores the case of the incoming URL; a
		// URL with any other scheme is only logged.
		if(url.Scheme == "dreamheroes"){
			// Query keeps its leading question mark. Removing it and splitting on & turns
			// ?candyGift=5&energyGift=2 into candyGift=5 and energyGift=2. Values are used in
			// their escaped form.
			string [] splits = url.Query.Replace("?", string.Empty).Split('&');
			foreach(string split in splits){
				string []s = split.Split('=');
				// Pairs with no equals sign are skipped; for a=b=c, only b is read as the value.
				if(s.Length < 2){
					continue;
				}
				Debug.Log(string.Format("QueryValue: {0}={1}", s[0], s[1]));
				if(s[0] == "candyGift"){
					int amount = 0;
					// A value that does not parse as an int leaves amount at 0, and the grant
					// coroutine is still started with 0.
					int.TryParse(s[1], out amount);
                    // The coroutine runs on this service's GameObject, so deactivating or
                    // destroying that object stops any grant that has not finished.
                    StartCoroutine(StoreService.Instance.AddCurrencyWhenReady(amount));
				}
				else if(s[0] == "energyGift"){
					int amount = 0;
					int.TryParse(s[1], out amount);
                    StartCoroutine(EnergyManager.Instance.AddEnergyWhenReady(amount));
				}
			}
		}
	}

    /// <summary>
    /// Builds the event as nested JSON, innermost first. eventName maps to the number, then str3,
    /// str2 and str1 each wrap what has been built so far, and empty ones are skipped.
    /// ReportEvent("kills", 3, "level", "1") gives {"level": {"1": {"kills": 3}}}.
    /// </summary>
    public void ReportEvent(string eventName, int value, string str1 = "", string str2 = "", string str3 = ""){
        string json = AddToJsonFormat(eventName, value.ToString());
        if(!string.IsNullOrEmpty(str3)){
            json = AddToJsonFormat(str3, json);
        }
        if(!string.IsNullOrEmpty(str2)){
            json = AddToJsonFormat(str2, json);
        }
        if(!string.IsNullOrEmpty(str1)){
            json = AddToJsonFormat(str1, json);
        }
        Debug.Log("Reporting event: "+json);
        // MiniJSON parses the text back into nested dictionaries, which is the form that
        // reportCustomEvent takes.
        Dictionary<string, object> customEvent = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        Upsight.reportCustomEvent(customEvent);
    }

    /// <summary>
    /// Doubled braces are literal braces in string.Format. The key is quoted but not escaped, so it
    /// must contain no quote or backslash. The value is inserted raw, so it must already be JSON,
    /// such as a number or an object.
    /// </summary>
    private string AddToJsonFormat(string key, string value){
        return string.Format(@"{{""{0}"": {1}}}", key, value);
    }

	#endregion

	#region ENUMS

	/// <summary>
	/// Member names become the placement strings sent to the SDK, so renaming a member changes
	/// which placement is requested.
	/// </summary>
	public enum EPlacementLocation
	{
		GAME_RESTORED,
		LEVEL_COMPLETE,
		LEVEL_FAILED,
		PAUSE_MENU,
		MORE_SCREEN,
		GAME_LOADING,
		STORE_OPENED,
        MAIN_MENU
	}

	#endregion
}
