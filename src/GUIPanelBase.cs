using UnityEngine;

/// <summary>
/// Animates a NGUI panel to in/out of a position.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class GUIPanelBase : OptimizedGameObject
{
    //
    // Set in code
    //

    /// <summary>
    /// Whether the animation has finished or not.
    /// </summary>
    [System.NonSerialized]
    public bool animationFinished = false;
    /// <summary>
    /// Whether the panel is enabled or not.
    /// </summary>
    [System.NonSerialized]
    public bool isEnabled = false;

    //
    // Inspector vars
    //

    /// <summary>
    /// Set to True to disable the screen at start
    /// </summary>
    public bool deactivateAtStart = true;

    /// <summary>
    /// Position of the screen when it is activated.
    /// </summary>
    public Vector3 inPosition = Vector3.zero;

    /// <summary>
    /// Position of the screen when it is deactivated.
    /// </summary>
    public Vector3 outPosition = Vector3.zero;

    /// <summary>
    /// Normalizes panel position based on the screen size.
    /// </summary>
    public bool normalizePosition = true;

    /// <summary>
    /// In (time going) and out (time coming) scale of the panel
    /// </summary>
    public Vector3 inScale = Vector3.one,
                   outScale = Vector3.one;

    /// <summary>
    /// In and Out alpha of the panel
    /// </summary>
    public float inAlpha = 1f,
                 outAlpha = 1f;

    /// <summary>
    /// Duration of the animation.
    /// </summary>
    public float duration = 1f;

	//
	// Protected vars
	//

    /// <summary>
    /// Local UIPanel.
    /// </summary>
	protected UIPanel panel;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Cached here because Init and every animation step read the panel; subclasses overriding
        // Init can rely on it being set.
        panel = GetComponent<UIPanel>();

        Init();
    }

    /// <summary>
    /// Event called when the script is initialized.
    /// </summary>
    private void Start()
    {
        // Initialize the panel to the correct position and scale values.
        if (deactivateAtStart)
        {
            // With normalizePosition the out position is a fraction of the screen, so an x of 1 on
            // an 800 pixel wide screen places the panel 800 units to the right; z is left
            // unscaled.
            Vector3 normPos = normalizePosition ? Vector3.Scale(
                                                      outPosition,
                                                      new Vector3(
                                                          Screen.width,
                                                          Screen.height,
                                                          1
                                                      )
                                                  ) : outPosition;
            cachedTransform.localPosition = normPos;
            cachedTransform.localScale = outScale;
            panel.alpha = outAlpha;

            // Set to the out state first so the first Activate animates in from the out position
            // rather than from wherever the scene left it.
            gameObject.SetActive(false);
        }
        else
        {
            UpdatePanelInfo();
        }

        // Both branches count as settled, so callers that poll animationFinished are not blocked
        // before any animation has run.
        animationFinished = true;
    }

	/// <summary>
	/// Custom initializer for children classes.
	/// </summary>
    public virtual void Init()
    {

    }

    /// <summary>
    /// Activates the panel at the given delay.
    /// </summary>
    /// <param name="delay">sets the time precalculated to animate-in the panel for.</param>
    public void Activate(float delay = 0)
    {
        // Drops any pending delayed AnimateIn or AnimateOut so a late Deactivate cannot undo this
        // Activate, or the other way round.
        CancelInvoke();

        // Enabled straight away even with a delay, because Invoke and iTween only run on an active
        // GameObject.
        gameObject.SetActive(true);
        if (delay != 0)
        {
            Invoke("AnimateIn", delay);
        } 
        else
        {
            AnimateIn();
        }
    }

    /// <summary>
    /// Deactivates the panel at the given delay.
    /// </summary>
    /// <param name="delay">sets the time precalculated to animate-out the panel for.</param>
    public void Deactivate(float delay = 0)
    {
        // Cancels a pending delayed AnimateIn so the panel does not reappear after being told to
        // hide.
        CancelInvoke();

        if (delay != 0)
        {
            Invoke("AnimateOut", delay);
        }
        else
        {
            AnimateOut();
        }

    }
    
    /// <summary>
    /// Handles the logic for animating the panel to the in position.
    /// </summary>
    private void AnimateIn()
    {
        // Update panel info
        UpdatePanelInfo();

        // Position
        Vector3 normedInPos = normalizePosition ? Vector3.Scale(
                                                      inPosition,
                                                      new Vector3(
                                                          Screen.width,
                                                          Screen.height,
                                                          1
                                                      )
                                                  ) : inPosition;

        // The three tweens ignore timeScale so panels still animate while the game is paused at a
        // timeScale of zero.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", normedInPos,
            "time", duration,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutCubic,
            "oncompletetarget", gameObject,
            "oncomplete", "OnActivate"));
        // scale
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", inScale,
            "time", duration,
            "ignoretimescale", true,
            "easetype", iTween.EaseType.easeInOutCubic));
        // alpha
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", panel.alpha,
            "to", 1,
            "time", duration,
            "ignoretimescale", true,
            "onupdate", "SetPanelAlpha",
            "oncomplete", "OnAnimationFinished"));

        // Reset only after the tweens start; the alpha tween's oncomplete sets it back to true.
        animationFinished = false;
    }

    /// <summary>
    /// Handles the logic for animating the panel to the out position.
    /// </summary>
    public void AnimateOut()
    {

        // OnDeactivate runs at the start of the out animation, not at its end; PostDeactivate is
        // the hook for after the object is disabled.
        OnDeactivate();

        // Position
        Vector3 normedOutPos = normalizePosition ? Vector3.Scale(
                                                       outPosition,
                                                       new Vector3(
                                                           Screen.width,
                                                           Screen.height,
                                                           1
                                                       )
                                                   ) : outPosition;
        // Only the move tween disables the object when it ends, so duration has to cover the scale
        // and alpha tweens too, which share it.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", normedOutPos,
            "time", duration,
            "ignoretimescale", true,
            "islocal", true,
            "easetype", iTween.EaseType.easeInOutCubic,
            // set the gameobject to inactive at the end of the animation
            "oncomplete", "DeactivationCallback"));
        // scale
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", outScale,
            "time", duration,
            "ignoretimescale", true,
            "easetype", iTween.EaseType.easeOutCubic));
        // alpha
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", panel.alpha,
            "to", outAlpha,
            "time", duration,
            "ignoretimescale", true,
            "onupdate", "SetPanelAlpha"));

        // Stays false until DeactivationCallback runs when the move tween ends.
        animationFinished = false;
    }

    /// <summary>
    /// If overridden, updates the panel info right before animating-in.
    /// </summary>
    protected virtual void UpdatePanelInfo()
    {
        
    }

    /// <summary>
    /// What do you wanna do when the panel has been activated?
    /// </summary>
    /// <remarks>
    /// This function might be called more than once until AnimateIn is called again.
    /// </remarks>
    protected virtual void OnActivate()
    {
        
    }

    /// <summary>
    /// What do you wanna do when the panel has been deactivated?
    /// </summary>
    /// <remarks>
    /// This function might be called more than once until AnimateIn is called again.
    /// </remarks>
    protected virtual void OnDeactivate()
    {
        
    }

    /// <summary>
    /// Post panel deactivation hook. 
    /// </summary>
    protected virtual void PostDeactivate()
    {

    }

    /// <summary>
    /// When the animation of the panel has finished...
    /// </summary>
    protected void OnAnimationFinished()
    {
        animationFinished = true;
    }

    /// <summary>
    /// Does anything you want after the panel GameObject has been deactivated.
    /// </summary>
    private void DeactivationCallback()
    {
        // Runs only from the out move tween; disabling the object also stops any tweens still
        // running on it.
        animationFinished = true;
        gameObject.SetActive(false);
        PostDeactivate();
    }

    /// <summary>
    /// Sets the panels alpha.
    /// </summary>
    /// <param name="alpha">the new alpha for this panel.</param>
    private void SetPanelAlpha(float alpha)
    {
        panel.alpha = alpha;
    }
}
