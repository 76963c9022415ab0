/*
 * Link-devices hub panel: fills its labels with the Android-specific localized texts and opens the
 * get-code or set-code sub-panel on request.
 */
using UnityEngine;

public class LinkDevicesPanel : GUIPanelBase
{
    public UILabel osDevicesLabel;
    public UILabel sameOSLabel1;
    public UILabel sameOSLabel2;
    public GUIPanelBase getCodePanel;
    public GUIPanelBase setCodePanel;

    protected override void UpdatePanelInfo ()
    {
        // Format with no arguments only unescapes doubled braces; a lone brace in the localized
        // text throws.
        sameOSLabel1.text = string.Format(Language.Get("LINK_DEVICES_PANEL_SAME_OS_ANDROID_1"));
        sameOSLabel2.text = string.Format(Language.Get("LINK_DEVICES_PANEL_SAME_OS_ANDROID_2"));

        osDevicesLabel.text = string.Format(Language.Get("LINK_DEVICES_PANEL_ANDROID_DEVICES"));
    }

    public void ShowGetCodePanel()
    {
        getCodePanel.Activate();
    }

    public void ShowSetCodePanel()
    {
        setCodePanel.Activate();
    }
}
