/*
 * A nestable pause over Time.timeScale: each Pause raises a depth counter and sets the scale to
 * zero, and only the UnPause that brings the depth back to zero restores the scale saved at the
 * first Pause.
 */
using UnityEngine;

public class PauseManager {
    private static PauseManager _instance = null;
    public static PauseManager Instance {
        get {
            if (_instance == null) {
                _instance = new PauseManager();
            }
            return _instance;
        }
    }
	
	private int pauseDepth;
	private float previousTimeScale;
	
	public void Pause() {
		pauseDepth++;
        if (pauseDepth == 1)
            previousTimeScale = Time.timeScale;

        Time.timeScale = 0.0f;
	}
	
	public void UnPause() {
		pauseDepth--;
		
		if(pauseDepth <= 0) {
			Time.timeScale = previousTimeScale;
			// Extra UnPause calls clamp the depth at zero.
			pauseDepth = 0;
		}
        else
        {
            Debug.Log(string.Format("Unpause with depth {0}, No effect in Time Scale", pauseDepth));
        }
	}

	public bool paused { get { return pauseDepth > 0; } }
}
