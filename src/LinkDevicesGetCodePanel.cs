/*
 * Requests a link code from the server and shows it. UpdatePanelInfo displays a placeholder, posts
 * the serialized user identification as JSON, and starts a coroutine that replaces the placeholder
 * with the code or an error message.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class LinkDevicesGetCodePanel : GUIPanelBase
{
    public UILabel codeString;

    protected override void UpdatePanelInfo()
    {
        codeString.text = Language.Get("LINK_DEVICES_PANEL_GENERATING_CODE");

        // URL for code generation
        const string URL = "https://contentapi.example/json/oneway/GetSnakeCode";

        string userData = MonoSingleton<UserDataManager>.Instance.SerializeUserIdentification();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        byte[] body = Encoding.UTF8.GetBytes(userData);

        WWW www = new WWW(URL, body, headers);

        StartCoroutine(WaitForServerResponse(www));
    }

    public IEnumerator WaitForServerResponse(WWW www)
    {
        yield return www;

        // check for errors
        if (string.IsNullOrEmpty(www.error))
        {
            // This is a literal text match, so it only recognises the failure marker when it is
            // written without spaces around the colon.
            if (www.text.Contains("\"i_response\":-1"))
            {
                codeString.text = "Error retreiving code";
            }
            else
            {
                // We will just search for the value we need
                JsonTextReader reader = new JsonTextReader(new StringReader(www.text));

                // Parse code
                reader.Read();
                // The three reads step over the opening brace and the first property name, leaving
                // the reader on that first property's value, which is shown as the code.
                reader.Read();
                reader.Read();
                codeString.text = reader.Value.ToString();
            }
        }
        else
        {
            codeString.text = "Error retreiving code";
        }
    }
}
