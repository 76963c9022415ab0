/*
 * Applies the inspector's choices for screen orientation, sleep and frame rate once, in Awake.
 * Each of the four autorotate flags mirrors its bool, then the orientation is set to auto-rotate
 * so that only the enabled directions are used.
 */
using UnityEngine;

public class DeviceConfiguration : MonoBehaviour {
    public int targetFramerate = 60;
    public int sleepTime = 120;
    public bool landscapeLeft;
    public bool landscapeRight;
    public bool portrait;
    public bool portraitUpsideDown;

    void Awake()
    {
        // set orientation mode
        // Portrait mode
        if(portrait){
            Screen.autorotateToPortrait = true;
        }else{
            Screen.autorotateToPortrait = false;
        }


        // Upside down
        if(portraitUpsideDown){
            Screen.autorotateToPortraitUpsideDown = true;
        }else{
            Screen.autorotateToPortraitUpsideDown = false;
        }


        // Landscape left
        if(landscapeLeft){
            Screen.autorotateToLandscapeLeft = true;
        }else{
            Screen.autorotateToLandscapeLeft = false;
        }

        // landscape right
        if(landscapeRight){
            Screen.autorotateToLandscapeRight = true;
        }else{
            Screen.autorotateToLandscapeRight = false;
        }


        Screen.orientation = ScreenOrientation.AutoRotation;

        // Screen.sleepTimeout is in seconds, so the default of 120 lets the screen dim after two
        // idle minutes.
        Screen.sleepTimeout = sleepTime;
        Application.targetFrameRate = targetFramerate;
    }

}
