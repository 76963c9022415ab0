/*
 * Base for buttons that have a disabled state. Awake attaches a detector object, built from a
 * prefab, that sits over the button with the same collider size. Enable and Disable only set a
 * flag and call hooks that subclasses override.
 */
using UnityEngine;

public class ButtonBase : MonoBehaviour
{
	public SimpleDelegate onEnable;
	public SimpleDelegate onDisable;
	
	public bool startsDisabled;
	protected GameObject disabledButtonDetector;
	bool buttonEnabled;
	
	public SimpleDelegate OnDisabledClick;
	
	void Awake()
	{
		disabledButtonDetector = Instantiate(Resources.Load("Prefabs/GUI/disabledButtonAnimator", typeof(GameObject))) as GameObject;
		disabledButtonDetector.transform.parent = transform;
		disabledButtonDetector.GetComponent<DisabledButtonDetector>().Reposition(gameObject);
		// The delegate is copied at this point, so OnDisabledClick must be set before Awake to
		// reach the detector.
		disabledButtonDetector.GetComponent<DisabledButtonDetector>().OnDisabledClick = OnDisabledClick;

		if (startsDisabled)
	    {
	        DisableFromStart();
	    }
	}

    public void Enable()
    {
        buttonEnabled = true;
        OnButtonEnabled();
    }

    public void Disable()
    {
        buttonEnabled = false;
        OnButtonDisabled();
    }

    public bool IsEnabled()
    {
        return buttonEnabled;
    }
    
    void DisableFromStart()
    {
		Disable();
		// Swapping the colliders sends presses to the detector instead of the button.
		disabledButtonDetector.collider.enabled = true;
        collider.enabled = false;
    }

    protected virtual void OnButtonEnabled()
    {
    }

    protected virtual void OnButtonDisabled()
    {
    }
}
