/*
 * Destroys the GameObject it sits on as soon as it wakes.
 */
using UnityEngine;

public class EditorTempManagers : MonoBehaviour {

	void Awake()
    {
        Destroy(gameObject);
    }

}
