/*
 * Test-scene buttons that return to the TestMenu scene or call the FacebookService singleton to
 * log in, share a link post or share a screenshot.
 */
using UnityEngine;

public class FacebookTest : MonoBehaviour {

	public void ReturnToMenu(){
		Application.LoadLevel("TestMenu");
	}

    public void Login(){
        FacebookService.Instance.LogIn();
    }

	public void ShareToWall(){
        FacebookService.Instance.Share(string.Empty, "www.facebook.com", "Facebook", "Caption", "Description", null);
	}

	public void ShareScreenshot(){
		FacebookService.Instance.ShareScreenshot("This is a test screenshot");
	}
}
