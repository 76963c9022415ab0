/*
 * Sends the code typed into the input to the server and, in a coroutine, restores user data from
 * the reply. A transport error, or a reply carrying the -1 response marker, shows the
 * unsuccessful-sync alert through the settings panel. Otherwise the whole reply text is handed to
 * the user data manager for restoring, and then the success alert is shown.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections;
using System.Text;
using System.Collections.Generic;


public class LnikDevicesSetCodePanel : GUIPanelBase
{
    public UIInput codeInput;
    public SettingsPanel settingsPanel;

    public void SendCode()
    {
        // URL for getting code status
        const string URL = "https://contentapi.example/json/oneway/GetSnakeCodeStatus";

        // Reads the code from the input's label text and wraps it as the gamerCode field of a
        // one-field JSON object.
        string userData = "{\"gamerCode\": \"" + codeInput.label.text + "\"}";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        byte[] body = Encoding.UTF8.GetBytes(userData);

        WWW www = new WWW(URL, body, headers);

        StartCoroutine(WaitForServerResponse(www));
    }


    IEnumerator WaitForServerResponse(WWW www)
    {
        Debug.Log("Waiting for www to return...");
        yield return www;

        // check for errors
        if (string.IsNullOrEmpty(www.error))
        {
            // This is the same literal marker check used when requesting a code, so spacing in the
            // reply matters.
            if (www.text.Contains("\"i_response\":-1"))
            {
                Debug.Log("There was an error");
                settingsPanel.ShowSettingsChangeAlertPanel("SYNC_UNSUCCESSFUL_TITLE", "SYNC_UNSUCCESSFUL_TEXT", "MISC_BUTTON_SELECTION_YES");
            }
            else
            {
                Debug.Log("Userdata: " + www.text);
                // Restoring runs before the success alert, so the alert only appears once the data
                // call has returned.
                MonoSingleton<UserDataManager>.Instance.DeserializeAndRestoreUserData(www.text);
                settingsPanel.ShowSettingsChangeAlertPanel("SYNC_SUCCESSFUL_TITLE", "SYNC_SUCCESSFUL_TEXT", "MISC_BUTTON_SELECTION_YES");

            }
        }
        else
        {
            settingsPanel.ShowSettingsChangeAlertPanel("SYNC_UNSUCCESSFUL_TITLE", "SYNC_UNSUCCESSFUL_TEXT", "MISC_BUTTON_SELECTION_YES");
        }
    }
}
