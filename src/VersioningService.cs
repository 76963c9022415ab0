/*
 * Tracks a version number for each document. On Awake it loads the last acknowledged versions from
 * encrypted player prefs and starts downloading the current versions as JSON. Callers poll IsReady
 * and compare versions with IsNewVersionAvailable. Once a caller has refreshed a document, it
 * calls SaveCurrentVersion to store that document's current number as acknowledged. Both loading
 * and saving need ConfigurationManager.Instance for the prefs password.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class VersioningService : MonoSingleton<VersioningService> {

    Dictionary<EVersionDocumentID, int> versionDict;
    Dictionary<EVersionDocumentID, int> savedVersionDict;

    bool ready;

    void Awake(){
        versionDict = new Dictionary<EVersionDocumentID, int>();
        savedVersionDict = GetSavedVersionDict();

        // The coroutine runs up to its first yield inside this call, so ready is still set to
        // false afterwards; it becomes true only when the download ends.
        StartCoroutine(UpdateVersioningDict());

        ready = false;
    }

    /// <summary>
    /// Returns the downloaded number if there is one, otherwise the saved number, and 0 when
    /// neither dictionary has the document.
    /// </summary>
    public int GetVersion(EVersionDocumentID documentID) {
        if (versionDict.ContainsKey(documentID)) {
            return versionDict[documentID];
        }
        else if (savedVersionDict.ContainsKey(documentID)) {
            return savedVersionDict[documentID];
        }

        return 0;
    }

    public int GetSavedVersion(EVersionDocumentID documentID) {
        if (savedVersionDict.ContainsKey(documentID)) {
            return savedVersionDict[documentID];
        }

        return 0;
    }

    public bool IsReady() {
        return ready;
    }

    IEnumerator UpdateVersioningDict(){
        WWW www = new WWW("https://versioning.example/VersionControl/Versioning.json");

        yield return www;

        // If the download fails, the saved numbers are used as current, so IsNewVersionAvailable
        // returns false for every document.
        if(!string.IsNullOrEmpty(www.error)){
            Debug.Log("There was an error while downloading. Will not update versioning file");
            versionDict = GetSavedVersionDict();
            ready = true;
            yield break;
        }

        // The JSON must be an object whose keys name EVersionDocumentID members and whose values
        // are integer versions.
        versionDict = JsonConvert.DeserializeObject<Dictionary<EVersionDocumentID, int>>(www.text);
        foreach(KeyValuePair<EVersionDocumentID, int> kv in versionDict){
            Debug.Log("Versioning element: "+kv.ToString());
        }
        Debug.Log("Versioning service is ready now");
        ready = true;
    }

    public void SaveCurrentVersion(EVersionDocumentID documentID) {
        if (savedVersionDict.ContainsKey(documentID)) {
            savedVersionDict[documentID] = GetVersion(documentID);
        }
        else {
            savedVersionDict.Add(documentID, GetVersion(documentID));
        }
        SecurePlayerPrefs.SetString("VersionDict", JsonConvert.SerializeObject(savedVersionDict), ConfigurationManager.Instance.GetPassword());
        PlayerPrefs.Save();
    }

    public Dictionary<EVersionDocumentID, int> GetSavedVersionDict() {
        if(SecurePlayerPrefs.HasKey("VersionDict")) {
            return JsonConvert.DeserializeObject<Dictionary<EVersionDocumentID, int>>(SecurePlayerPrefs.GetString("VersionDict", ConfigurationManager.Instance.GetPassword()));
        }
        return new Dictionary<EVersionDocumentID, int>();
    }

    /// <summary>
    /// Returns true when the current number is greater than the saved one. For example, current 3
    /// against saved 2 gives true; after SaveCurrentVersion both are 3, so it gives false.
    /// </summary>
    public bool IsNewVersionAvailable(EVersionDocumentID documentID){
        return GetVersion(documentID) > GetSavedVersion(documentID);
    }

    public enum EVersionDocumentID {
        STORE,
        LOCALIZATION,
        CONFIGURATION
    }
}
