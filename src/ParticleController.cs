using UnityEngine;


[RequireComponent(typeof(ParticleSystem))]
public class ParticleController : MonoBehaviour {
    // Privates
    private ParticleSystem pSystem;
    private bool play;
    private float lastTime;

	public void Awake () {
        pSystem = this.gameObject.GetComponent<ParticleSystem>();
        play = false;
    }

    public void Play(){
        // Uses unscaled time, so the effect advances while timeScale is 0. This first call
        // restarts the system from its start.
        pSystem.Simulate(0f, true, true);
        lastTime = Time.realtimeSinceStartup;
        play = true;
    }

    public void Update(){
        if (play){
            // Advances by the real time since the last frame.
            pSystem.Simulate(Time.realtimeSinceStartup - lastTime, true, false);
            lastTime = Time.realtimeSinceStartup;
        }
    }


}
