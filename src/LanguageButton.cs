/*
 * Language choice button: when its toggle turns on, it highlights itself and switches the GUI
 * language to its code; when it turns off, it restores the plain sprite.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public UILabel languageLabel;
    public UISprite backgroundSprite;
    public string languageCode;

    public void ChangeValue(bool selected)
    {
        if (selected)
        {
            backgroundSprite.spriteName = "highlight-btn";
            GUIManager.Instance.switchLanguage(languageCode);
        }
        else
        {
            backgroundSprite.spriteName = "button1";
        }
    }
}
