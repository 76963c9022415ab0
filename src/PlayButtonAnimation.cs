/*
 * Loops the object's scale between its current size and 1.05 in x and y over one second each way,
 * with sine easing and ping-pong. The options table is made in Awake so it exists before Start
 * uses it.
 */
using UnityEngine;
using System.Collections;

public class PlayButtonAnimation : MonoBehaviour {
	
	private Hashtable animationOptions;
	
	void Awake()
	{
		animationOptions = new Hashtable();
	}
	
	// Use this for initialization
	void Start () {
		animationOptions.Clear();
		animationOptions.Add( "scale", new Vector3( 1.05f, 1.05f, 1.0f ) );
		animationOptions.Add( "time", 1.0f );
        animationOptions.Add( "easetype", iTween.EaseType.easeInOutSine );
		animationOptions.Add( "looptype", iTween.LoopType.pingPong );
		
        iTween.ScaleTo( gameObject, animationOptions );
	}
}
