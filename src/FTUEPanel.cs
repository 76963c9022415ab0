/*
 * Shows tutorial messages in an overlay panel that pauses the game, with optional images, a
 * portrait and an arrow pointing at a GUI or scene object. ShowMessage pauses, opens the panel and
 * calls Populate, which lays out the images and text, aims the arrow and picks the UIEventTrigger
 * that advances the tutorial. Init subscribes Align to background changes so the panel is
 * repositioned when Populate resizes it. Next steps through the main message's additionalMessages
 * and then calls Close. The static UIEventTrigger.pointed and next fields are shared between this
 * panel and the triggers, and Update keeps trying to point at GUI objects that appear later.
 */
using UnityEngine;

public class FTUEPanel : GUIPanelBase {
    
    public UILabel messageLabel;
    public UITable imagesTable;
    public UITexture backgroundTexture;
    public UITexture leftPortraitTexture;
    public UITexture rightPortraitTexture;
    public GameObject nextButton;
    public GameObject pointingArrow;
    public Transform pivotTransform;

    
    /// <summary>
    /// Multiplies each image's pixel size for the current message.
    /// </summary>
    private float imageScale;
    /// <summary>
    /// -1 while the main message is showing; each call to Next increments it.
    /// </summary>
    private int additionalMessageIndex;
    /// <summary>
    /// The message passed to ShowMessage; its additionalMessages and nextMessage drive the
    /// sequence.
    /// </summary>
    private FTUEMessage mainFTUEMessage;
    /// <summary>
    /// The message on screen now, either the main one or one of its additional messages.
    /// </summary>
    private FTUEMessage currentFTUEMessage;
    public static FTUEPanel _instance;
    private UITexture[] uiTextures = new UITexture[0];

