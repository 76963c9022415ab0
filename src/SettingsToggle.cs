/*
 * Shows exactly one of two sprites: the active sprite when SetActive gets true, and the cancel
 * sprite when it gets false.
 */
using UnityEngine;

public class SettingsToggle : MonoBehaviour 
{

    public UISprite activeSprite;
    public UISprite cancelSprite;

    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            activeSprite.enabled = true;
            cancelSprite.enabled = false;
        }
        else
        {
            activeSprite.enabled = false;
            cancelSprite.enabled = true;
        }

    }
	
}
