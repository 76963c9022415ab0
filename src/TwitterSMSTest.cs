/*
 * Test-scene buttons that return to TestMenu or send fixed messages through the Twitter and SMS
 * services.
 */
using UnityEngine;

public class TwitterSMSTest : MonoBehaviour {

	public void ReturnToMenu(){
		Application.LoadLevel("TestMenu");
	}

	public void ShareTwitter(){
		TwitterService.Instance.Share("Test Twitter Message");
	}

	public void ShareSMS(){
		SMSService.Instance.Share("Test SMS Message");
	}
}