    /// <summary>
    /// Falls back to a scene search when Init has not yet stored the instance.
    /// </summary>
    public static FTUEPanel Instance {
        get {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FTUEPanel>();
            }
            
            return _instance;
        }
    }

    public override void Init() {
        _instance = this;

        //subscribe to the background size change for alignment purposes
        backgroundTexture.onChange += Align;
    }
    
    /// <summary>
    /// Pauses before showing, and clears pointed so that Populate and Update search for a new
    /// pointed GUI object.
    /// </summary>
    public void ShowMessage(FTUEMessage message) {
        mainFTUEMessage = message;

        PauseManager.Instance.Pause();
        
        // Set to -1 so that the first Next moves to index 0.
        additionalMessageIndex = -1;
        UIEventTrigger.pointed = null;

        // pop open the panel
        Activate(0f);

        // fill in the info
        Populate(mainFTUEMessage);

        // The analytics event name is "FTUE_" followed by the message's event name.
        MonoSingleton<UpsightService>.Instance.ReportEvent("FTUE_" + mainFTUEMessage.FTUE_EVENT, 1, "user_actions", "ui_flow", "ftue");
    }

    private void OnEnable() {
        // Clicking a pointed object closes the panel instead of advancing to the next message.
        EventManager.AddListener("SNAKE.FTUE_POINTED_GUI_OBJECT_CLICKED", OnPointedObjectClicked);
    }

    private void OnDisable() {
        EventManager.RemoveListener("SNAKE.FTUE_POINTED_GUI_OBJECT_CLICKED", OnPointedObjectClicked);
    }

    private void OnPointedObjectClicked() {
        Close();
    }

    /// <summary>
    /// Does nothing if no object has that name, which leaves pointed null so that Update tries
    /// again next frame.
    /// </summary>
    private void PointGUIObject(string guiObjectName, float pointingRotation, bool useEventTrigger) {

        GameObject clickerObject = GameObject.Find(guiObjectName);
        if (clickerObject != null) {

            pointingArrow.SetActive(true);
            pointingArrow.transform.position = clickerObject.transform.position;
            pointingArrow.transform.rotation = Quaternion.Euler(0, 0, pointingRotation);

            if (useEventTrigger) {            
                // Both fields can end up null if the object has no UIEventTrigger in its children.
                UIEventTrigger.pointed = UIEventTrigger.next = clickerObject.GetComponentInChildren<UIEventTrigger>();
            }
            // red when a pointed EventTrigger was found, yellow otherwise
            if (UIEventTrigger.pointed != null) {
                pointingArrow.GetComponentInChildren<UISprite>().color = Color.red;
            } else {
                pointingArrow.GetComponentInChildren<UISprite>().color = Color.yellow;
            }
        }
    }

    /// <summary>
    /// Unlike PointGUIObject, this sets only next, and it hides the Next button when a trigger is
    /// found.
    /// </summary>
    private void PointSceneObject(GameObject go, bool useEventTrigger) {
        pointingArrow.SetActive(true);

        // The screen position is measured from the screen centre. For example, on a 1920x1080
        // screen, an object at (1200, 700) gives (240, 160) before the scale step.
        Vector2 objScreenPos = (Vector2)Camera.main.WorldToScreenPoint(go.transform.position) - new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        objScreenPos = Vector2.Scale(objScreenPos, DorveroTools.NGUIScreenSizeAdjustment);

        pointingArrow.transform.localPosition = objScreenPos;
        // Reads the rotation from currentFTUEMessage, so Populate must set that field before
        // calling this method.
        pointingArrow.transform.rotation = Quaternion.Euler(0, 0, currentFTUEMessage.pointingRotation);

        if (useEventTrigger) {
            UIEventTrigger.next = go.GetComponentInChildren<UIEventTrigger>();

            if (UIEventTrigger.next != null) {
                pointingArrow.GetComponentInChildren<UISprite>().color = Color.red;
                nextButton.SetActive(false);
            } else {
                pointingArrow.GetComponentInChildren<UISprite>().color = Color.yellow;
            }
        }
    }
    
    /// <summary>
    /// Once the panel closes, a chained main message broadcasts its next message's event so that
    /// its handler can show it.
    /// </summary>
    protected override void PostDeactivate() {
        ClearImages();

        if (mainFTUEMessage != null && mainFTUEMessage.nextMessage != null) {
            EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", mainFTUEMessage.nextMessage.FTUE_EVENT, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Unpauses the game if the panel is destroyed while the game is still paused.
    /// </summary>
    void OnDestroy() {
        if (PauseManager.Instance.paused) {
            PauseManager.Instance.UnPause();
        }

        Debug.Log("FTUE Panel was Destroyed and game was paused " + PauseManager.Instance.paused);
    }

    /// <summary>
    /// Unpauses, deactivates immediately and clears next.
    /// </summary>
    public void Close() {
        PauseManager.Instance.UnPause();
        Deactivate(0f);
        UIEventTrigger.next = null;
    }

    /// <summary>
    /// Destroys the image objects and not just the references, so Populate can rebuild the array
    /// from scratch.
    /// </summary>
    private void ClearImages() {
        for (int i = 0; i < uiTextures.Length; i++) {
            Destroy(uiTextures[i].gameObject);
        }

        uiTextures = new UITexture[0];
    }

    void Update() {
        // Some FTUE messages need to point to an object that is instantiated after the message is desplayed
        // so if the current message does point to a GUI object, we need to monitor for it to show up and when it does,
        // let the GUI object point at it
        if (!string.IsNullOrEmpty(currentFTUEMessage.pointedGUIObjectName) && UIEventTrigger.pointed == null) {
            PointGUIObject(currentFTUEMessage.pointedGUIObjectName, currentFTUEMessage.pointingRotation, currentFTUEMessage.useEventTrigger);

            // Once the pointed object is found, clicking it replaces the Next button.
            if (UIEventTrigger.pointed != null) {
                nextButton.SetActive(false);
            }
        }
    }

    private void Populate(FTUEMessage ftueMessage) {
        // Cleared so the pointing steps below decide the advance trigger from scratch.
        UIEventTrigger.next = null;

        ClearImages();
        currentFTUEMessage = ftueMessage;

        imageScale = ftueMessage.imageScale;
        Texture2D[] images = currentFTUEMessage.images;
        // Old textures were cleared above, so this array only holds this message's images (none
        // for a message without an images array).
        uiTextures = new UITexture[images != null ? images.Length : 0];

        // The largest scaled image width and height, used to reserve layout space.
        int maxWidth = 0, maxHeight = 0;
        if (images != null) {

            for (int i = 0; i < images.Length; i++) {
                GameObject go = new GameObject(string.Format("Image {0:00}", i + 1));
                go.transform.parent = imagesTable.transform;
                go.layer = imagesTable.gameObject.layer;
                go.transform.localScale = Vector3.one;

                UITexture uiTexture = go.AddComponent<UITexture>();
                uiTexture.mainTexture = images[i];
                uiTexture.depth = 1;
                // For example, a 200x100 image at scale 0.5 becomes 100x50.
                uiTexture.width = Mathf.RoundToInt(images[i].width * imageScale);
                uiTexture.height = Mathf.RoundToInt(images[i].height * imageScale);
                maxWidth = Mathf.Max(maxWidth, uiTexture.width);
                maxHeight = Mathf.Max(maxHeight, uiTexture.height);

                uiTextures[i] = uiTexture;
            }

            imagesTable.repositionNow = true;
        }

        Vector2 padding = new Vector2(75f, 25f);

        messageLabel.text = Language.Get("FTUE_" + ftueMessage.FTUE_EVENT);
        
        // Example: a label 400 wide and 60 tall with 50-high images gives a background of 400 +
        // 150 + 55 = 605 by 110 + 50 = 160.
        backgroundTexture.width = messageLabel.width + Mathf.RoundToInt(padding.x * 2f) + 55;
        backgroundTexture.height = (messageLabel.height + maxHeight) + Mathf.RoundToInt(padding.y * 2f);

        // With a height of 160, the images sit at y = 80 - 25 - 25 = 30, and the label at y = -80
        // + 30 + 25 = -25.
        imagesTable.transform.localPosition = new Vector3(0f, (backgroundTexture.height * 0.5f) - (maxHeight * 0.5f) - padding.y, 0f);
        messageLabel.cachedTransform.localPosition = new Vector3(0f, -(backgroundTexture.height * 0.5f) + (messageLabel.height * 0.5f) + padding.y, 0f);

        // Store scale since widgets scale seems to be affected by the panel scale
        Vector3 scale = cachedTransform.localScale;
        cachedTransform.localScale = Vector3.one;
                
        // Point the arrow, if mesage is pointing anywhere
        pointingArrow.SetActive(false);

        // Tries a directly assigned scene object first, then a GUI object name, then a scene
        // object name.
        if (currentFTUEMessage.pointedSceneObject != null) {
            
            PointSceneObject(currentFTUEMessage.pointedSceneObject, currentFTUEMessage.useEventTrigger);

        } else if (!string.IsNullOrEmpty(currentFTUEMessage.pointedGUIObjectName)) {

            PointGUIObject(currentFTUEMessage.pointedGUIObjectName, currentFTUEMessage.pointingRotation, ftueMessage.useEventTrigger);

        } else if (!string.IsNullOrEmpty(currentFTUEMessage.pointedSceneObjectName))
        {
            // The found object is cached on the message, so later shows of it use the first
            // branch. An object not in the scene yet gets no arrow; the Next button stays.
            currentFTUEMessage.pointedSceneObject = GameObject.Find(currentFTUEMessage.pointedSceneObjectName);
            if (currentFTUEMessage.pointedSceneObject != null) {
                PointSceneObject(currentFTUEMessage.pointedSceneObject, currentFTUEMessage.useEventTrigger);
            }
        }
        // if we could not find a EventTrigger component, use default behaviour
        if (UIEventTrigger.next == null) {
            // The Next button becomes the trigger that advances the tutorial.
            nextButton.SetActive(true);
            UIEventTrigger.next = nextButton.GetComponentInChildren<UIEventTrigger>();
        } else {
            nextButton.SetActive(false);
        }

        // Restores the scale that was set to one for the layout, then refreshes the panel.
        cachedTransform.localScale = scale;
        panel.Refresh();
    }

    /// <summary>
    /// Places the pivot against the half-screen size from the first UIRoot. Example for TopLeft:
    /// with a width of 1280 and a background of 605, x = -640 + 302.5 = -337.5. The left-portrait
    /// clamp then raises x to -640 + 302.5 + 140 = -197.5 to leave room for the portrait.
    /// </summary>
    private void Align() {
        float halfBackgroundWidth = backgroundTexture.width * 0.5f;
        float halfBackgroundHeight = backgroundTexture.height * 0.5f;
        float halfScreenWidth = UIRoot.list[0].manualWidth * 0.5f;
        float halfScreenHeight = UIRoot.list[0].activeHeight * 0.5f;
        bool useLeftPortrait = true;

        switch (currentFTUEMessage.alignment) {
            case FTUEMessageAlignment.TopLeft:
                pivotTransform.localPosition = new Vector3(-halfScreenWidth + halfBackgroundWidth, halfScreenHeight - halfBackgroundHeight, 0f);
                break;
            case FTUEMessageAlignment.Top:
                pivotTransform.localPosition = new Vector3(0, halfScreenHeight - halfBackgroundHeight, 0f);
                break;
            case FTUEMessageAlignment.TopRight:
                pivotTransform.localPosition = new Vector3(+halfScreenWidth - halfBackgroundWidth, halfScreenHeight - halfBackgroundHeight, 0f);
                useLeftPortrait = false;
                break;
            case FTUEMessageAlignment.Left:
                pivotTransform.localPosition = new Vector3(-halfScreenWidth + halfBackgroundWidth, 0f, 0f);
                break;
            case FTUEMessageAlignment.Center:
                pivotTransform.localPosition = new Vector3(0f, 0f, 0f);
                break;
            case FTUEMessageAlignment.Right:
                pivotTransform.localPosition = new Vector3(+halfScreenWidth - halfBackgroundWidth, 0f, 0f);
                useLeftPortrait = false;
                break;
            case FTUEMessageAlignment.BottomLeft:
                pivotTransform.localPosition = new Vector3(-halfScreenWidth + halfBackgroundWidth, -halfScreenHeight + halfBackgroundHeight, 0f);
                break;
            case FTUEMessageAlignment.Bottom:
                pivotTransform.localPosition = new Vector3(0, -halfScreenHeight + halfBackgroundHeight, 0f);
                break;
            case FTUEMessageAlignment.BottomRight:
                pivotTransform.localPosition = new Vector3(+halfScreenWidth - halfBackgroundWidth, -halfScreenHeight + halfBackgroundHeight, 0f);
                useLeftPortrait = false;
                break;
        }

        if (useLeftPortrait) {
            // Keeps the panel at least 140 units from the left edge and 50 from the bottom.
            pivotTransform.localPosition = new Vector3(Mathf.Max(pivotTransform.localPosition.x, -halfScreenWidth + halfBackgroundWidth + 140f), Mathf.Max(pivotTransform.localPosition.y, -halfScreenHeight + halfBackgroundHeight + 50f), 0f);
            leftPortraitTexture.alpha = 1f;
            rightPortraitTexture.alpha = 0f;
            backgroundTexture.flip = UIBasicSprite.Flip.Nothing;

            nextButton.GetComponent<UIWidget>().rightAnchor.absolute = -120;
        } else {
            // For right-side alignments, keeps the panel at least 140 units from the right edge,
            // flips the background, and moves the Next button and label inward.
            pivotTransform.localPosition = new Vector3(Mathf.Min(pivotTransform.localPosition.x, +halfScreenWidth - halfBackgroundWidth - 140f), Mathf.Max(pivotTransform.localPosition.y, -halfScreenHeight + halfBackgroundHeight + 50f), 0f);
            leftPortraitTexture.alpha = 0f;
            rightPortraitTexture.alpha = 1f;
            backgroundTexture.flip = UIBasicSprite.Flip.Horizontally;

            nextButton.GetComponent<UIWidget>().rightAnchor.absolute = -200;
            messageLabel.cachedTransform.localPosition = messageLabel.cachedTransform.localPosition + new Vector3(-20f, 0f, 0f);
        }
    }

    /// <summary>
    /// Instantiates the current message's prefab before advancing. With two additional messages,
    /// the index goes -1 to 0 and then to 1, and the next call reaches 2 and closes. This reads
    /// additionalMessages.Length, so that array must be set.
    /// </summary>
    public void Next() {

        if (currentFTUEMessage.prefabToInstantiateWhenDone != null) {
            Instantiate(currentFTUEMessage.prefabToInstantiateWhenDone);
        }

        additionalMessageIndex++;

        if (additionalMessageIndex >= mainFTUEMessage.additionalMessages.Length) {
            Close();
        } else {
            UIEventTrigger.next = nextButton.GetComponentInChildren<UIEventTrigger>();
            Populate(mainFTUEMessage.additionalMessages[additionalMessageIndex]);
        }
    }
}
