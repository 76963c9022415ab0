/*
 * Fills a grid with one button per available language, reusing existing grid children and
 * instantiating the prefab only for the extra entries. Each button gets its localized label, an
 * index-prefixed name and its language code. The button matching the current language is switched
 * on and the grid is scrolled toward it. Closing refreshes the settings panel's language label
 * before deactivating.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageSelectPanel : GUIPanelBase
{
    public SettingsPanel settingsPanel;
    public GameObject buttonGrid;
    public GameObject languageButton;
    public UILabel title;

    protected override void UpdatePanelInfo ()
    {
        // Counted once before the loop, so buttons instantiated inside it are never treated as
        // reusable children.
        int childCount = buttonGrid.transform.childCount;
        List<string> availableLanguages = MonoSingleton<LocalizationService>.Instance.GetAvailableLanguages();

        for (int i = 0; i < availableLanguages.Count; i++)
        {
            LanguageButton newButton = null;

            // If we haven't yet created the button, create it!
            if (i >= childCount)
            {
                GameObject newGameObject = Instantiate(languageButton, Vector3.zero, Quaternion.identity) as GameObject;
                newGameObject.transform.parent = buttonGrid.transform;
                newGameObject.transform.localScale = Vector3.one;

                newButton = newGameObject.GetComponent<LanguageButton>();
            }
            // If this has been created, we can just get it from our current children
            else
            {
               newButton = buttonGrid.transform.GetChild(i).GetComponent<LanguageButton>();
            }


            newButton.languageLabel.text = Language.Get("SETTINGS_LANGUAGE_"+availableLanguages[i]);
            // The index prefix keeps button names distinct even when two labels are the same.
            newButton.name = "0" + i + newButton.languageLabel.text;
            newButton.languageCode = availableLanguages[i];


            LanguageCode currentLanguage = Language.CurrentLanguage();

            // Matches by comparing the LanguageCode enum name with the stored code string.
            if (currentLanguage.ToString() == newButton.languageCode)
            {
                newButton.GetComponent<UIToggle>().value = true;

                int buttonSize = newButton.transform.GetChild(0).GetComponent<UISprite>().height;

                // Offsets the grid by the selected row, clamped to a range. For example, with a
                // row height of 60, five languages and i=3, the offset 180 is clamped to [60,
                // 150], giving 150.
                buttonGrid.transform.localPosition = new Vector3(buttonGrid.transform.localPosition.x,
                    Mathf.Clamp(i * buttonSize, buttonSize, availableLanguages.Count * buttonSize - 2 * buttonSize - (buttonSize / 2)),
                                buttonGrid.transform.localPosition.z);
            }
        }

        // Repositioning runs after the loop so newly parented buttons are laid out together.
        buttonGrid.GetComponent<UIGrid>().repositionNow = true;
    }


    protected override void OnActivate ()
    {
        // Report panel opened
        UpsightService.Instance.ReportEvent("language_select_opened", 1, "user_actions", "ui_flow", string.Empty);
    }

    public void Close()
    {
        settingsPanel.UpdateCurrentLanguageLabel();

        Deactivate();
    }
}
