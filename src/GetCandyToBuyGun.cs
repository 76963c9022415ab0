/*
 * On start, gives the player 1100 currency, plays a cash-register sound, tells the store to
 * refresh its gear, and broadcasts the FTUE purchase event.
 */
using UnityEngine;

public class GetCandyToBuyGun : MonoBehaviour
{
    void Start ()
    {
        UnityEngine.Debug.Log ("Giving away 1100 candy");
        MonoSingleton<StoreService>.Instance.AddCurrency (1100);
        AudioManager.PlaySFXAtPoint ("Antique Cash Register", Vector3.zero, 1f, 1f, 0f);
        EventManager.Broadcast ("SNAKE.STORE_UPDATE_GEAR", MessengerMode.DONT_REQUIRE_LISTENER);
        EventManager<FTUE_EVENTS>.Broadcast ("SNAKE.FTUE_EVENT", FTUE_EVENTS.STORE_05_PURCHASE, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
