/*
 * Radio-style settings toggle: each instance shows as active only while the stored control scheme
 * equals its own field.
 */
using UnityEngine;

public class ControlSchemeToggle : SettingsToggle
{
    public EControlScheme controlScheme;

    private void OnEnable()
    {
        SetActive(MonoSingleton<UserDataManager>.Instance.GetControlScheme() == controlScheme);
    }

    private void OnClick()
    {
        MonoSingleton<UserDataManager>.Instance.SetControlScheme(controlScheme);
        // Re-runs OnEnable on every sibling, this one included, so only toggles matching the newly
        // stored scheme stay active.
        foreach (ControlSchemeToggle toggle in transform.parent.GetComponentsInChildren<ControlSchemeToggle>())
        {
            toggle.OnEnable();
        }
    }
}
