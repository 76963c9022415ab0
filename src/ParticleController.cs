using UnityEngine;


[RequireComponent(typeof(ParticleSystem))]
public class ParticleController : MonoBehaviour {
    // Privates
    private ParticleSystem pSystem;
    private bool play;

	public void Awake () {
        pSystem = this.gameObject.GetComponent<ParticleSystem>();
        play = false;
    }

    public void Play(){
        // Uses unscaled time, so the effect advances while timeScale is 0. This first call
        // restarts the system.
        pSystem.Simulate(Time.realtimeSinceStartup, true, true);
        play = true;
    }

    public void Update(){
        if (play){
            pSystem.Simulate(Time.realtimeSinceStartup, true, false);
        }
    }


}
