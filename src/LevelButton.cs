using UnityEngine;
using System;

public class LevelButton : OptimizedGameObject, System.IComparable
{
    #region Declarations

    // Public Fields
    public string gameplayDataFileName;
    public TextAsset gameplayDataFile;  // This serves as a level reference, specifies the gameplayDataFile for this button
    public TextAsset nextLevelGameplayDataFile;  // This serves as a level reference for the next level, specifies the gameplayDataFile for the mext level

    public GameObject dreamSprite;
    public GameObject nigthmareSprite;
    public GameObject lockSprite;
    public GameObject highlightSprite;
    public GameObject starsProgressBar;

    // Private Fields
    [System.NonSerialized]
    public int listIndex = 0;

    private bool isPressed = false;

    static public LevelButton current = null;

    // Fields

    private string levelName;

    private GameplayData _gameplayData;
    private GameplayData _nextGameplayData;

    private FloatSDInterpolator scaleInterpolator = new FloatSDInterpolator(0.25f);
    /// <summary>
    /// Maps star progress to the shader value; two stars (0.66) becomes 0.7.
    /// </summary>
    private static AnimationCurve uvAdjustmentCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.33f, 0.33f), new Keyframe(0.66f, 0.7f), new Keyframe(1f, 1f));

    #endregion

    #region Properties

    /*
	 * Returns the LevelButton's associated GameplayData
	 */
    public GameplayData gameplayData
    {
        get
        {
            if (_gameplayData == null)
            {
                // Parsed on first access and then cached; gameplayDataFile must be set or this
                // throws.
                _gameplayData = GameplayData.Load(gameplayDataFile.bytes);
            }
            return _gameplayData;
        }
    }

    public GameplayData nextGameplayData
    {
        get
        {
            // The next level file may be unset on the last level, and then this returns null.
            if (_nextGameplayData == null && nextLevelGameplayDataFile != null)
            {
                _nextGameplayData = GameplayData.Load(nextLevelGameplayDataFile.bytes);
            }
            return _nextGameplayData;
        }
    }

    private float sliderValue
    {
        set
        {
            float finalVal = uvAdjustmentCurve.Evaluate(value);
            // A material read from Renderer.material is a per-button copy, so each button's bar
            // fills on its own.
            this.GetComponentInChildren<Renderer>().material.SetFloat("_progressBarValue", finalVal);
        }
    }

    #endregion

    #region Methods

    /*
     * Implementation of IComparable.CompareTo. 
     * Set the two items to be of the same rank, if we dont set any better rule for this.
     */
    public int CompareTo(object obj)
    {
        // Every button compares as equal, so sorting by this gives no set order.
        return 0;
    }

    // Use this for initialization
    void Start()
    {
        highlightSprite.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPressed)
        {
            if (this == current)
            {
                // The current button pulses between 0.875 and 1.125 scale; a pressed button holds
                // 1.125.
                scaleInterpolator.targetValue = 1f + Mathf.Sin(Time.time * 4f) * 0.125f;
            }
            else
            {
                scaleInterpolator.targetValue = 1f;
            }
        }
        else
        {
            scaleInterpolator.targetValue = 1.125f;
        }

        scaleInterpolator.Update();
        cachedTransform.localScale = Vector3.one * scaleInterpolator.value;
    }

    // Associates a certain ammount of stars to this button
    public void SetInfo(int stars, bool locked, string levelName, bool isCurrent)
    {
        dreamSprite.gameObject.SetActive(isCurrent);
        nigthmareSprite.gameObject.SetActive(!isCurrent);
        // Three stars fill the bar: 2 stars gives 0.66 before the curve.
        sliderValue = stars/3f;
        lockSprite.gameObject.SetActive(locked);
        this.levelName = levelName;
    }

    // Lets the game know that this button has been selected / chosen
    public void SetSelected(bool isSelected)
    {
        if (current != null)
        {
            current.highlightSprite.gameObject.SetActive(false);
        }
        highlightSprite.gameObject.SetActive(isSelected);
        // Becomes current even when locked, but only unlocked levels are sent to the level select
        // panel.
        current = this;
        if (!lockSprite.gameObject.activeSelf)
        {
            EventManager.Broadcast("SNAKE.FTUE_POINTED_GUI_OBJECT_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
            MonoSingleton<GUIManager>.Instance.levelSelectPanel.SelectLevel(this);
        }

        LevelSelectJukebox.Instance.currentLevelTooltip.alpha = 10000f;
        LevelSelectJukebox.Instance.currentLevelTooltip.text = levelName;
    }

    // Handles OnPress logic
    public void Click()
    {
        SetSelected(true);

        // Each level name entry is 90 units apart, so the list scrolls to line up with this
        // button.
        iTween.MoveTo(LevelSelectJukebox.Instance.levelNamesRoot.gameObject, iTween.Hash(
            "y", listIndex * 90,
            "time", 0.5f,
            "islocal", true,
            "easetype", "easeInOutQuad"));

        // We want the current levelButton to become regular and default
        if (UIEventTrigger.next != null && UIEventTrigger.next.gameObject == this.gameObject)
        {
            UIEventTrigger.next = null;
        }

        Debug.Log("Setting globalGameplayData: " + gameplayData.levelData.levelNameKey);
        // These statics tell the loaded scene which level, and which next level, to play.
        WaveManager.globalGameplayData = gameplayData;
        WaveManager.nextGlobalGameplayData = nextGameplayData;
    }

    #endregion
}
