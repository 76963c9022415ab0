/*
 * Loads the scene named by sceneName once delaySeconds have passed after Start; the wait runs in a
 * coroutine, so the current scene keeps running meanwhile.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour {

    public string sceneName;
    public float delaySeconds;

	// Use this for initialization
	void Start () {
	    StartCoroutine(LoadNextLevel());
	}

    IEnumerator LoadNextLevel(){
        yield return new WaitForSeconds(delaySeconds);
        Application.LoadLevel(sceneName);
    }
}
