/*
 * Plays a one-shot opening animation on a lock made of two sprites. Over 2 seconds the lower
 * sprite turns to 20 degrees and the upper to -20 degrees about z in world space, while the upper
 * also moves to local (-6, 40). Setting the public animate flag triggers it: Update clears the
 * flag and starts the tweens on the next frame.
 */
using System.Collections;
using UnityEngine;

public class Lock : MonoBehaviour
{
    public UISprite lockUpper;
    public UISprite lockLower;
    Hashtable animationOptions;
    public bool animate = false;

    private void Awake()
    {
        animationOptions = new Hashtable();
    }

    void Update()
    {
        if (animate)
        {
            animate = false;
            Animate();
        }
    }

    void Animate()
    {
        animationOptions.Clear();
        animationOptions.Add("z", 20f);
        animationOptions.Add("islocal", false);
        animationOptions.Add("time", 2f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        iTween.RotateTo(lockLower.gameObject, animationOptions);

        animationOptions.Clear();
        animationOptions.Add("z", -20f);
        animationOptions.Add("islocal", false);
        animationOptions.Add("time", 2f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        iTween.RotateTo(lockUpper.gameObject, animationOptions);

        animationOptions.Clear();
        animationOptions.Add("y", 40f);
        animationOptions.Add("x", -6f);
        animationOptions.Add("islocal", true);
        animationOptions.Add("time", 2f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        iTween.MoveTo(lockUpper.gameObject, animationOptions);
    }
}
