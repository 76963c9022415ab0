/*
 * Shows each first-time tutorial message once, in response to game and store events. The manager
 * subscribes its handlers while enabled, and each handler ends in OnFTUEEvent or OnFTUETrigger.
 * Those load the prefab named after the event, clone it, pass it to FTUEPanel and record the event
 * as done in UserDataManager, so later requests for the same event are skipped. Some store steps
 * are gated on the GAMEPLAY_10_ENTER_STORE step being done or on the product id "Range1". The two
 * panel-opened cases wait 0.25 seconds before showing.
 */
using UnityEngine;

public class FTUEManager : MonoBehaviour {

    private void OnEnable() {
        // Each subscription here has a matching removal in OnDisable with the same name and
        // handler; add and remove them in pairs so a disabled manager stops receiving events.
        EventManager<FTUE_EVENTS>.AddListener("SNAKE.FTUE_EVENT", OnFTUEEvent);
        EventManager<FTUETrigger>.AddListener("SNAKE.FTUE_TRIGGER", OnFTUETrigger);
        EventManager.AddListener("SNAKE.STORE_OPENED", OnStoreOpened);
        EventManager.AddListener("SNAKE.LEVEL_INFO_PANEL_OPENED", OnLevelInfoPanelOpened);
        EventManager.AddListener("SNAKE.BETTING_PANEL_OPENED", OnBettingPanelOpened);
        EventManager<SnakeStore.StoreProduct>.AddListener("SNAKE.STORE_ITEM_SELECTED", OnStoreItemSelected);
        EventManager.AddListener("SNAKE.STORE_PURCHASE_CONFIRMATION_PANEL_OPENED", OnStorePurchaseConfirmationPanelOpened);
        EventManager.AddListener("SNAKE.STORE_PURCHASE_CONFIRMATION_PANEL_CLOSED", OnStorePurchaseConfirmationPanelClosed);
        EventManager<SnakeStore.StoreProduct>.AddListener("SNAKE.HERO_EQUIPED_ITEM", OnHeroEquipedItem);
    }

    private void OnDisable() {
        EventManager<FTUE_EVENTS>.RemoveListener("SNAKE.FTUE_EVENT", OnFTUEEvent);
        EventManager<FTUETrigger>.RemoveListener("SNAKE.FTUE_TRIGGER", OnFTUETrigger);
        EventManager.RemoveListener("SNAKE.STORE_OPENED", OnStoreOpened);
        EventManager.RemoveListener("SNAKE.LEVEL_INFO_PANEL_OPENED", OnLevelInfoPanelOpened);
        EventManager.RemoveListener("SNAKE.BETTING_PANEL_OPENED", OnBettingPanelOpened);
        EventManager<SnakeStore.StoreProduct>.RemoveListener("SNAKE.STORE_ITEM_SELECTED", OnStoreItemSelected);
        EventManager.RemoveListener("SNAKE.STORE_PURCHASE_CONFIRMATION_PANEL_OPENED", OnStorePurchaseConfirmationPanelOpened);
        EventManager.RemoveListener("SNAKE.STORE_PURCHASE_CONFIRMATION_PANEL_CLOSED", OnStorePurchaseConfirmationPanelClosed);
        EventManager<SnakeStore.StoreProduct>.RemoveListener("SNAKE.HERO_EQUIPED_ITEM", OnHeroEquipedItem);
    }

    private void OnFTUEEvent(FTUE_EVENTS ftueEvent) {		
		// The enum name is both the done-key and the prefab file name, e.g. STORE_06_BUY loads
		// "Prefabs/FTUE/STORE_06_BUY".
		string ftueEventName = ftueEvent.ToString();
        if (! UserDataManager.Instance.IsFTUEDone(ftueEventName)) {
			
			Debug.Log("Trying to instatntiate " + ftueEventName);
			// Instantiate clones the loaded asset, so values set on this message while it is shown
			// land on the copy, not on the asset.
			FTUEMessage tempFTUEMessage = Instantiate( Resources.Load<FTUEMessage>("Prefabs/FTUE/"+ftueEventName) ) as FTUEMessage;
			FTUEPanel.Instance.ShowMessage( tempFTUEMessage );
			
            // The event is marked done only after the panel has been handed the message, so any
            // later call with this name does nothing.
            UserDataManager.Instance.MarkFTUEDone(ftueEventName);
        }
    }
		
    private void OnFTUETrigger(FTUETrigger ftueTrigger) {
		string ftueEventName = ftueTrigger.ftueMessage.FTUE_EVENT.ToString();
        if (! UserDataManager.Instance.IsFTUEDone(ftueEventName)) {

			FTUEMessage tempFTUEMessage = Instantiate( Resources.Load<FTUEMessage>("Prefabs/FTUE/"+ftueEventName) ) as FTUEMessage;
			// The trigger supplies the scene object to point at; this field is not serialized, so
			// it must be set on the clone at runtime.
			tempFTUEMessage.pointedSceneObject = ftueTrigger.GrabSceneObject();
			FTUEPanel.Instance.ShowMessage( tempFTUEMessage );
            UserDataManager.Instance.MarkFTUEDone(ftueEventName);
        }
    }

    private void OnStoreOpened() {
        // The store welcome is shown only after the gameplay step that sends the player into the
        // store has been done.
        if (UserDataManager.Instance.IsFTUEDone(FTUE_EVENTS.GAMEPLAY_10_ENTER_STORE.ToString())) {
            OnFTUEEvent(FTUE_EVENTS.STORE_01_WELCOME);
        }
    }

    private void OnLevelInfoPanelOpened() {
        // Invoke finds the method by its string name, so renaming StartPowerUpOfTheDayFTUE without
        // updating this string stops the message from showing.
        Invoke("StartPowerUpOfTheDayFTUE", 0.25f);
    }
	
    private void OnBettingPanelOpened() {
        Invoke("StartBettingFTUE", 0.25f);
    }
	
    private void StartPowerUpOfTheDayFTUE() {
        OnFTUEEvent(FTUE_EVENTS.POWER_UP_OF_THE_DAY);
    }
	
	private void StartBettingFTUE() {
        OnFTUEEvent(FTUE_EVENTS.BET_WELCOME);
    }

    private void OnStoreItemSelected(SnakeStore.StoreProduct storeProduct) {
        // The free-candy hint needs both the "Range1" selection and no earlier purchase of it.
        if (storeProduct.id == "Range1" && !UserDataManager.Instance.HasPurchasedProduct("Range1")) {
            OnFTUEEvent(FTUE_EVENTS.STORE_04_FREE_CANDY);
        }
    }

    private void OnStorePurchaseConfirmationPanelOpened() {
        OnFTUEEvent(FTUE_EVENTS.STORE_06_BUY);
    }

    private void OnStorePurchaseConfirmationPanelClosed() {
        // Closing the confirmation panel leads to the equip step, following STORE_06_BUY shown
        // when it opened.
        OnFTUEEvent(FTUE_EVENTS.STORE_07_EQUIP);
    }

    private void OnHeroEquipedItem(SnakeStore.StoreProduct storeProduct) {
        // The go-back hint follows equipping "Range1", and only once the store-entry gameplay step
        // is done.
        if (UserDataManager.Instance.IsFTUEDone(FTUE_EVENTS.GAMEPLAY_10_ENTER_STORE.ToString())
           && storeProduct.id == "Range1"
           ) {
            Debug.Log("Hero qeuiped item event listened " + storeProduct.id);
            OnFTUEEvent(FTUE_EVENTS.STORE_08_GO_BACK);
        }
    }

    void OnApplicationQuit() {
    }
}
