/*
 * Singleton that forwards text, or text with a screenshot texture, to SPShareUtility.TwitterShare.
 */
using UnityEngine;

public class TwitterService : MonoSingleton<TwitterService> {

    public void Share(string message){
        SPShareUtility.TwitterShare(message);
    }

    public void ShareScreenshot(string message, Texture2D screenshot){
        SPShareUtility.TwitterShare(message, screenshot);
    }
}
