using UnityEngine;

public class FTUEMessage : ScriptableObject {

    public Texture2D[] images;
    public float imageScale = 1f;
    #if UNITY_EDITOR
    public bool showImages = true;
    public bool showPointedGUIObject = false;
    public bool showPointingRotation = false;
    public bool showPointedSceneObjectName = false;
    public bool showPrefabToInstantiateWhenDone = false;
    public bool showRestorePauseFromFTUE = false;
    #endif
    public bool useEventTrigger = true;
    public FTUE_EVENTS FTUE_EVENT;
    public FTUEMessageAlignment alignment = FTUEMessageAlignment.Center;
    public string pointedGUIObjectName;
    public string pointedSceneObjectName;
    [System.NonSerialized]
    public GameObject pointedSceneObject;
    public float pointingRotation;
    public bool restorePauseFromFTUE;
    public GameObject prefabToInstantiateWhenDone;
    public FTUEMessage nextMessage;
    public FTUEMessage[] additionalMessages;

    public static void SendEventMessage(FTUEMessage ftueMessage) {
        EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", ftueMessage.FTUE_EVENT, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
