using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashScreens : MonoBehaviour {

	public List<UIPanel> logoPanelList;

	public int secondsPerPanel;

	public string nextSceneName;
	
	private bool splashesDone;

    /*
     * Loading screen that does the following.
     * - sets logos to appear in order the logos are inputted
     * - controls length of logo's stay
     * */

	//start Corutine Based
	IEnumerator Start ()
	{
		//first go ahead and delete the showlevelselect key since any time we do a hard load we don't need it any more
        PlayerPrefs.DeleteKey("ShowLevelSelect");
        
        //go ahead and start loading the scene underneath the logos
        StartCoroutine(LoadLevelAsync(nextSceneName));
        
        //Start our loop, and skip for the number of indexes we have in our list
        for (int i = 0; i < logoPanelList.Count; i++)
        {
            //hide every logo except the current one
            for (int j = 0; j < logoPanelList.Count; j++)
            {
                if (j != i)
                {
                    logoPanelList[j].gameObject.SetActive(false);
                }
            }
            
            //run the current logo until the number of seconds per logo has passed
            logoPanelList[i].gameObject.SetActive(true);
            logoPanelList[i].Refresh();
            // Scaled time, whole seconds only. With an empty list, splashesDone is set at once.
            yield return new WaitForSeconds(secondsPerPanel);
        }
        
        //once we are done, mark the splashes are done and let the other scene be loaded
		splashesDone = true;

       
	}
	
	//IEnumerator used vs Asynch to allow the canvases to load
	IEnumerator LoadLevelAsync(string levelName)
	{
		//create a float that will go ahead and be the progress information
	    float loadProgress = 0;

        AsyncOperation status = Application.LoadLevelAsync(levelName);
        // Held back, the load stops near 0.9 progress and isDone stays false, so the loop below
        // waits for both the load and the splashes.
        status.allowSceneActivation = false;

        //while the level isn't loaded, update our progress
		while (!status.isDone) {
			loadProgress = status.progress;
            // Leave only when the load is ready and every logo has been shown.
            if (loadProgress >= .9f && splashesDone)
                {break;}

			yield return null;
		}

		// One more second passes after both are done before the scene switches.
		yield return new WaitForSeconds(1);
        
		status.allowSceneActivation = true;
		yield return status;
	}

}
