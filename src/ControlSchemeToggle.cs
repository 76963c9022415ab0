using UnityEngine;

public class ControlSchemeToggle : SettingsToggle
{
    public EControlScheme controlScheme;
}
