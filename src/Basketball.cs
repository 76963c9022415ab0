/*
 * Plays a bounce sound from the ball on each collision, passing the impact speed to AudioManager.
 */
using UnityEngine;

public class BasketBall : MonoBehaviour
{

    void OnCollisionEnter(Collision collision)
    {
       
		float relativeVelocity =  collision.relativeVelocity.magnitude;
        AudioManager.PlaySFX("Basketball_Bounce2", gameObject, relativeVelocity, 1f, 0f, false);
    }
    
}
