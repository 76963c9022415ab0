/*
 * Rotates by rotationAngles times speed on every frame, so the turn rate follows the frame rate.
 */
using UnityEngine;

public class ContinousRotation : MonoBehaviour {

    public float speed;
    public Vector3 rotationAngles;

    void Update () {
        transform.Rotate(rotationAngles * speed);	
	}
}
